/*
 * Declares an empty component that adds no behaviour of its own.
 */
using System;
using UnityEngine;
using Random = UnityEngine.Random;

public class SocketGenerator : MonoBehaviour
{
}
