using UnityEngine;
using System.Collections.Generic;

/// <summary>
/// Copies of one prefab for PoolManager. A copy is reused once it is inactive, whether it was
/// despawned or turned itself off.
/// </summary>
[System.Serializable]
public class PrefabPool
{
    [SerializeField]
    PoolObject prefab;

    [System.NonSerialized]
    List<PoolObject> spawned = new List<PoolObject>();
    [System.NonSerialized]
    List<PoolObject> despawned = new List<PoolObject>();

    public PoolObject Prefab
    {
        get { return prefab; }
        set { prefab = value; }
    }

    /// <summary>
    /// Names the pool after its prefab; PoolManager keys its pools by that name.
    /// </summary>
    public void Awake()
    {
        prefab.PrefabName = prefab.name;
    }

    /// <summary>
    /// Called every frame. Takes back copies that turned themselves off and forgets destroyed ones.
    /// </summary>
    public void Poll()
    {
        for (int i = spawned.Count - 1; i >= 0; i--)
        {
            if (spawned[i] == null)
            {
                spawned.RemoveAt(i);
            }
            else if (!spawned[i].gameObject.activeSelf)
            {
                despawned.Add(spawned[i]);
                spawned.RemoveAt(i);
            }
        }

        despawned.RemoveAll(p => p == null);
    }

    public GameObject Spawn()
    {
        Poll();

        PoolObject copy = despawned.Find(p => !p.gameObject.activeSelf);

        if (copy != null)
        {
            despawned.Remove(copy);
        }
        else
        {
            copy = Object.Instantiate(prefab);
            copy.PrefabName = prefab.PrefabName;
        }

        spawned.Add(copy);
        copy.OnSpawn();
        return copy.gameObject;
    }

    public void Despawn(GameObject go)
    {
        PoolObject copy = go.GetComponent<PoolObject>();
        copy.OnDespawn();

        spawned.Remove(copy);

        if (!despawned.Contains(copy))
            despawned.Add(copy);
    }
}
