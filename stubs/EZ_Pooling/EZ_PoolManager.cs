// Replacement for the EZ_Pooling asset: a small pool per prefab.
using System.Collections.Generic;
using UnityEngine;

namespace EZ_Pooling
{
    /// <summary>
    /// Spawn reuses a despawned instance of the prefab when one is free, else instantiates one;
    /// Despawn deactivates an instance and gives it back. Instances destroyed with their scene
    /// are dropped.
    /// </summary>
    public static class EZ_PoolManager
    {
        static Dictionary<Transform, List<Transform>> free = new Dictionary<Transform, List<Transform>>();
        static Dictionary<Transform, Transform> prefabOf = new Dictionary<Transform, Transform>();

        public static Transform Spawn(Transform prefab, Vector3 position, Quaternion rotation)
        {
            if (!free.TryGetValue(prefab, out List<Transform> pool))
            {
                pool = free[prefab] = new List<Transform>();
            }
            pool.RemoveAll(t => t == null);
            if (pool.Count == 0)
            {
                Transform made = Object.Instantiate(prefab, position, rotation);
                prefabOf[made] = prefab;
                return made;
            }
            Transform reused = pool[0];
            pool.RemoveAt(0);
            reused.position = position;
            reused.rotation = rotation;
            reused.gameObject.SetActive(true);
            return reused;
        }

        public static void Despawn(Transform instance)
        {
            instance.gameObject.SetActive(false);
            if (prefabOf.TryGetValue(instance, out Transform prefab) && !free[prefab].Contains(instance))
            {
                free[prefab].Add(instance);
            }
        }
    }
}
