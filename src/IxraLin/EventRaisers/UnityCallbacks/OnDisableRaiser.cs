/*
 * Invokes the UnityEvent configured in the Inspector each time this component or its GameObject is
 * disabled, including during destruction.
 */
using UnityEngine;
using UnityEngine.Events;

namespace IxraLin.EventRaisers.UnityCallbacks
{
    [AddComponentMenu("Framework/Raiser/OnDisableRaiser")]
    public class OnDisableRaiser : MonoBehaviour
    {
        [SerializeField] private UnityEvent onHappened;

        private void OnDisable()
        {
            onHappened.Invoke();
        }
    }
}
