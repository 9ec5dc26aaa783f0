using UnityEngine;
using PathologicalGames;


public class DeleteAndCreateInSameFrame : MonoBehaviour
{
  public SpawnPool poolPrefab;

  void Start()
  {
    StartCoroutine(DoIt());
  }


  /// <summary>
  /// Loops forever: each pass creates a pool, replaces it after two seconds, then destroys every
  /// pool two seconds later.
  /// </summary>
  System.Collections.IEnumerator DoIt()
  {
    // Not very useful, but this test shows that you can destroy and create
    // a pool in the same frame.  So long as instantiate is called after destroy.
    while (true)
    {
      SpawnPool pool;

      // Instantiate prefab.
      pool = Instantiate(poolPrefab);
      yield return new WaitForSeconds(2);

      // Destroy and instantiate.
      PoolManager.Pools.Destroy(pool.poolName);
      pool = Instantiate(poolPrefab);
      yield return new WaitForSeconds(2);

      // Destroy all and instantiate.
      PoolManager.Pools.DestroyAll();
    }
  }
}
