// Stand-in for PoolManager (PathologicalGames): a SpawnPool keeps the instances of each prefab
// name; Spawn reuses a despawned one or instantiates the prefab under the pool, Despawn
// deactivates an instance and hands it back to the pool.
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

namespace PathologicalGames
{
    public class SpawnPool : MonoBehaviour
    {
        // Prefabs set by a scene or view; a name not found here is loaded from Resources.
        public List<Transform> prefabs = new List<Transform>();

        readonly Dictionary<string, Transform> prefabsByName = new Dictionary<string, Transform>();
        readonly Dictionary<string, List<Transform>> spawned = new Dictionary<string, List<Transform>>();
        readonly Dictionary<string, List<Transform>> despawned = new Dictionary<string, List<Transform>>();
        readonly Dictionary<string, int> created = new Dictionary<string, int>();

        static List<Transform> ListOf(Dictionary<string, List<Transform>> lists, string name)
        {
            if (!lists.TryGetValue(name, out var list)) lists[name] = list = new List<Transform>();
            return list;
        }

        Transform PrefabOf(string prefabName)
        {
            if (prefabsByName.TryGetValue(prefabName, out var prefab) && prefab != null) return prefab;
            prefab = prefabs.Find(p => p != null && p.name == prefabName);
            if (prefab == null)
            {
                var go = Resources.Load<GameObject>(prefabName);
                if (go != null) prefab = go.transform;
            }
            if (prefab != null) prefabsByName[prefabName] = prefab;
            return prefab;
        }

        public Transform Spawn(string prefabName)
        {
            var free = ListOf(despawned, prefabName);
            free.RemoveAll(t => t == null);
            Transform inst;
            if (free.Count > 0)
            {
                inst = free[free.Count - 1];
                free.RemoveAt(free.Count - 1);
                inst.SetParent(transform, false);
            }
            else
            {
                var prefab = PrefabOf(prefabName);
                if (prefab == null)
                {
                    Debug.LogError("SpawnPool: no prefab named " + prefabName);
                    return null;
                }
                inst = Instantiate(prefab, transform);
                created.TryGetValue(prefabName, out int n);
                created[prefabName] = ++n;
                inst.name = prefabName + n.ToString("000");
            }
            ListOf(spawned, prefabName).Add(inst);
            inst.gameObject.SetActive(true);
            return inst;
        }

        public void Despawn(Transform instance)
        {
            string name = null;
            foreach (var pair in spawned)
                if (pair.Value.Remove(instance)) { name = pair.Key; break; }
            if (name == null)
            {
                Debug.LogWarning("SpawnPool: " + (instance == null ? "null" : instance.name) + " is not spawned by this pool");
                return;
            }
            if (instance == null) return;
            instance.gameObject.SetActive(false);
            instance.SetParent(transform, false);
            ListOf(despawned, name).Add(instance);
        }

        // Despawns after the given seconds of game time, if it is still spawned then.
        public void Despawn(Transform instance, float seconds)
        {
            StartCoroutine(DespawnLater(instance, seconds));
        }

        IEnumerator DespawnLater(Transform instance, float seconds)
        {
            yield return new WaitForSeconds(seconds);
            if (instance != null && IsSpawned(instance)) Despawn(instance);
        }

        bool IsSpawned(Transform instance)
        {
            foreach (var list in spawned.Values)
                if (list.Contains(instance)) return true;
            return false;
        }

        public void DespawnAll()
        {
            var all = new List<Transform>();
            foreach (var list in spawned.Values)
            {
                list.RemoveAll(t => t == null);
                all.AddRange(list);
            }
            foreach (var t in all) Despawn(t);
        }
    }
}
