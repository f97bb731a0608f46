// Replacement for PathologicalGames' PoolManager (PoolManager, SpawnPool), written from SpawnManager's
// calls: a pool keeps the instances of its prefabs, deactivates them on Despawn and reuses them on Spawn.
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;

namespace PathologicalGames {

    public static class PoolManager {
        public static Dictionary<string, SpawnPool> Pools = new Dictionary<string, SpawnPool>();
    }

    public class SpawnPool : MonoBehaviour {
        public string poolName;

        Dictionary<Transform, Transform> prefabOf = new Dictionary<Transform, Transform>();
        List<Transform> spawned = new List<Transform>();

        void Awake() {
            PoolManager.Pools[poolName] = this;
        }

        public Transform Spawn(Transform prefab) {
            Transform t = prefabOf.Keys.FirstOrDefault(i => prefabOf[i] == prefab && !spawned.Contains(i));
            if (t == null) {
                t = Instantiate(prefab.gameObject).transform;
                prefabOf[t] = prefab;
            }
            spawned.Add(t);
            // No OnSpawned message is sent here, unlike PoolManager; Despawn likewise sends no
            // OnDespawned.
            t.gameObject.SetActive(true);
            return t;
        }

        public Transform Spawn(Transform prefab, Vector3 pos, Quaternion rot) {
            Transform t = Spawn(prefab);
            // rot is ignored here, whereas PoolManager sets the instance's rotation.
            t.position = pos;
            return t;
        }

        public void Despawn(Transform t, float seconds) {
            StartCoroutine(DespawnAfter(t, seconds));
        }

        IEnumerator DespawnAfter(Transform t, float seconds) {
            if (seconds > 0) yield return new WaitForSeconds(seconds);
            spawned.Remove(t);
            t.gameObject.SetActive(false);
        }

        public bool IsSpawned(Transform t) => spawned.Contains(t);
    }
}
