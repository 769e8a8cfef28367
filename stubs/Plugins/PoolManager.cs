// Stand-in for the PoolManager plug-in (PathologicalGames.SpawnPool): Spawn reuses a despawned
// clone of the prefab or instantiates a new one under the pool; Despawn hides it for reuse.
using System.Collections.Generic;
using UnityEngine;

namespace PathologicalGames
{
    public class SpawnPool : MonoBehaviour
    {
        readonly Dictionary<Transform, List<Transform>> despawned = new Dictionary<Transform, List<Transform>>();
        readonly Dictionary<Transform, Transform> spawned = new Dictionary<Transform, Transform>();

        public Transform Spawn(Transform prefab) { return Spawn(prefab, transform); }

        public Transform Spawn(Transform prefab, Transform parent)
        {
            Transform inst = null;
            if (despawned.TryGetValue(prefab, out var list))
            {
                list.RemoveAll(t => t == null);
                if (list.Count > 0) { inst = list[0]; list.RemoveAt(0); }
            }
            if (inst == null) inst = Instantiate(prefab, parent);
            else inst.SetParent(parent, false);
            spawned[inst] = prefab;
            inst.gameObject.SetActive(true);
            return inst;
        }

        public void Despawn(Transform instance)
        {
            // An instance this pool did not spawn is ignored silently here, whereas PoolManager
            // logs an error for it.
            if (!spawned.TryGetValue(instance, out var prefab)) return;
            spawned.Remove(instance);
            instance.gameObject.SetActive(false);
            instance.SetParent(transform, false);
            if (!despawned.ContainsKey(prefab)) despawned[prefab] = new List<Transform>();
            despawned[prefab].Add(instance);
        }

        public bool IsSpawned(Transform instance) { return spawned.ContainsKey(instance); }
    }
}
