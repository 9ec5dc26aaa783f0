// Stand-in for PathologicalGames' Pool Manager (PoolManager.Pools; a store asset not served by
// any registry), written from its callers in src/: pools by name, created-pool callbacks,
// Destroy(name) that frees the name at once (so a pool can be made again in the same frame),
// DestroyAll.
using System;
using System.Collections.Generic;

namespace PathologicalGames
{
    public static class PoolManager
    {
        public static readonly SpawnPoolsDict Pools = new SpawnPoolsDict();
    }

    public class SpawnPoolsDict
    {
        readonly Dictionary<string, SpawnPool> _pools = new Dictionary<string, SpawnPool>();
        readonly Dictionary<string, Action<SpawnPool>> _onCreated = new Dictionary<string, Action<SpawnPool>>();

        public SpawnPool this[string poolName]
        {
            get { return _pools[poolName]; }
        }

        public void AddOnCreatedDelegate(string poolName, Action<SpawnPool> onCreated)
        {
            Action<SpawnPool> all;
            _onCreated.TryGetValue(poolName, out all);
            _onCreated[poolName] = all + onCreated;
        }

        internal void Add(SpawnPool pool)
        {
            _pools[pool.poolName] = pool;
            Action<SpawnPool> all;
            if (!_onCreated.TryGetValue(pool.poolName, out all))
                return;
            // Callbacks of destroyed objects are skipped.
            foreach (Action<SpawnPool> d in all.GetInvocationList())
                if (!(d.Target is UnityEngine.Object o) || o != null)
                    d(pool);
        }

        internal void Remove(SpawnPool pool)
        {
            SpawnPool cur;
            if (_pools.TryGetValue(pool.poolName, out cur) && ReferenceEquals(cur, pool))
                _pools.Remove(pool.poolName);
        }

        public bool Destroy(string poolName)
        {
            SpawnPool pool;
            if (!_pools.Remove(poolName, out pool))
                return false;
            UnityEngine.Object.Destroy(pool.gameObject);
            return true;
        }

        public void DestroyAll()
        {
            foreach (SpawnPool pool in _pools.Values)
                if (pool != null)
                    UnityEngine.Object.Destroy(pool.gameObject);
            _pools.Clear();
        }
    }
}
