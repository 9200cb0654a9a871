/*
 * Keeps a text mesh showing the scrollbar value mapped into a range. It uses the mesh's starting
 * text as the format string, or {0} when that text is empty, and refreshes it on every scroll.
 */
using UnityEngine;

public class ValueTextSlider : MonoBehaviour {
    [SerializeField] FloatRange sizeRange = new FloatRange(0f, 1f);
    [SerializeField] tk2dTextMesh textMesh;
    tk2dUIScrollbar scrollBar;
    string formatText;

	void Awake () {
        scrollBar = GetComponent<tk2dUIScrollbar>();
        scrollBar.OnScroll += HandleOnScroll;
        formatText = textMesh.text == string.Empty ? "{0}" : textMesh.text;
        HandleOnScroll(scrollBar);
	}

    void HandleOnScroll (tk2dUIScrollbar scrollBar) {
        textMesh.text = string.Format(formatText, sizeRange.GetValue(scrollBar.Value));
    }
}
