/*
 * Keeps a collectable battery matching the selected skin, checking the skin index every frame. An
 * index past the battery mesh array falls back to 0. The mesh's first child is shown only for
 * index 9. Indexes 10 and 11 get the fire and zebra materials, and any other index gets the
 * default ones. For example, with eight meshes, index 10 becomes 0 and uses the default materials.
 */
using GameAssets.Scripts;
using UniRx;
using UnityEngine;

public class CollectableBattery : MonoBehaviour
{
    [SerializeField] private MeshFilter meshFilter;
    [SerializeField] private MeshRenderer meshRenderer;

    private void Start()
    {
        SkinDataHandler.Instance.SkinData.ObserveEveryValueChanged(data => data.CurrentSkinIndex).Subscribe(ChangeBatterySkin).AddTo(this);
    }

    private void ChangeBatterySkin(int index)
    {
        var modifiedIndex = index;

        if (modifiedIndex >= GameConfigsHandler.Instance.GameConfigs.Batteries.Length)
            modifiedIndex = 0;

        meshFilter.mesh = GameConfigsHandler.Instance.GameConfigs.Batteries[modifiedIndex];
        meshFilter.transform.GetChild(0).gameObject.SetActive(modifiedIndex.Equals(9));

        if (modifiedIndex.Equals(10))
        {
            meshRenderer.sharedMaterials = GameConfigsHandler.Instance.GameConfigs.FireSkinMat;
        }
        else if (modifiedIndex.Equals(11))
        {
            meshRenderer.sharedMaterials = GameConfigsHandler.Instance.GameConfigs.ZebraSkinMat;
        }
        else
        {
            meshRenderer.sharedMaterials = GameConfigsHandler.Instance.GameConfigs.DefaultSkinMat;
        }
    }
}
