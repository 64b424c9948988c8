/*
 * Scene singleton that spawns visual effects, mostly by asking PoolingSystem for an item keyed by
 * each prefab's name.
 */
using GameAssets.Scripts;
using UnityEngine;

public class VFXSpawner : MonoBehaviour
{
    public static VFXSpawner Instance;

    [SerializeField] private CollectFX collectFXPrefab;
    [SerializeField] private GameObject socketFXPrefab;
    [SerializeField] private GameObject upgradeFXPrefab;
    [SerializeField] private GameObject explodeFXPrefab;
    [SerializeField] private GameObject gemCannon;


    private void Awake()
    {
        // Only the first instance to wake becomes Instance; later ones leave it unchanged.
        if (Instance == null) Instance = this;
    }

    public void SpawnCollectFX(Vector3 origin, Quaternion rotation, GameObject parent)
    {
        // The collect effect is played directly on the referenced CollectFX at origin instead of
        // being taken from the pool.
        collectFXPrefab.Play(origin);
    }

    public void SpawnSocketFX(Vector3 origin, Quaternion rotation, GameObject parent, float delay = 0,float zPos = 0)
    {
        var position = parent.transform.InverseTransformPoint(origin);

        GameObject fx = PoolingSystem.Instance.InstantiateItem(socketFXPrefab.name, origin, rotation);

        position = parent.transform.TransformPoint(position);

        fx.transform.localPosition = position;

        fx.SetActive(true);
    }

    public void PlayUpgradeFX()
    {
        // This needs a BatteryContainer with a first battery, and the effect appears at that
        // battery's position.
        Vector3 position = Singleton<BatteryContainer>.Instance.FirstBattery.transform.position;
        PoolingSystem.Instance.InstantiateItem(upgradeFXPrefab.name, position);
    }

    public void SpawnExplodeFX(Vector3 spawnPosition)
    {
        PoolingSystem.Instance.InstantiateItem(explodeFXPrefab.name, spawnPosition);
    }

    public void SpawnGemCannonFX(Vector3 spawnPosition)
    {
        PoolingSystem.Instance.InstantiateItem(gemCannon.name, spawnPosition);
    }
}
