using System.Collections.Generic;
using System.Linq;
using UnityEngine;

namespace GameAssets.Scripts
{
    /// <summary>
    /// Hands out copies of its prefabs by name. An item leaves play by being deactivated, and the next request
    /// for that name reuses it; a new copy is made under the pool only when none is free.
    /// </summary>
    public class PoolingSystem : MonoBehaviour
    {
        public static PoolingSystem Instance { get; private set; }

        [SerializeField] private List<GameObject> prefabs = new List<GameObject>();

        private readonly List<GameObject> items = new List<GameObject>();

        private void Awake()
        {
            Instance = this;
        }

        public GameObject InstantiateItem(string itemName, Vector3 position)
        {
            return InstantiateItem(itemName, position, Quaternion.identity);
        }

        public GameObject InstantiateItem(string itemName, Vector3 position, Quaternion rotation)
        {
            // Items destroyed elsewhere are dropped from the pool.
            items.RemoveAll(item => item == null);

            var freeItem = items.FirstOrDefault(item => item.name == itemName && !item.activeSelf);
            if (freeItem == null)
            {
                freeItem = Instantiate(prefabs.First(prefab => prefab.name == itemName), position, rotation, transform);
                freeItem.name = itemName;
                items.Add(freeItem);
            }
            else
            {
                freeItem.transform.position = position;
                freeItem.transform.rotation = rotation;
            }

            freeItem.SetActive(true);
            return freeItem;
        }
    }
}
