/*
 * Exposes the serialized end point of a road segment for other code to read.
 */
using UnityEngine;

public class Road : MonoBehaviour
{
    [SerializeField]
    private Transform endPoint;

    public Transform EndPoint => endPoint;
}
