/*
 * Spawns the particle prefab at this object's position and rotation every spawnInterval,
 * indefinitely.
 */
using UnityEngine;
using System.Collections;
using PathologicalGames;

public class ReallySimpleParticleSpawner : MonoBehaviour
{
    public string poolName;
    public ParticleSystem prefab;
    public float spawnInterval = 1f;

    private void Start()
    {
        StartCoroutine(ParticleSpawner());
    }

    private IEnumerator ParticleSpawner()
    {
        while (true)
        {
            // The pool is looked up by name on every spawn.
            PoolManager.Pools[poolName].Spawn(prefab, transform.position, transform.rotation);
            yield return new WaitForSeconds(spawnInterval);
        }
    }
}
