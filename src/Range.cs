/*
 * Float and integer ranges with strict and inclusive containment checks, ratio mapping through
 * Mathf.InverseLerp and Lerp, and random picks through Unity's Random.
 */
using UnityEngine;

[System.Serializable]
public class FloatRange
{
	public float min = float.NegativeInfinity;
	public float max = float.PositiveInfinity;

	public FloatRange(float min, float max)
    {
        this.min = min;
        this.max = max;
    }

	public bool Inside(float x)
	{
		// Inside excludes the endpoints and Covers includes them: for [0,10], 10 is covered but
		// not inside.
		if (x > min && x < max)
			return true;
		
		return false;
	}

	public bool Covers(float x)
	{
		if (x >= min && x <= max)
			return true;
		
		return false;
	}

	public float GetRatio(float value)
	{
        // InverseLerp clamps its result to 0..1, so values beyond the range report 0 or 1.
        return Mathf.InverseLerp(min, max, value);
    }

	public float GetValue(float ratio)
	{
		return Mathf.Lerp(min, max, ratio);
	}

	public float Difference()
	{
		return Mathf.Abs(min - max);
	}

	public float GetRandom()
	{
		return Random.Range(min, max);
	}

	public static float GetRandom(float min, float max)
	{
		return new FloatRange(min, max).GetRandom();
	}
}

[System.Serializable]
public class IntRange
{
	public int min = int.MinValue;
	public int max = int.MaxValue;

	public IntRange(int min, int max)
    {
        this.min = min;
        this.max = max;
    }

	public bool Inside(int x)
	{
		if (x > min && x < max)
			return true;
		
		return false;
	}

	public bool Covers(int x)
	{
		if (x >= min && x <= max)
			return true;
		
		return false;
	}

	public float GetRatio(int value)
	{
        return Mathf.InverseLerp(min, max, value);
    }

	public int GetValue(float ratio)
	{
		// The result is rounded to the nearest integer; [0,3] at ratio 0.5 gives 1.5, which rounds
		// to 2.
		return Mathf.RoundToInt(Mathf.Lerp(min, max, ratio));
	}

	public int GetRandomInclusive()
	{
		// Integer Random.Range excludes its upper bound, so max + 1 is needed here; GetRandom
		// below never returns max.
		return UnityEngine.Random.Range(min, max + 1);
	}

	public int GetRandom()
	{
		return UnityEngine.Random.Range(min, max);
	}

	public static int Percentage()
	{
		IntRange p = new IntRange(0, 100);
		// Returns 0 through 100 inclusive.
		return p.GetRandomInclusive();
	}
}
