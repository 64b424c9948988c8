/*
 * On each trigger enter reported by Unity physics, hands the other collider to the base class's
 * RaiseIfTagMatches.
 */
using UnityEngine;

namespace IxraLin.EventRaisers.TriggerEventRaisers
{
    [AddComponentMenu("Framework/Raiser/TriggerEnter")]
    public class TriggerEnter : TriggerEventRaiser
    {
        private void OnTriggerEnter(Collider other)
        {
            RaiseIfTagMatches(other);
        }
    }
}
