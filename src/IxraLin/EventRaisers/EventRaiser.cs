/*
 * An empty MonoBehaviour base that GameEventRaiser extends; on its own it adds only a menu entry.
 */
using UnityEngine;

namespace IxraLin.EventRaisers
{
    [AddComponentMenu("Framework/Raiser/EventRaiser")]
    public class EventRaiser : MonoBehaviour
    {
    }
}
