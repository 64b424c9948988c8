/*
 * Invokes the UnityEvent configured in the Inspector when the mouse button is pressed over this
 * object's collider, through Unity's OnMouseDown.
 */
using UnityEngine;
using UnityEngine.Events;

namespace IxraLin.Game.Input
{
    [AddComponentMenu("Framework/Input/OnClick")]
    public class OnClick : MonoBehaviour
    {
        [SerializeField] private UnityEvent onClicked;

        private void OnMouseDown()
        {
            onClicked.Invoke();
        }
    }
}
