using System.Collections.Generic;
using UnityEngine;
using PathologicalGames;

/// <summary>
/// Keeps traffic and rows of coins on the road ahead of the bike, and despawns those left behind.
/// Lanes split the road between its edges at x = ±7.26; the leftmost oncomingLanes carry oncoming
/// traffic. Every lane keeps one speed, so vehicles in a lane never run into each other, and none
/// is spawned onto another.
/// </summary>
public class VehicleSpawner : MonoBehaviour
{
    public static VehicleSpawner instance;

    public SpawnPool vehiclePool;
    public SpawnPool coinPool;

    public Transform[] vehiclePrefabs;
    public Transform coinPrefab;

    public int laneCount = 4;
    public int oncomingLanes = 1;
    public float roadEdge = 7.26f;

    public float aheadDistance = 150f;
    public float behindDistance = 20f;
    public float firstDistance = 30f;

    public float vehicleGap = 25f;
    public float coinGap = 45f;
    public int coinsInRow = 5;
    public float coinSpan = 4f;

    float[] _laneSpeed;
    float _nextVehicleZ;
    float _nextCoinZ;
    List<Transform> _vehicles = new List<Transform>();
    List<Transform> _coins = new List<Transform>();

    void Awake()
    {
        instance = this;
    }

    void Start()
    {
        _laneSpeed = new float[laneCount];
        for (int i = 0; i < laneCount; i++)
        {
            _laneSpeed[i] = i < oncomingLanes ? -Random.Range(6f, 12f) : Random.Range(3f, 10f);
        }
    }

    void Update()
    {
        BikeControlEx bike = BikeControlEx.instance;
        if (bike == null)
            return;
        float z = bike.posZ;

        Recycle(vehiclePool, _vehicles, z);
        Recycle(coinPool, _coins, z);

        _nextVehicleZ = Mathf.Max(_nextVehicleZ, z + firstDistance);
        while (vehiclePool != null && vehiclePrefabs.Length > 0 && _nextVehicleZ < z + aheadDistance)
        {
            int lane = Random.Range(0, laneCount);
            Transform prefab = vehiclePrefabs[Random.Range(0, vehiclePrefabs.Length)];
            Quaternion rot = _laneSpeed[lane] < 0 ? Quaternion.Euler(0, 180, 0) : Quaternion.identity;
            float x = LaneX(lane);
            // A spot within a vehicle's length of another in its lane is skipped.
            if (!_vehicles.Exists(v => v.position.x == x
                && Mathf.Abs(v.position.z - _nextVehicleZ) < v.GetComponent<VehicleObject>().length))
            {
                Transform trans = vehiclePool.Spawn(prefab, new Vector3(x, 0, _nextVehicleZ), rot);
                trans.GetComponent<VehicleObject>().speed = _laneSpeed[lane];
                _vehicles.Add(trans);
            }
            _nextVehicleZ += Random.Range(vehicleGap * 0.5f, vehicleGap * 1.5f);
        }

        _nextCoinZ = Mathf.Max(_nextCoinZ, z + firstDistance);
        while (coinPool != null && coinPrefab != null && _nextCoinZ < z + aheadDistance)
        {
            float x = LaneX(Random.Range(0, laneCount));
            for (int i = 0; i < coinsInRow; i++)
            {
                _coins.Add(coinPool.Spawn(coinPrefab, new Vector3(x, 0.5f, _nextCoinZ + i * coinSpan), Quaternion.identity));
            }
            _nextCoinZ += coinsInRow * coinSpan + Random.Range(coinGap * 0.5f, coinGap * 1.5f);
        }
    }

    float LaneX(int lane)
    {
        float width = roadEdge * 2 / laneCount;
        return -roadEdge + width * (lane + 0.5f);
    }

    // Drops those already despawned elsewhere (collected coins); despawns those left behind, or
    // driven far ahead.
    void Recycle(SpawnPool pool, List<Transform> list, float z)
    {
        for (int i = list.Count - 1; i >= 0; i--)
        {
            Transform trans = list[i];
            if (trans == null || !trans.gameObject.activeSelf)
            {
                list.RemoveAt(i);
            }
            else if (trans.position.z < z - behindDistance || trans.position.z > z + aheadDistance * 2)
            {
                pool.Despawn(trans);
                list.RemoveAt(i);
            }
        }
    }
}
