using UnityEngine;
using System.Collections;

/// <summary>
/// Fades a sprite's alpha in and out. Times are in seconds of real time by default, so fades also
/// run while the game is paused; a time of 0 sets the alpha at once. A newer fade stops an older
/// one.
/// </summary>
public class Fade : MonoBehaviour
{
    [SerializeField]
    tk2dBaseSprite sprite;

    // Alpha when faded in.
    [SerializeField]
    float shownAlpha = 1f;

    // Seconds of each half of a Loop flash.
    [SerializeField]
    float loopFlashTime = 0.5f;

    int fadeCount;
    bool looping;

    public IEnumerator FadeIn(float duration, bool scaledTime)
    {
        return FadeTo(shownAlpha, duration, scaledTime);
    }

    public IEnumerator FadeOut(float duration, bool scaledTime)
    {
        return FadeTo(0f, duration, scaledTime);
    }

    /// <summary>
    /// A flash: in over duration, then out over duration.
    /// </summary>
    public IEnumerator FadeInOut(float duration)
    {
        IEnumerator fadeIn = FadeIn(duration, false);
        while (fadeIn.MoveNext()) yield return fadeIn.Current;

        IEnumerator fadeOut = FadeOut(duration, false);
        while (fadeOut.MoveNext()) yield return fadeOut.Current;
    }

    /// <summary>
    /// Flashes until StopLoop.
    /// </summary>
    public IEnumerator Loop()
    {
        looping = true;

        while (looping)
        {
            IEnumerator flash = FadeInOut(loopFlashTime);
            while (looping && flash.MoveNext()) yield return flash.Current;

            // At least one frame a flash, even with a flash time of 0.
            yield return null;
        }
    }

    public void StopLoop()
    {
        looping = false;
        fadeCount++;
        SetAlpha(0f);
    }

    IEnumerator FadeTo(float alpha, float duration, bool scaledTime)
    {
        int fade = ++fadeCount;
        float startAlpha = GetSprite().color.a;

        for (float elapsed = 0f; elapsed < duration; elapsed += scaledTime ? Time.deltaTime : Time.unscaledDeltaTime)
        {
            SetAlpha(Mathf.Lerp(startAlpha, alpha, elapsed / duration));
            yield return null;

            if (fade != fadeCount)
                yield break;
        }

        SetAlpha(alpha);
    }

    void SetAlpha(float alpha)
    {
        Color colour = GetSprite().color;
        colour.a = alpha;
        GetSprite().color = colour;
    }

    tk2dBaseSprite GetSprite()
    {
        // Found on first use, since a fade may be asked for before this object's Awake.
        if (sprite == null)
            sprite = GetComponent<tk2dBaseSprite>();

        return sprite;
    }
}
