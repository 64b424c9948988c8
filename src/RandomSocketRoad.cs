/*
 * On enable, moves three randomly picked sockets into a row across the road, spaced xPos apart.
 * Each socket keeps its own y and z.
 */
using System.Collections.Generic;
using UnityEngine;

public class RandomSocketRoad : MonoBehaviour
{
    [SerializeField]
    private List<Transform> containers;

    [SerializeField]
    private float xPos = 3f;

    private void OnEnable()
    {
        Randomize();
    }

    private void Randomize()
    {
        var powerUpPosition = Vector3.left * xPos;
        
        if (containers.Count > 0)
        {
            // With xPos 3, the sockets land at x = -3, 0 and 3. Each pick is removed from
            // containers so none repeats. The list needs three entries, and the removals persist
            // into later enables.
            for (int i = 0; i < 3; i++)
            {
                var socket = containers[Random.Range(0, containers.Count)];
                powerUpPosition.z = socket.localPosition.z;
                powerUpPosition.y = socket.localPosition.y;
                socket.localPosition = powerUpPosition;
                containers.Remove(socket);
                powerUpPosition.x += xPos;
            }
        }
    }
}
