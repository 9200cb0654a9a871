/*
 * Snapshots the local position, rotation and scale of a transform so Reset can restore them later.
 * TransformDataCollection does this for a whole hierarchy: it takes the snapshots at construction,
 * and its Reset writes every stored value back.
 */
using UnityEngine;

public class TransformData
{
    Transform transform;
    Vector3 position;
    Quaternion rotation;
    Vector3 scale;
    string name;

    public TransformData(Transform t)
    {
        transform = t;
        position = t.localPosition;
        rotation = t.localRotation;
        scale = t.localScale;

        // The name is kept so the warning below can still identify the object.
        name = t.name;
    }

    public void Reset()
    {
        // A destroyed Transform compares equal to null in Unity, so a removed object logs a
        // warning instead of throwing.
        if (transform != null)
        {
            transform.localPosition = position;
            transform.localRotation = rotation;
            transform.localScale = scale;
        }
        else
        {
            Debug.LogWarning("TransformData: Reset failed, transform is null: " + name);
        }
    }
}

public class TransformDataCollection
{
    TransformData[] transformData;
    
    public TransformDataCollection(Transform parent)
    {
        // Passing true includes inactive children, and the array contains the parent itself as
        // well.
        Transform[] ts = parent.GetComponentsInChildren<Transform>(true);
        transformData = new TransformData[ts.Length];
        for (int i = 0; i < ts.Length; i ++)
        {
            transformData[i] = new TransformData(ts[i]);
        }
    }

    public void Reset()
    {
        Debug.Log(string.Format("Reset {0} transforms", transformData.Length));
        for (int i = 0; i < transformData.Length; i ++)
        {
            transformData[i].Reset();
        }
    }
}
