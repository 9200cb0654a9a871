/*
 * Gives each MonoBehaviour type T one shared instance. The first Instance access caches an
 * instance found in the scene or, if none exists, creates a GameObject named after T and adds T to
 * it.
 */
using UnityEngine;

public class Singleton<T> : MonoBehaviour where T : MonoBehaviour
{
    static T instance = null;

    static T FindInstance()
    {
        return (T)FindObjectOfType(typeof(T));
    }

    static T CreateInstance()
    {
        return new GameObject(typeof(T).ToString()).AddComponent<T>();
    }

    public static bool Exists
    {
        // Searches the scene on every call and never creates or caches an instance.
        get { return FindInstance() != null; }
    }

    public static T Instance
    {
        get
        {
            if (instance == null)
            {
                instance = FindInstance();

                if (instance == null)
                    instance = CreateInstance();
            }

            return instance;
        }
    }
}
