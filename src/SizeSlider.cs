/*
 * Maps a scrollbar position onto a size range and previews that size by scaling a sprite that
 * shows only while the thumb is held. GetValue and SetValue convert between sizes and scrollbar
 * positions.
 */
using UnityEngine;

public class SizeSlider : MonoBehaviour {
    [SerializeField] FloatRange sizeRange = new FloatRange(0.5f, 1.5f);
    [SerializeField] tk2dBaseSprite sizeSprite;
    tk2dUIScrollbar scrollBar;

	void Awake () {
        scrollBar = GetComponent<tk2dUIScrollbar>();
        scrollBar.OnScroll += HandleOnScroll;
        scrollBar.thumbBtn.OnDown += HandleOnDown;
        scrollBar.thumbBtn.OnRelease += HandleOnRelease;
        HandleOnRelease();
        // Starts the slider at the position for size 1.
        scrollBar.Value = sizeRange.GetRatio(1f);
	}

    void HandleOnRelease () {
        sizeSprite.gameObject.SetActive(false);
    }

    void HandleOnDown () {
        sizeSprite.gameObject.SetActive(true);
    }

    void HandleOnScroll (tk2dUIScrollbar scrollBar) {
        float currentSize = sizeRange.GetValue(scrollBar.Value);
        sizeSprite.scale = new Vector3(currentSize, currentSize, 1f);
    }

    public float GetValue () {
        return sizeRange.GetValue(scrollBar.Value);
    }

    public void SetValue (float value) {
        scrollBar.Value = sizeRange.GetRatio(value);
    }
}
