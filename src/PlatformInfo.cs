/*
 * Holds a public array of transforms, set in the Inspector, as this platform's points.
 */
using UnityEngine;

public class PlatformInfo : MonoBehaviour {
    public Transform[] Points;
}
