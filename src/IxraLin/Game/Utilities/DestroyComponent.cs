/*
 * When Destroy is called, destroys only the component assigned in the Inspector, leaving its
 * GameObject in place.
 */
using UnityEngine;

namespace IxraLin.Game.Utilities
{
    [AddComponentMenu("Framework/Game/DestroyComponent")]
    public class DestroyComponent : MonoBehaviour
    {
        [SerializeField] private Component componentToDestroy;

        public void Destroy()
        {
            Destroy(componentToDestroy);
        }
    }
}
