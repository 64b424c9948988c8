/*
 * Loads the scene named "Game" in single mode as soon as this component is enabled, replacing the
 * current scene.
 */
using UnityEngine;
using UnityEngine.SceneManagement;

public class DefaultSceneLoader : MonoBehaviour
{
    private void OnEnable()
    {
        Load();
    }

    private void Load()
    {
        SceneManager.LoadScene("Game");
    }
}
