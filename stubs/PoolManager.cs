// Stand-in for PoolManager (PathologicalGames), which is not served here: named pools of reused
// instances that the scene creates; Spawn activates an instance, Despawn puts it back.
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;

namespace PathologicalGames
{
    public static class PoolManager
    {
        public static readonly Dictionary<string, SpawnPool> Pools = new Dictionary<string, SpawnPool>();
    }

    /// <summary>Enumerates the spawned instances, oldest first.</summary>
    public class SpawnPool : IEnumerable<Transform>
    {
        readonly Dictionary<string, GameObject> prefabs = new Dictionary<string, GameObject>();
        readonly List<Transform> spawned = new List<Transform>();
        readonly List<Transform> despawned = new List<Transform>();

        public SpawnPool(string poolName, params GameObject[] templates)
        {
            foreach (GameObject t in templates)
            {
                t.SetActive(false);
                EngineHost.MakePrefab(t);
                prefabs[t.name] = t;
            }
            PoolManager.Pools[poolName] = this;
        }

        public Transform Spawn(string prefabName)
        {
            Transform instance = despawned.FirstOrDefault(d => d && d.name == prefabName + "(Clone)");
            if (instance) despawned.Remove(instance);
            else instance = Object.Instantiate(prefabs[prefabName]).transform;
            spawned.Add(instance);
            instance.gameObject.SetActive(true);
            return instance;
        }

        public void Despawn(Transform instance)
        {
            if (!spawned.Remove(instance)) return;
            instance.gameObject.SetActive(false);
            despawned.Add(instance);
        }

        public IEnumerator<Transform> GetEnumerator() => spawned.ToList().GetEnumerator();
        IEnumerator IEnumerable.GetEnumerator() => GetEnumerator();
    }
}
