/*
 * A serializable pairing of a ScreenZone with a percentage value, editable in the Unity inspector.
 */
using UnityEngine;
[System.Serializable]
public class ScreenZoneMeasure {

	public ScreenZone screenZone;
	public float appliesUnderPercentage;
}
