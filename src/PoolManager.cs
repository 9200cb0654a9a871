using UnityEngine;
using System.Collections.Generic;

/// <summary>
/// Keeps one pool per prefab name. Objects without a PoolObject are instantiated and destroyed
/// normally.
/// </summary>
public class PoolManager : Singleton<PoolManager> {
    public List<PrefabPool> PrefabPoolCollection = new List<PrefabPool>();

    private Dictionary<string, PrefabPool> Pools = new Dictionary<string, PrefabPool>();

    void Awake() {
        InitializePrefabPools();
    }

    /// <summary>
    /// Called every frame
    /// </summary>
    void Update() {
        for (int i = 0; i < PrefabPoolCollection.Count; i++) {
            // Every pool is polled each frame, including pools added at runtime.
            PrefabPoolCollection[i].Poll(); //Polls all pools
        }
    }

    /// <summary>
    /// Initializes all pools in the inspector
    /// </summary>
    void InitializePrefabPools() {
        for (int i = 0; i < PrefabPoolCollection.Count; i++) {
            // Null entries or entries without a prefab are never registered, so name lookups won't
            // find them.
            if (PrefabPoolCollection[i] != null && PrefabPoolCollection[i].Prefab != null) {
                InitializePool(PrefabPoolCollection[i]);
            }
        }
    }

    /// <summary>
    /// Initializes a specific pool
    /// </summary>
    /// <param name="pool">The PrefabPool object to initialize</param>
    void InitializePool(PrefabPool pool) {
        pool.Awake();
        // Dictionary.Add throws on a duplicate key, so two pools sharing a prefab name fail here.
        Pools.Add(pool.Prefab.PrefabName, pool);
    }

    /// <summary>
    /// Adds a pool during runtime
    /// </summary>
    /// <param name="pool">The PoolObject</param>
    PrefabPool AddPool(PoolObject pool) {
        PrefabPool pre = new PrefabPool();
        pre.Prefab = pool;
        PrefabPoolCollection.Add(pre);
        InitializePool(pre); //Initialize the "pool"
        return pre; //Return the newly created pool
    }

    string GetPrefabName(GameObject go) {
        PoolObject po = go.GetComponent<PoolObject>();
        if (po != null) {
            return po.PrefabName;
        }
        return string.Empty;
    }

    /// <summary>
    /// Checks if a pool exists for a specific PrefabPool given it's name
    /// </summary>
    /// <param name="name">Name of the PrefabPool</param>
    /// <returns>Whether or not the pool exists</returns>
    public bool PoolExists(string name) {
        // The null check is needed because Dictionary.ContainsKey throws on a null key.
        return name != null && Pools.ContainsKey(name);
    }

    public bool PoolExists(GameObject go) {
        return PoolExists(GetPrefabName(go));
    }

    /// <summary>
    /// Allows users to get a PrefabPool object by name.
    /// </summary>
    /// <param name="name">Name of the PrefabPool</param>
    /// <returns>The PrefabPool object</returns>
    public PrefabPool GetPool(string name) {
        return PoolExists(name) ? Pools[name] : null;
    }

    public PrefabPool GetPool(GameObject go) {
        return GetPool(GetPrefabName(go));
    }

    /// <summary>
    /// Spawns a GameObject from a pool if it exists, else it instantiates a new GameObject.
    /// </summary>
    /// <param name="go">The GameObject to spawn</param>
    /// <returns>The spawned GameObject</returns>
    public GameObject Spawn(GameObject go, Transform parent, Vector3 localPosition) {
        GameObject spawned = Spawn(go, parent);
        spawned.transform.localPosition = localPosition;
        return spawned;
    }
    public GameObject Spawn(GameObject go, Transform parent)
    {
        GameObject spawned;
        PoolObject po = go.GetComponent<PoolObject>();
        if (po != null)
        {
            // The first spawn of an unregistered pooled prefab creates its pool on demand.
            if (!PoolExists(po.PrefabName)) {
                AddPool(po);
            }
            spawned = Pools[po.PrefabName].Spawn();
        }
        else {
            spawned = GameObject.Instantiate(go);
        }
        // Reparenting happens after the spawn; the overload without a parent uses the manager's
        // transform.
        spawned.transform.parent = parent;
        return spawned;
    }
    public GameObject Spawn(GameObject go) {
        return Spawn(go, transform);
    }

    public GameObject Spawn(GameObject go, Vector3 position) {
        GameObject spawned = Spawn(go);
        spawned.transform.position = position;
        return spawned;
    }

    public void Despawn(GameObject go) {
        if (go == null) {
            return;
        }
        PoolObject po = go.GetComponent<PoolObject>();
        // Objects with no registered pool are destroyed rather than kept.
        if (po == null || !PoolExists(po.PrefabName)) {
            GameObject.Destroy(go);
        }
        else {
            Pools[po.PrefabName].Despawn(go);
        }
    }
}
