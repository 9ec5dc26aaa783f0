/*
 * Exercises a particle pool in an endless loop, spawning and despawning copies of one prefab at
 * the prefab's own position and rotation.
 */
using UnityEngine;
using System.Collections;
using PathologicalGames;

public class ParticleWaitTest : MonoBehaviour
{
    public string particlesPoolName;
    public ParticleSystem particleSystemPrefab;
    public float spawnInterval = 0.25f;

    private IEnumerator Start()
    {
        var particlesPool = PoolManager.Pools[particlesPoolName];
        var prefab = particleSystemPrefab;
        var prefabPosition = particleSystemPrefab.transform.position;
        var prefabRot = particleSystemPrefab.transform.rotation;

        // Each round waits spawnInterval and spawns an emitter. It then checks every 3 s until
        // that emitter is no longer alive. Next it spawns a copy set to despawn after 2 s, waits 2
        // s, and spawns a third copy that this loop never despawns.
        while (true)
        {
            yield return new WaitForSeconds(spawnInterval);
            var emitter = particlesPool.Spawn(prefab, prefabPosition, prefabRot);
            while (emitter.IsAlive())
                yield return new WaitForSeconds(3);

            var inst = particlesPool.Spawn(prefab, prefabPosition, prefabRot);
            particlesPool.Despawn(inst.transform, 2f);

            // Let the particle move a bit before spawning another
            yield return new WaitForSeconds(2f);

            particlesPool.Spawn(prefab, prefabPosition, prefabRot);
        }
    }
}
