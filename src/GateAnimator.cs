/*
 * Moves every gate rightward each frame and wraps it back to the spawn point once it passes the
 * despawn point, so the gates loop endlessly.
 */
using GameAssets.Scripts;
using UnityEngine;

public class GateAnimator : MonoBehaviour {
    [SerializeField] private Transform[] gates;
    [SerializeField] private Transform spawnPoint;
    [SerializeField] private Transform despawnPoint;
    [SerializeField] private GameConfigs gameConfigs;
    private void Update() {
        foreach (var gate in gates) {
            var targetPos = gate.transform.localPosition + Vector3.right;
            // Lerping toward a point one unit to the right moves the gate by the speed value in
            // units each frame. For example, 0.1 moves it 0.1 units per frame, and frame time is
            // not factored in.
            gate.transform.localPosition = Vector3.Lerp(gate.transform.localPosition, targetPos, gameConfigs.MobFinishGateAnimationSpeed);
            if (gate.transform.localPosition.x >= despawnPoint.localPosition.x) {
                gate.transform.localPosition = spawnPoint.localPosition;
            }
        }
    }
}
