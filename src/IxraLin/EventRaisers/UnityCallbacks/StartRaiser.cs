/*
 * Invokes the UnityEvent configured in the Inspector once, from Unity's Start callback, before
 * this component's first frame update.
 */
using UnityEngine;
using UnityEngine.Events;

namespace IxraLin.EventRaisers.UnityCallbacks
{
    [AddComponentMenu("Framework/Raiser/StartRaiser")]
    public class StartRaiser : MonoBehaviour
    {
        [SerializeField] private UnityEvent onHappened;

        private void Start()
        {
            onHappened.Invoke();
        }
    }
}
