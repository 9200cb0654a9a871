// Stand-in for the iTween animation plugin and its visual-editor events: a played event runs a named tween for its time and
// is marked as the latest played; nothing moves.
using UnityEngine;

public class iTweenEvent : MonoBehaviour
{
    public string tweenName = "";
    public float time = 1f; // seconds of scaled time
    public int playOrder; // 0 until played; a later play has a higher number

    static int plays;

    public string internalName { get { return "iTweenEvent_" + tweenName + "_" + GetInstanceID(); } }

    public static iTweenEvent GetEvent(GameObject obj, string name)
    {
        foreach (iTweenEvent e in obj.GetComponents<iTweenEvent>())
            if (e.tweenName == name) return e;
        Debug.LogError("no iTweenEvent named " + name + " on " + obj.name);
        return null;
    }

    // Starts (or restarts) this event's tween: an iTween named internalName, running for time.
    public void Play()
    {
        playOrder = ++plays;
        string id = internalName;
        iTween tween = System.Array.Find(GetComponents<iTween>(), t => t._name == id && t.isRunning);
        if (tween == null) tween = gameObject.AddComponent<iTween>();
        tween._name = id;
        tween.time = time;
        tween.elapsed = 0f;
        tween.isRunning = true;
    }
}

public class iTween : MonoBehaviour
{
    public string _name;
    public bool isRunning;
    public float time;
    public float elapsed;

    void Update()
    {
        if (!isRunning) return;
        elapsed += Time.deltaTime;
        if (elapsed < time) return;
        isRunning = false;
        Destroy(this);
    }
}
