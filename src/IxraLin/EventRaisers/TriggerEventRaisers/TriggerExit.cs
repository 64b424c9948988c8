/*
 * On each trigger exit reported by Unity physics, hands the other collider to the base class's
 * RaiseIfTagMatches.
 */
using UnityEngine;

namespace IxraLin.EventRaisers.TriggerEventRaisers
{
    [AddComponentMenu("Framework/Raiser/TriggerExit")]
    public class TriggerExit : TriggerEventRaiser
    {
        private void OnTriggerExit(Collider other)
        {
            RaiseIfTagMatches(other);
        }
    }
}
