/*
 * When the component starts, a one-shot UniRx timer waits delay seconds and then invokes the
 * UnityEvent set in the Inspector.
 */
using System;
using UniRx;
using UnityEngine;
using UnityEngine.Events;

namespace Game.Utilities
{
    [AddComponentMenu("Framework/Game/StartAfter")]
    public class StartAfter : MonoBehaviour
    {
        [SerializeField] private float delay;
        [SerializeField] private UnityEvent unityEvent;

        private void Start()
        {
            Observable.Timer(TimeSpan.FromSeconds(delay)).Subscribe(l => { unityEvent.Invoke(); });
        }
    }
}
