/*
 * Preloads pooled prefabs into SimplePool during Awake, which runs before any Start, using each
 * configured prefab and quantity.
 */
using UnityEngine;

namespace SplatterSystem
{
    public class PoolPreload : MonoBehaviour
    {
        [System.Serializable]
        public struct PoolPreloadItem
        {
            public GameObject prefab;
            public int quantity;
        }

        public PoolPreloadItem[] poolPreload;

        void Awake()
        {
            foreach (PoolPreloadItem item in poolPreload)
            {
                SimplePool.Preload(item.prefab, item.quantity);
            }
        }
    }
}
