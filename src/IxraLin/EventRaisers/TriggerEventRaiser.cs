using UnityEngine;
using UnityEngine.Events;

namespace IxraLin.EventRaisers
{
    /// <summary>
    /// Base of the trigger raisers: raises onHappened when the other collider carries the set tag.
    /// </summary>
    public abstract class TriggerEventRaiser : EventRaiser
    {
        [SerializeField] private string targetTag;
        [SerializeField] private UnityEvent onHappened;

        protected void RaiseIfTagMatches(Collider other)
        {
            if (other.CompareTag(targetTag))
            {
                onHappened.Invoke();
            }
        }
    }
}
