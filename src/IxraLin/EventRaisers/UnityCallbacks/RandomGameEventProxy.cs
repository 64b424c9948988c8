/*
 * Listens to a GameEvent while enabled and waits for every eventCountToTrigger-th raise. On such a
 * raise it schedules a call, delay seconds later, that fires just one of onGameEventTriggered's
 * persistent listeners, chosen at random. The choice is made by switching every persistent
 * listener off except the picked one and then invoking the event. Listeners added at runtime by
 * code are not affected by these states. With raiseOnce the proxy stops listening after the first
 * pass and destroys its GameObject once the delayed call has run.
 */
using System;
using DG.Tweening;
using ScriptableObjectArchitecture;
using UnityEngine;
using UnityEngine.Events;
using Random = UnityEngine.Random;

namespace IxraLin.EventRaisers.UnityCallbacks
{
    [AddComponentMenu("Framework/Raiser/RandomGameEventProxy")]
    public class RandomGameEventProxy : MonoBehaviour
    {
        [Header("Parameters")] 
        [SerializeField] private float delay;
        [SerializeField] private int eventCountToTrigger = 1;
        [SerializeField] private bool raiseOnce;
        [SerializeField] private GameEvent gameEvent;
        [SerializeField] private UnityEvent onGameEventTriggered;

        private int eventRepeatCount = 0;

        private void OnEnable()
        {
            gameEvent.AddListener(OnEventRaised);
        }

        private void OnDisable()
        {
            gameEvent.RemoveListener(OnEventRaised);
        }

        public void OnEventRaised()
        {
            // Counts the raises and passes every eventCountToTrigger-th one.
            eventRepeatCount++;
            if (eventRepeatCount >= eventCountToTrigger)
            {
                // Resetting to zero restarts the count, so with eventCountToTrigger 3 the 3rd, 6th
                // and 9th raises each schedule a call; a value of 1 or less lets every raise
                // through.
                eventRepeatCount = 0;
                Invoke(nameof(RaiseUnityEvent), delay);

                if (raiseOnce)
                {
                    // The object is destroyed after the delayed raise, in RaiseUnityEvent.
                    gameEvent.RemoveListener(OnEventRaised);
                }
            }
        }

        private void RaiseUnityEvent()
        {
            int unityEventCount = onGameEventTriggered.GetPersistentEventCount();
            // With three persistent listeners the index is 0, 1 or 2; with none, the loop below
            // does nothing.
            int randomIndex = Random.Range(0, unityEventCount);

            for (int i = 0; i < unityEventCount; i++)
            {
                // States persist after the call, so each run must rewrite every listener's state,
                // which this loop does.
                var callState = randomIndex == i ? UnityEventCallState.EditorAndRuntime : UnityEventCallState.Off;
                onGameEventTriggered.SetPersistentListenerState(eventIndex: i, state: callState);
            }

            onGameEventTriggered?.Invoke();

            if (raiseOnce)
            {
                Destroy(gameObject);
            }
        }
    }
}
