using UnityEngine;
using PathologicalGames;

public enum HitLocation
{
    Back,
    Left,
    Right
}

/// <summary>
/// A traffic vehicle driving along z at speed (below 0: oncoming) while the run goes on. It
/// counts one overtake when the bike passes the front of one going its way; the pool's OnSpawned
/// rearms it.
/// </summary>
public class VehicleObject : MonoBehaviour
{
    public float speed = 6f;
    public float length = 4f;
    public float halfWidth = 1f;

    bool _passed;

    public float posX
    {
        get { return transform.position.x; }
    }

    public float posZ
    {
        get { return transform.position.z; }
    }

    void OnSpawned(SpawnPool pool)
    {
        _passed = false;
    }

    void Update()
    {
        if (GameStateManager.state != GameState.Running)
            return;

        transform.position += new Vector3(0, 0, speed * Time.deltaTime);

        BikeControlEx bike = BikeControlEx.instance;
        if (!_passed && speed > 0 && bike != null && bike.posZ > posZ + length / 2)
        {
            _passed = true;
            LevelManager.instance.OverTake();
        }
    }
}
