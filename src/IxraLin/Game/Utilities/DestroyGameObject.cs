/*
 * Destroys the GameObject this component is on when its public Destroy method is called.
 */
using UnityEngine;

namespace IxraLin.Game.Utilities
{
    [AddComponentMenu("Framework/Game/DestroyGameObject")]
    public class DestroyGameObject : MonoBehaviour
    {
        public void Destroy()
        {
            Destroy(gameObject);
        }
    }
}
