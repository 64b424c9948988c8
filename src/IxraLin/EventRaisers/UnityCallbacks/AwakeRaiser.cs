/*
 * Invokes the UnityEvent configured in the Inspector once, from Unity's Awake callback, when this
 * component's instance is loaded.
 */
using UnityEngine;
using UnityEngine.Events;

namespace IxraLin.EventRaisers.UnityCallbacks
{
    [AddComponentMenu("Framework/Raiser/AwakeRaiser")]
    public class AwakeRaiser : MonoBehaviour
    {
        [SerializeField] private UnityEvent onHappened;

        private void Awake()
        {
            onHappened.Invoke();
        }
    }
}
