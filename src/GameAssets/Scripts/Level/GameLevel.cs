/*
 * Makes level assets creatable from the editor's Framework/Game/GameLevel menu entry.
 */
using UnityEngine;

namespace GameAssets.Scripts.Level
{
    [CreateAssetMenu(menuName = "Framework/Game/" + "GameLevel")]
    public class GameLevel : IxraLin.Game.LevelSystem.Level
    {
    }
}
