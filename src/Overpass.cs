/*
 * A component whose Start method does no work.
 */
using UniRx;
using UnityEngine;
public class Overpass : MonoBehaviour
{
   private void Start() {
   }
}
