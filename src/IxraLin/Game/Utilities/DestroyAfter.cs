/*
 * On Start, schedules this GameObject for destruction after delay seconds; a delay of 0 destroys
 * it at the end of the frame.
 */
using UnityEngine;

namespace IxraLin.Game.Utilities
{
    [AddComponentMenu("Framework/Game/DestroyAfter")]
    public class DestroyAfter : MonoBehaviour
    {
        [SerializeField] private float delay;

        private void Start()
        {
            Destroy(this.gameObject,delay);
        }
    }
}
