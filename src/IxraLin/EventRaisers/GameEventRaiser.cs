/*
 * Invokes the UnityEvent configured in the Inspector each time Raise is called, and does nothing
 * if that event is null.
 */
using UnityEngine;
using UnityEngine.Events;

namespace IxraLin.EventRaisers
{
    [AddComponentMenu("Framework/Raiser/GameEventRaiser")]
    public class GameEventRaiser : EventRaiser
    {
        [SerializeField] private UnityEvent onHappened;

        public void Raise()
        {
            onHappened?.Invoke();
        }
    }
}
