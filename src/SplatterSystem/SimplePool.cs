/*
 * Keeps, per prefab, a list of inactive copies, which Preload tops up to a requested count.
 */
using System.Collections.Generic;
using UnityEngine;

namespace SplatterSystem
{
    /// <summary>
    /// Inactive copies of prefabs kept ready for use.
    /// </summary>
    public static class SimplePool
    {
        public static Dictionary<GameObject, List<GameObject>> pools = new Dictionary<GameObject, List<GameObject>>();

        public static void Preload(GameObject prefab, int quantity)
        {
            if (!pools.ContainsKey(prefab))
            {
                pools[prefab] = new List<GameObject>();
            }

            List<GameObject> pool = pools[prefab];
            // With 3 copies held and quantity 5, two more are made; a quantity at or below the
            // count adds none.
            while (pool.Count < quantity)
            {
                GameObject copy = Object.Instantiate(prefab);
                copy.SetActive(false);
                pool.Add(copy);
            }
        }
    }
}
