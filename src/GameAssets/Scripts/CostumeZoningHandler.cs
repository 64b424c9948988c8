/*
 * Picks a colour set by an index kept in PlayerPrefs and paints the main camera background, the
 * water material and the fog with it on Start. After painting, it advances the stored index on
 * every third level, so the new colours show on the next load rather than the current one.
 */
using UnityEngine;

namespace GameAssets.Scripts
{
    public class CostumeZoningHandler : MonoBehaviour
    {
        private static string colorSaveKey = "_zone_color";
        private static string groundSaveKey = "_BaseColor";
        private static string waterSave01Key = "_WaterColor";
        [SerializeField]
        private Level.GameLevelSystem gameLevelSystem;
        [SerializeField]
        private Color[] skyboxColors;
        [SerializeField]
        private Color[] water01Colors;
        [SerializeField]
        private Color[] water02Colors;
        [SerializeField]
        private Color[] fogColors;
        [SerializeField]
        private Material waterMat;
        [SerializeField]
        private Material groundMat;
        private void Start()
        {
            ShowNextSkin();
        }
        private void ShowNextSkin()
        {
            ChangeSkin();

            // Levels 0, 3 and 6 advance the index; levels 1, 2, 4 and 5 keep it.
            if (gameLevelSystem.VirtualLevelIndexForUI % 3 == 0)
                IncreaseColorIndex();
        }

        private void ChangeSkin()
        {
            var cam = Camera.main;
            if (cam != null) cam.backgroundColor = skyboxColors[GetColorIndex()];
            RenderSettings.fogColor = skyboxColors[GetColorIndex()];

            waterMat.SetColor(waterSave01Key, water01Colors[GetColorIndex()]);

            RenderSettings.fogColor = fogColors[GetColorIndex()];
        }

        private int GetColorIndex()
        {
            return PlayerPrefs.GetInt(colorSaveKey, 0);
        }

        /// <summary>
        /// Wraps to 0 after the last skybox colour, so with four colours a stored 3 becomes 0. The
        /// water and fog arrays are read with the same index, so each needs at least as many
        /// entries as skyboxColors.
        /// </summary>
        private void IncreaseColorIndex()
        {
            PlayerPrefs.SetInt(colorSaveKey,
                GetColorIndex() + 1 < skyboxColors.Length ? GetColorIndex() + 1 : 0);
        }

        /// <summary>
        /// Writes the live camera background, water colour and fog colour back into slot index of
        /// their arrays; it needs a main camera to exist.
        /// </summary>
        private void SaveColors(int index)
        {
            var cam = Camera.main;
            skyboxColors[index] = cam.backgroundColor;
            water01Colors[index] = waterMat.GetColor(waterSave01Key);
            fogColors[index] = RenderSettings.fogColor;
        }
    }
}
