/*
 * Shows a star rating. Each Star has a partial fill clipped from the bottom up and a full star
 * that appears only at a value of 1 or more. StarDisplay sets stars in order, either instantly or
 * by animating them one after another: full stars first, then one partial star for the remainder,
 * then empty ones.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

[System.Serializable]
public class Star {
    public tk2dSprite fullStar;
    public tk2dSprite border;
    public tk2dClippedSprite partialStar;

    public void SetValue (float value) {
        // The clip's top edge is set to value, so 0.4 shows the lower 40 percent of the fill.
        partialStar.clipTopRight = new Vector2(1f, value);
        Vector3 scale = value >= 1f ? Vector2.one : Vector2.zero;
        fullStar.scale = scale;
        fullStar.transform.localScale = scale;
    }

    public IEnumerator SetValue (float value, float speed) {
        partialStar.clipTopRight = new Vector2(1f, 0f);
        fullStar.transform.localScale = Vector2.zero;
        // The transform is zeroed to hide the full star, while the sprite scale is reset to one,
        // ready for the pop-in.
        fullStar.scale = Vector2.one;
        ClampedValue progress = new ClampedValue(0, 0, value);

        // Each frame adds speed times the frame time, so the fill grows at speed units per second
        // until progress reaches its max.
        while (!progress.IsMax()) {
            progress.Add(Time.deltaTime * speed);
            partialStar.clipTopRight = new Vector2(1f, progress.Get());
            yield return null;
        }

        if (value >= 1f) {
            iTweenEvent[] tweens = fullStar.GetComponentsInChildren<iTweenEvent>();
            if (tweens.Length > 0) {
                // The tweens run on the UIManager and are awaited before this coroutine ends.
                yield return Singleton<UIManager>.Instance.StartCoroutine(Singleton<UIManager>.Instance.PlayTweens(tweens, 0f));
            }
            else {
                // Without tweens, the full star simply snaps to full size.
                fullStar.transform.localScale = Vector2.one;
            }
        }
    }
}

public class StarDisplay : MonoBehaviour {
    public Star[] stars;
    [SerializeField] float animationSpeed;

    public void Clear () {
        for (int i = 0; i < stars.Length; i++) {
            stars[i].SetValue(0f);
        }
    }

    public void ShowScore (int fullStars, float remainder) {
        int currentStar = 0;

        for (; currentStar < fullStars; currentStar++) {
            stars[currentStar].SetValue(1f);
        }

        // With 5 stars, 2 full and a remainder of 0.3, this gives two full stars, one at 0.3 and
        // two empty ones.
        if (currentStar < stars.Length) {
            stars[currentStar].SetValue(remainder);
        }

        currentStar++;

        for (; currentStar < stars.Length; currentStar++) {
            stars[currentStar].SetValue(0f);
        }
    }

    public void ShowScore (TimeAttackPerformance performance) {
        ShowScore(performance.index, performance.remainder);
    }

    public IEnumerator AnimateScore (TimeAttackPerformance performance) {
        int currentStar = 0;

        while (currentStar < performance.index) {
            yield return StartCoroutine(stars[currentStar].SetValue(1f, animationSpeed));
            currentStar++;
        }

        if (currentStar < stars.Length) {
            yield return StartCoroutine(stars[currentStar].SetValue(performance.remainder, animationSpeed));
        }

        currentStar++;

        while (currentStar < stars.Length) {
            stars[currentStar].SetValue(0f);
            currentStar++;
        }
    }
}
