/*
 * Invokes the UnityEvent configured in the Inspector each time this component becomes enabled and
 * active, including the first activation.
 */
using UnityEngine;
using UnityEngine.Events;

namespace IxraLin.EventRaisers.UnityCallbacks
{
    [AddComponentMenu("Framework/Raiser/OnEnableRaiser")]
    public class OnEnableRaiser : MonoBehaviour
    {
        [SerializeField] private UnityEvent onHappened;

        private void OnEnable()
        {
            onHappened.Invoke();
        }
    }
}
