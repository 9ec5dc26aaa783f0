using UnityEngine;
using PathologicalGames;


public class OnCreatedDelegateExample : MonoBehaviour
{
  /// <summary>
  /// Registering in Awake lets RunMe run when the pool named "Audio" is created.
  /// </summary>
  void Awake()
  {
    //### Make sure we know when our pool is ready in Awake() method.
    // Add an OnCreated callback.
    PoolManager.Pools.AddOnCreatedDelegate("Audio", RunMe);
  }

  public void RunMe(SpawnPool pool)
  {
    Debug.Log("Delegate ran for pool " + pool.poolName);
  }
}
