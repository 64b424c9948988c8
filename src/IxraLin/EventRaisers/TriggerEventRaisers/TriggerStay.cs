/*
 * For every physics step an overlapping collider stays inside the trigger, hands it to the base
 * class's RaiseIfTagMatches.
 */
using UnityEngine;

namespace IxraLin.EventRaisers.TriggerEventRaisers
{
    [AddComponentMenu("Framework/Raiser/TriggerStay")]
    public class TriggerStay : TriggerEventRaiser
    {
        private void OnTriggerStay(Collider other)
        {
            RaiseIfTagMatches(other);
        }
    }
}
