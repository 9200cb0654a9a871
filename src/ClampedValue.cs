/*
 * Keeps a float within a min/max range and raises events when the value or the range changes.
 * Every write goes through Set, which clamps with Mathf.Clamp and returns the signed change.
 * SetClamps stores new bounds, then re-applies the value either as it is, re-clamped, or at its
 * old ratio within the range. Setup sets the bounds before the value, so a value passed with new
 * bounds is clamped against those bounds, not the old ones.
 */
using UnityEngine;
using System;

[System.Serializable]
public class ClampedValue
{
    [SerializeField] float value;
    [SerializeField] float min = float.NegativeInfinity;
    [SerializeField] float max = float.PositiveInfinity;

    // Constructors
    public ClampedValue() { Setup(value, min, max); }
    public ClampedValue(float value) { Setup(value, min, max); }
    public ClampedValue(float value, float min) { Setup(value, min, max); }
    public ClampedValue(float value, float min, float max) { Setup(value, min, max); }
    public ClampedValue(ClampedValue clampedValue) { Setup(clampedValue); }

    public event Action<ClampedValue,float> ValueChangedEvent;
    public event Action<ClampedValue> ClampChangedEvent;
    
    // Setups
    public void Setup(ClampedValue clampedValue)
    {
        Setup(clampedValue.value, clampedValue.min, clampedValue.max);
    }

    public void Setup(float value = 0, float min = float.NegativeInfinity, float max = float.PositiveInfinity)
    {
        // Passing false re-clamps the old value against the new bounds; the Set call after it then
        // replaces that value.
        SetClamps(min, max, false);
        Set(value, true);
    }
    
    // Getters
    public float GetMin()
    {
        return min;
    }

    public float GetMax()
    {
        return max;
    }

    // Setters
    public void SetMin(float newMin, bool preserveRatio = false)
    {
        SetClamps(newMin, max, preserveRatio);
    }
    
    public void SetMax(float newMax, bool preserveRatio = false)
    {
        SetClamps(min, newMax, preserveRatio);
    }

    public void SetClamps(float newMin, float newMax, bool preserveRatio = false)
    {
        // Returning early here means ClampChangedEvent fires only when a bound actually changes.
        if (min == newMin && max == newMax)
            return;

        // The ratio is read before the bounds move. Example: value 5 in [0,10] gives 0.5; with
        // preserveRatio and new bounds [0,20], the value becomes 10.
        float ratio = GetRatio();

        min = newMin;
        max = newMax;

        if (preserveRatio)
            SetRatio(ratio);
        else
            Set(this.value);

        if (ClampChangedEvent != null)
            ClampChangedEvent(this);
    }

    public float Get()
    {
        return value;
    }

    // Returns number that was added
    public float Set(float newValue, bool clamp = true)
    {
        // With clamp false, an out-of-range request leaves the value untouched and returns 0, just
        // like a request that changes nothing.
        float clampedValue = Mathf.Clamp(newValue, min, max);

        // If we would clamp without permission
        if (!clamp && newValue != clampedValue)
            return 0;
            
        // The change is measured from the clamped result, so Add(5) on 8 in [0,10] returns 2, not
        // 5, and the event reports 2.
        float difference = clampedValue - this.value;

        if (difference != 0)
        {
            this.value = clampedValue;

            if (ValueChangedEvent != null)
                ValueChangedEvent(this, difference);
        }
        
        return difference;
    }
    
    // Ratio Getter and Setter
    public float GetRatio()
    {
        // With an infinite bound, or with min equal to max, the division yields NaN, and the
        // method reports 0 instead.
        float ratio = (value - min) / (max - min);

        return float.IsNaN(ratio) ? 0 : ratio;
    }

    // Returns number that was added
    public float SetRatio(float newValue, bool clamp = true)
    {
        // Ratio 0 maps to min and 1 maps to max. A ratio outside 0..1 is clamped, or rejected when
        // clamp is false.
        return Set(min + (max - min) * newValue, clamp);
    }

    // Returns number that was added
    public float Add(float addValue, bool clamp = true)
    {
        return Set(value + addValue, clamp);
    }

    // Returns number that was removed
    public float Remove(float removeValue, bool clamp = true)
    {
        // The result is the signed change, so removing 3 from 8 in [0,10] returns -3.
        return Set(value - removeValue, clamp);
    }

    public bool IsMax()
    {
        return (value == max);
    }

    public bool IsMin()
    {
        return (value == min);
    }
}
