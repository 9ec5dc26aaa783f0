// Stand-in for PathologicalGames' Pool Manager (SpawnPool; a store asset not served by any
// registry), written from its callers in src/: Spawn by prefab name, Transform, AudioSource or
// ParticleSystem, reusing despawned instances of the same prefab; Despawn now or after a delay;
// OnSpawned/OnDespawned messages. Spawned audio and particles are played and go back to the pool
// when they finish. Registers in PoolManager.Pools in Awake under poolName (empty: the object's
// name without "(Clone)").
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

namespace PathologicalGames
{
    public class SpawnPool : MonoBehaviour
    {
        public string poolName = "";
        // The inspector's prefab list, looked up by name in Spawn(string, ...).
        public List<Transform> prefabs = new List<Transform>();

        Dictionary<Transform, Transform> _prefabOf;
        List<Transform> _spawned;
        List<Transform> _despawned;

        void Awake()
        {
            _prefabOf = new Dictionary<Transform, Transform>();
            _spawned = new List<Transform>();
            _despawned = new List<Transform>();
            if (string.IsNullOrEmpty(poolName))
                poolName = name.Replace("(Clone)", "");
            PoolManager.Pools.Add(this);
        }

        void OnDestroy()
        {
            PoolManager.Pools.Remove(this);
        }

        public Transform Spawn(string prefabName, Vector3 pos, Quaternion rot)
        {
            Transform prefab = prefabs.Find(p => p != null && p.name == prefabName);
            if (prefab == null)
            {
                Debug.LogError("SpawnPool " + poolName + ": no prefab named " + prefabName);
                return null;
            }
            return Spawn(prefab, pos, rot);
        }

        public Transform Spawn(Transform prefab, Vector3 pos, Quaternion rot)
        {
            _despawned.RemoveAll(t => t == null);
            Transform inst = _despawned.Find(t => _prefabOf[t] == prefab);
            if (inst == null)
            {
                inst = Instantiate(prefab);
                inst.name = prefab.name + (_prefabOf.Count + 1).ToString("000");
                inst.parent = transform;
                _prefabOf[inst] = prefab;
            }
            else
            {
                _despawned.Remove(inst);
            }
            _spawned.Add(inst);
            inst.position = pos;
            inst.rotation = rot;
            inst.gameObject.SetActive(true);
            inst.gameObject.SendMessage("OnSpawned", this, SendMessageOptions.DontRequireReceiver);
            return inst;
        }

        public AudioSource Spawn(AudioSource prefab)
        {
            return Spawn(prefab, Vector3.zero, Quaternion.identity);
        }

        public AudioSource Spawn(AudioSource prefab, Vector3 pos, Quaternion rot)
        {
            AudioSource src = Spawn(prefab.transform, pos, rot).GetComponent<AudioSource>();
            src.Play();
            StartCoroutine(DespawnWhenDone(src.transform, () => src.isPlaying));
            return src;
        }

        public ParticleSystem Spawn(ParticleSystem prefab, Vector3 pos, Quaternion rot)
        {
            ParticleSystem ps = Spawn(prefab.transform, pos, rot).GetComponent<ParticleSystem>();
            ps.Play();
            StartCoroutine(DespawnWhenDone(ps.transform, () => ps.IsAlive()));
            return ps;
        }

        public void Despawn(Transform inst)
        {
            if (!_spawned.Remove(inst))
            {
                Debug.LogWarning("SpawnPool " + poolName + ": " + inst.name + " is not spawned here");
                return;
            }
            _despawned.Add(inst);
            inst.gameObject.SendMessage("OnDespawned", this, SendMessageOptions.DontRequireReceiver);
            inst.gameObject.SetActive(false);
        }

        public void Despawn(Transform inst, float seconds)
        {
            StartCoroutine(DespawnLater(inst, seconds));
        }

        IEnumerator DespawnLater(Transform inst, float seconds)
        {
            yield return new WaitForSeconds(seconds);
            if (_spawned.Contains(inst))
                Despawn(inst);
        }

        // Ends early when the instance is despawned by someone else.
        IEnumerator DespawnWhenDone(Transform inst, Func<bool> busy)
        {
            do
            {
                yield return null;
                if (!_spawned.Contains(inst))
                    yield break;
            } while (busy());
            Despawn(inst);
        }
    }
}
