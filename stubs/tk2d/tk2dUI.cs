// Stand-in for the 2D Toolkit UI plugin: buttons the host presses, UI manager, scrollbar, toggle, text input, scroll area.
using System;
using UnityEngine;

public class tk2dUIItem : MonoBehaviour
{
    public event Action OnDown;
    public event Action OnRelease;
    public event Action OnClick;

    bool isPressed;
    public bool IsPressed { get { return isPressed; } }

    public bool TakesInput { get { return enabled && gameObject.activeInHierarchy && tk2dUIManager.Instance.InputEnabled; } }

    public bool SimulatePress()
    {
        if (!TakesInput) return false;
        isPressed = true;
        if (OnDown != null) OnDown();
        return true;
    }

    // False when the item takes no input or was not pressed.
    public bool SimulateRelease()
    {
        if (!TakesInput || !isPressed) return false;
        isPressed = false;
        if (OnRelease != null) OnRelease();
        if (OnClick != null) OnClick();
        return true;
    }

    public bool SimulateClick()
    {
        return SimulatePress() && SimulateRelease();
    }

    void OnDisable() { isPressed = false; }
}

public class tk2dUIManager : MonoBehaviour
{
    static tk2dUIManager instance;
    [SerializeField] bool inputEnabled = true;
    [SerializeField] bool useMultiTouch;

    public static tk2dUIManager Instance
    {
        get
        {
            if (instance == null) instance = FindObjectOfType<tk2dUIManager>();
            if (instance == null) instance = new GameObject("tk2dUIManager").AddComponent<tk2dUIManager>();
            return instance;
        }
    }

    public bool InputEnabled { get { return inputEnabled; } set { inputEnabled = value; } }
    public bool UseMultiTouch { get { return useMultiTouch; } set { useMultiTouch = value; } }

    void Awake() { if (instance == null) instance = this; }
}

[RequireComponent(typeof(AudioSource))]
public class tk2dUIAudioManager : MonoBehaviour
{
    static tk2dUIAudioManager instance;

    public static tk2dUIAudioManager Instance
    {
        get
        {
            if (instance == null) instance = FindObjectOfType<tk2dUIAudioManager>();
            if (instance == null) instance = new GameObject("tk2dUIAudioManager").AddComponent<tk2dUIAudioManager>();
            return instance;
        }
    }

    void Awake() { if (instance == null) instance = this; }
}

public class tk2dUIScrollbar : MonoBehaviour
{
    public event Action<tk2dUIScrollbar> OnScroll;
    public tk2dUIItem thumbBtn;
    [SerializeField] float percent;

    // Setting the value (clamped to 0..1) raises OnScroll.
    public float Value
    {
        get { return percent; }
        set { percent = Mathf.Clamp01(value); if (OnScroll != null) OnScroll(this); }
    }
}

public class tk2dUIToggleControl : MonoBehaviour
{
    [SerializeField] bool isOn;
    public bool IsOn { get { return isOn; } set { isOn = value; } }
}

public class tk2dUITextInput : MonoBehaviour
{
    [SerializeField] string text = "";
    public string Text { get { return text; } set { text = value ?? ""; } }
}

public class tk2dUIScrollableArea : MonoBehaviour
{
    public GameObject contentContainer;
    [SerializeField] float contentLength;
    public float ContentLength { get { return contentLength; } set { contentLength = value; } }

    // Height of the box holding the container's origin, its children's positions and their renderers.
    public float MeasureContentLength()
    {
        if (contentContainer == null) return 0f;
        Transform root = contentContainer.transform;
        float min = 0f, max = 0f;
        foreach (Renderer r in contentContainer.GetComponentsInChildren<Renderer>())
        {
            Bounds b = r.bounds;
            min = Mathf.Min(min, root.InverseTransformPoint(b.min).y);
            max = Mathf.Max(max, root.InverseTransformPoint(b.max).y);
        }
        foreach (Transform t in contentContainer.GetComponentsInChildren<Transform>())
        {
            float y = root.InverseTransformPoint(t.position).y;
            min = Mathf.Min(min, y);
            max = Mathf.Max(max, y);
        }
        return max - min;
    }
}

/// <summary>
/// This stub only stores the camera. Unlike the plugin, which moves its object to an anchor point
/// on that camera, it never positions anything.
/// </summary>
public class tk2dCameraAnchor : MonoBehaviour
{
    [SerializeField] Camera anchorCamera;
    public Camera AnchorCamera { get { return anchorCamera; } set { anchorCamera = value; } }
}
