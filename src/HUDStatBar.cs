/*
 * Draws a bar for a tracked value by sliding a sprite along x between two ends and tinting it. The
 * ends come from anchors or serialized values. The sprite follows the value's ratio every frame,
 * and its colour shows either the latest change of that ratio or ascending value thresholds.
 * Another component must assign trackValue; until then the bar is left unchanged.
 */
using System;
using UnityEngine;

[Serializable]
public class ValueColour
{
	public float value;

	public Color colour = Color.white;
}
public class HUDStatBar : MonoBehaviour
{
	public ClampedValue trackValue
	{
		get;
		set;
	}

	[SerializeField]
	private tk2dBaseSprite barSprite;

	[SerializeField]
	private Transform minAnchor;

	[SerializeField]
	private Transform maxAnchor;

	[SerializeField]
	private FloatRange barMovementRange;

	[SerializeField]
	private bool anchorsStatic = true;

	[SerializeField]
	private bool reverse;

	[SerializeField]
	private bool changeColourWithIncrease;

	[SerializeField]
	private bool changeColourWithDecrease;

	[SerializeField]
	private Color positiveChangeColor;

	[SerializeField]
	private Color negativeChangeColor;

	[SerializeField]
	private ValueColour[] valueColours;

	private Vector3 cachedBarPosition;

	private float previousRatio;

	private Color cachedColour;

	private void Awake()
	{
		cachedBarPosition = barSprite.transform.localPosition;
		cachedColour = barSprite.color;
		// Sorting ascending lets FindLast return the highest threshold not above the ratio: with
		// 0, 0.25 and 0.5, a ratio of 0.4 picks 0.25.
		Array.Sort(valueColours, delegate(ValueColour c1, ValueColour c2)
		{
			return c1.value.CompareTo(c2.value);
		});
	}

	private void Start()
	{
		if (minAnchor != null)
		{
			// Anchor world positions are converted to x in this object's local space.
			barMovementRange.min = base.transform.InverseTransformPoint(minAnchor.position).x;
		}
		if (maxAnchor != null)
		{
			barMovementRange.max = base.transform.InverseTransformPoint(maxAnchor.position).x;
		}
		// Swapping the ends makes the bar fill from the opposite side.
		if (reverse)
		{
			float max = barMovementRange.max;
			barMovementRange.max = barMovementRange.min;
			barMovementRange.min = max;
		}
	}

	private void OnEnable()
	{
		if (trackValue != null)
		{
			UpdateBar();
		}
	}

	private void Update()
	{
		if (trackValue != null)
		{
			UpdateBar();
		}
	}

	private void UpdateBar()
	{
		// Moving anchors are re-read every update; static ones keep the values taken in Start. A
		// reversed bar takes each anchor at the other end, as Start swapped them.
		if (!anchorsStatic)
		{
			if (minAnchor != null)
			{
				float min = base.transform.InverseTransformPoint(minAnchor.position).x;
				if (reverse)
				{
					barMovementRange.max = min;
				}
				else
				{
					barMovementRange.min = min;
				}
			}
			if (maxAnchor != null)
			{
				float max = base.transform.InverseTransformPoint(maxAnchor.position).x;
				if (reverse)
				{
					barMovementRange.min = max;
				}
				else
				{
					barMovementRange.max = max;
				}
			}
		}
		float ratio = trackValue.GetRatio();
		float x = barMovementRange.GetValue(ratio);
		barSprite.transform.localPosition = new Vector3(x, cachedBarPosition.y, cachedBarPosition.z);
		// previousRatio starts at 0, so the first update with a positive ratio counts as an
		// increase. A change colour lasts only for frames where the ratio moved; the next steady
		// frame falls back to the threshold or original colour.
		float change = ratio - previousRatio;
		previousRatio = ratio;
		if (changeColourWithIncrease && change > 0f)
		{
			barSprite.color = positiveChangeColor;
		}
		else if (changeColourWithDecrease && change < 0f)
		{
			barSprite.color = negativeChangeColor;
		}
		else if (valueColours.Length != 0)
		{
			// Below the lowest threshold the sprite's original colour applies.
			ValueColour valueColour = Array.FindLast(valueColours, (ValueColour c) => c.value <= ratio);
			barSprite.color = (valueColour != null) ? valueColour.colour : cachedColour;
		}
		else
		{
			barSprite.color = cachedColour;
		}
	}

	/// <summary>
	/// Sets an end position without touching colour or previousRatio, and while trackValue is set
	/// the next Update moves the sprite back.
	/// </summary>
	public void SetMin()
	{
		barSprite.transform.localPosition = new Vector3(barMovementRange.min, cachedBarPosition.y, cachedBarPosition.z);
	}

	public void SetMax()
	{
		barSprite.transform.localPosition = new Vector3(barMovementRange.max, cachedBarPosition.y, cachedBarPosition.z);
	}
}
