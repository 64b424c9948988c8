/*
 * Exposes a shared GameConfigs asset through a static Instance that is reassigned whenever this
 * component is enabled.
 */
using GameAssets.Scripts;
using UnityEngine;

public class GameConfigsHandler : MonoBehaviour {
    public static GameConfigsHandler Instance;
    public GameConfigs GameConfigs;

    private void OnEnable() {
        Instance = this;
    }
}
