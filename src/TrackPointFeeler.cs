/*
 * Tints the sprite in the warning colour while a 2D trigger overlaps it, and restores its original
 * colour on exit and on each enable.
 */
using UnityEngine;

public class TrackPointFeeler : MonoBehaviour {
	[SerializeField] Color warningColour;

	tk2dSprite sprite;
	Color baseColour;

	void Awake () {
		sprite = GetComponent<tk2dSprite> ();
		// Captured once, so colour changes made after Awake are not restored.
		baseColour = sprite.color;
	}

	void OnEnable () {
		sprite.color = baseColour;
	}

	void OnTriggerEnter2D () {
		sprite.color = warningColour;
	}

	void OnTriggerExit2D () {
		sprite.color = baseColour;
	}
}
