/*
 * Pools prefab instances: a static map records, for every instance any pool made, that pool and
 * its prefab, and Release parks an instance inactive under its pool's transform. TryGetC reuses
 * the first parked instance of the same prefab, else instantiates one, then parents and activates
 * it.
 */
using System.Collections.Generic;
using UnityEngine;

namespace com.torvinex.utils
{
    /// <summary>
    /// Hands out prefab instances, reusing released ones of the same prefab first.
    /// </summary>
    public class GameObjectPool : MonoBehaviour
    {
        private static readonly Dictionary<GameObject, (GameObjectPool pool, GameObject prefab)> origins = new();

        private readonly List<GameObject> released = new();

        public T TryGetC<T>(T prefab, Transform parent, bool worldPositionStays) where T : Component
        {
            if (prefab == null)
            {
                return null;
            }

            var instance = released.Find(parked => origins[parked].prefab == prefab.gameObject);
            released.Remove(instance);
            if (!instance)
            {
                instance = Instantiate(prefab.gameObject, null, worldPositionStays);
                origins[instance] = (this, prefab.gameObject);
            }

            instance.transform.SetParent(parent, worldPositionStays);
            instance.SetActive(true);
            return instance.GetComponent<T>();
        }

        public static void Release(GameObject instance)
        {
            // The map's indexer throws KeyNotFoundException for an object no pool made.
            var pool = origins[instance].pool;
            instance.SetActive(false);
            instance.transform.SetParent(pool.transform, false);
            pool.released.Add(instance);
        }
    }
}
