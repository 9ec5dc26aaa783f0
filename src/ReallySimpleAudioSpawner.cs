/*
 * Tests pooled audio from the SpawnPool on the same object.
 */
using UnityEngine;
using System.Collections;
using PathologicalGames;

public class ReallySimpleAudioSpawner : MonoBehaviour
{
    public AudioSource prefab;
    public AudioSource musicPrefab;
    private SpawnPool pool;
    public float spawnInterval = 2f;

    private void Start()
    {
        pool = this.GetComponent<SpawnPool>();
        StartCoroutine(Spawner());
        if (musicPrefab != null)
            StartCoroutine(MusicSpawner());
    }
    
    
    
    /// <summary>
    /// Runs once: spawns the music and despawns it after 2 s, then twice spawns it and stops it
    /// after 2 s without despawning, with 1 s gaps between.
    /// </summary>
    private IEnumerator MusicSpawner()
    {
        // This has some nice situations that you can use to test pooled sounds
        var music = pool.Spawn(musicPrefab);
        yield return new WaitForSeconds(2f);
        pool.Despawn(music.transform);
        yield return new WaitForSeconds(1f);
        
        music = pool.Spawn(musicPrefab);
        yield return new WaitForSeconds(2f);
        music.Stop();
        yield return new WaitForSeconds(1f);
        
        music = pool.Spawn(musicPrefab);
        yield return new WaitForSeconds(2f);
        music.Stop();
    }

    /// <summary>
    /// Spawns a sound at this object's pose every spawnInterval for as long as the object lives,
    /// each with a random pitch between 0.7 and 1.4.
    /// </summary>
    private IEnumerator Spawner()
    {
        while (true)
        {
            var snd = pool.Spawn(prefab, transform.position, transform.rotation);
            snd.pitch = Random.Range(.7f, 1.4f);
            yield return new WaitForSeconds(spawnInterval);
        }
    }
}
