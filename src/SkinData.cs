/*
 * Keeps the selected skin index in a ScriptableObject asset, loaded from PlayerPrefs under skinKey
 * when the asset is enabled. IncreaseSkinIndex cycles through the configured batteries and saves
 * each change.
 */
using UnityEngine;

[CreateAssetMenu(fileName = "SkinData")]
public class SkinData : ScriptableObject
{
    private string skinKey = "Skin";

    private int currentSkinIndex;

    public int CurrentSkinIndex => currentSkinIndex;

    private void OnEnable()
    {
        LoadSkin();
    }

    public void IncreaseSkinIndex()
    {
        currentSkinIndex++;
        // With four batteries configured, index 3 becomes 4 and wraps back to 0.
        if (currentSkinIndex >= GameConfigsHandler.Instance.GameConfigs.Batteries.Length)
        {
            currentSkinIndex = 0;
        }
        SaveSkin(currentSkinIndex);
    }

    /// <summary>
    /// Writes to PlayerPrefs first, then updates the in-memory index, so both hold the same value.
    /// </summary>
    public void SaveSkin(int index)
    {
        PlayerPrefs.SetInt(skinKey, index);
        SetSkinIndex(index);
    }

    private void LoadSkin()
    {
        currentSkinIndex = PlayerPrefs.GetInt(skinKey, 0);
    }

    private void SetSkinIndex(int index)
    {
        currentSkinIndex = index;
    }
}
