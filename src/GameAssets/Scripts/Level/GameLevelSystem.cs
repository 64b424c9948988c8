using ScriptableObjectArchitecture;
using UnityEngine;
using UnityEngine.SceneManagement;

namespace GameAssets.Scripts.Level
{
    [CreateAssetMenu(menuName = "Framework/Game/" + "GameLevelSystem")]
    public class GameLevelSystem : LevelSystem
    {
        [SerializeField] private GameEvent onLevelLoaded;

        /// <summary>
        /// Loads the current level's scene beside the Game scene, then raises the level-loaded event.
        /// </summary>
        public void LoadCurrentLevel()
        {
            SceneManager.LoadSceneAsync(Current.SceneNameToLoad, LoadSceneMode.Additive).completed +=
                operation => onLevelLoaded.Raise();
        }
    }
}
