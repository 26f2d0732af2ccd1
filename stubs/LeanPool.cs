// Replacement for Lean Pool (Lean.Pool.LeanPool), written from its callers here: Spawn hands out a
// despawned copy of the prefab, else a new one; Despawn deactivates a copy for reuse, at once or
// after a delay, unless the copy was spawned again meanwhile.
using System.Collections.Generic;
using UnityEngine;

namespace Lean.Pool
{
    public static class LeanPool
    {
        static readonly Dictionary<GameObject, GameObject> prefabOf = new Dictionary<GameObject, GameObject>();
        static readonly Dictionary<GameObject, List<GameObject>> despawned = new Dictionary<GameObject, List<GameObject>>();
        // Counts each copy's spawns, so a delayed despawn left from an earlier spawn is dropped.
        static readonly Dictionary<GameObject, int> spawns = new Dictionary<GameObject, int>();

        public static GameObject Spawn(GameObject prefab)
        {
            List<GameObject> free;
            if (despawned.TryGetValue(prefab, out free))
            {
                // A copy destroyed meanwhile is skipped.
                free.RemoveAll(o => !o);
                if (free.Count > 0)
                {
                    GameObject reused = free[0];
                    free.RemoveAt(0);
                    reused.SetActive(true);
                    spawns[reused] = Spawns(reused) + 1;
                    return reused;
                }
            }
            GameObject copy = Object.Instantiate(prefab);
            prefabOf[copy] = prefab;
            return copy;
        }

        public static void Despawn(GameObject obj, float delay = 0)
        {
            int spawn = Spawns(obj);
            if (delay > 0) { Engine.After(delay, () => { if (obj && Spawns(obj) == spawn) Despawn(obj); }); return; }
            obj.SetActive(false);
            GameObject prefab;
            if (!prefabOf.TryGetValue(obj, out prefab)) return;
            if (!despawned.ContainsKey(prefab)) despawned[prefab] = new List<GameObject>();
            if (!despawned[prefab].Contains(obj)) despawned[prefab].Add(obj);
        }

        static int Spawns(GameObject obj)
        {
            int count;
            spawns.TryGetValue(obj, out count);
            return count;
        }
    }
}
