/*
 * On enable, places four randomly picked sockets across a wide road at x = -6, -2, 2 and 6,
 * keeping each socket's own y and z.
 */
using System.Collections.Generic;
using UnityEngine;

public class RandomSocketWideRoad : MonoBehaviour
{
    [SerializeField]
    private List<Transform> containers;

    private void OnEnable()
    {
        Randomize();
    }

    private void Randomize()
    {
        var powerUpPosition = Vector3.left * 6f;
        
        if (containers.Count > 0)
        {
            // Each picked socket is removed so none repeats. One pass needs four entries, and the
            // shrunken list carries over to later enables.
            for (int i = 0; i < 4; i++)
            {
                var socket = containers[Random.Range(0, containers.Count)];
                powerUpPosition.z = socket.localPosition.z;
                powerUpPosition.y = socket.localPosition.y;
                socket.localPosition = powerUpPosition;
                containers.Remove(socket);
                powerUpPosition.x += 4;
            }
        }
    }
}
