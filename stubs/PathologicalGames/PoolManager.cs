// Stand-in for the PoolManager pooling package (PathologicalGames.PoolManager, SpawnPool), written from this project's calls.
using System.Collections.Generic;
using UnityEngine;

namespace PathologicalGames
{
    public static class PoolManager
    {
        public static readonly Dictionary<string, SpawnPool> Pools = new Dictionary<string, SpawnPool>();

        internal static void HostReset()
        {
            Pools.Clear();
        }
    }

    // Instances live as children of the pool's object; a despawned one is inactive and waits for reuse.
    public class SpawnPool : MonoBehaviour
    {
        public string poolName;

        private class Item
        {
            public Transform instance;
            public GameObject prefab;
            public bool spawned;
        }

        private List<Item> items = new List<Item>();
        private List<Transform> later = new List<Transform>();
        private List<float> laterTimes = new List<float>();

        private void Awake()
        {
            if (!string.IsNullOrEmpty(poolName))
                PoolManager.Pools[poolName] = this;
        }

        private void OnDestroy()
        {
            SpawnPool pool;
            if (!string.IsNullOrEmpty(poolName) && PoolManager.Pools.TryGetValue(poolName, out pool) && ReferenceEquals(pool, this))
                PoolManager.Pools.Remove(poolName);
        }

        public Transform Spawn(GameObject prefab, Vector3 position, Quaternion rotation)
        {
            items.RemoveAll(i => i.instance == null);
            Item item = items.Find(i => i.prefab == prefab && !i.spawned);
            if (item == null)
            {
                GameObject clone = Instantiate(prefab, position, rotation, transform);
                item = new Item { instance = clone.transform, prefab = prefab };
                items.Add(item);
            }
            else
            {
                item.instance.position = position;
                item.instance.rotation = rotation;
            }
            item.spawned = true;
            // No OnSpawned message is sent to the instance here, unlike PoolManager's SpawnPool,
            // which sends one on each spawn.
            item.instance.gameObject.SetActive(true);
            return item.instance;
        }

        public void Despawn(Transform instance)
        {
            for (int i = later.Count - 1; i >= 0; i--)
            {
                if (ReferenceEquals(later[i], instance))
                {
                    later.RemoveAt(i);
                    laterTimes.RemoveAt(i);
                }
            }
            Item item = items.Find(i => ReferenceEquals(i.instance, instance));
            if (item != null)
                item.spawned = false;
            // No OnDespawned message is sent before the instance is turned off, unlike
            // PoolManager's SpawnPool, which sends one on each despawn.
            instance.gameObject.SetActive(false);
        }

        public void Despawn(Transform instance, float seconds)
        {
            later.Add(instance);
            laterTimes.Add(Time.time + seconds);
        }

        public bool IsSpawned(Transform instance)
        {
            return items.Exists(i => ReferenceEquals(i.instance, instance) && i.spawned);
        }

        private void Update()
        {
            int due;
            while ((due = laterTimes.FindIndex(t => Time.time >= t - 0.0001f)) >= 0)
            {
                Transform instance = later[due];
                later.RemoveAt(due);
                laterTimes.RemoveAt(due);
                if (instance != null)
                    Despawn(instance);
            }
        }
    }
}
