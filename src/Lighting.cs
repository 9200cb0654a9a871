using UnityEngine;
using System.Collections;

/// <summary>
/// The light shown while the fingers are connected, and the flare shown where the line hits a
/// finger.
/// </summary>
public class Lighting : Singleton<Lighting>
{
    [SerializeField]
    GameObject lightObject;

    [SerializeField]
    GameObject flare;

    // Seconds of real time the flare stays up.
    [SerializeField]
    float flareTime = 0.5f;

    Vector3 lightScale;
    Coroutine flareRoutine;

    /// <summary>
    /// While set, the light grows and shrinks with the speed of the line.
    /// </summary>
    public bool doScale { get; set; }

    void Awake()
    {
        lightScale = lightObject.transform.localScale;
    }

    void Update()
    {
        if (doScale && Singleton<Line>.Exists)
            lightObject.transform.localScale = lightScale * Singleton<GameManager>.Instance.speed.Get();
        else
            lightObject.transform.localScale = lightScale;
    }

    public void Toggle(bool on)
    {
        lightObject.SetActive(on);
    }

    public void FlarePosition(Vector3 position)
    {
        flare.transform.position = position;
        flare.SetActive(true);

        if (flareRoutine != null)
            StopCoroutine(flareRoutine);

        // With the lighting switched off (DebugUI) the flare stays hidden under it anyway.
        if (gameObject.activeInHierarchy)
            flareRoutine = StartCoroutine(HideFlare());
    }

    IEnumerator HideFlare()
    {
        for (float elapsed = 0f; elapsed < flareTime; elapsed += Time.unscaledDeltaTime)
        {
            yield return null;
        }

        flare.SetActive(false);
        flareRoutine = null;
    }
}
