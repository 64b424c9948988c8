/*
 * A trigger-enter handler that takes no action on colliders entering.
 */
using UnityEngine;

public class JumpButton : MonoBehaviour {
   private void OnTriggerEnter(Collider other) {
   }
}
