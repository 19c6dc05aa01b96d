/*
 * A serializable float range whose constructor and SetMinMax keep max at least min by raising max.
 * It has helpers to clamp, sample, step and interpolate within the range.
 */
using UnityEngine;

#pragma warning disable 618
#pragma warning disable 168
#pragma warning disable 219

[System.Serializable]
public class MinMaxValue
{		
	[SerializeField] private float min = 0.0f;
	[SerializeField] private float max = 0.0f;

	public MinMaxValue()
	{
		min = 0.0f;
		max = 0.0f;
	}

	public MinMaxValue(float newMin, float newMax)
	{
		min = newMin;
		max = newMax;

		// For example, (5, 2) becomes 5 to 5.
		if(min > max)
		{
			max = min;
		}
	}

	public float LastRandomValue
	{ 
		get; 
		set;
	}

	public void SetMinMax(float newMin, float newMax)
	{
		min = newMin;
		max = newMax;
		
		if(min > max)
		{
			max = min;
		}
	}

	public float Min
	{
		get
		{
			return min;
		}
	}

	public float Max
	{
		get
		{
			return max;
		}
	}

	public int MinInt
	{
		get
		{
			return Mathf.RoundToInt(min);
		}
	}

	public int MaxInt
	{
		get
		{
			return Mathf.RoundToInt(max);
		}
	}

	public float Clamp(float clampThis)
	{
		return Mathf.Clamp(clampThis, min, max);
	}

	public int Clamp(int clampThis)
	{
		return Mathf.Clamp(clampThis, MinInt, MaxInt);
	}

	public float RandomRange()
	{
		LastRandomValue = Random.Range(min, max);
		return LastRandomValue;
	}

	public int RandomRangeInt()
	{
		// Both rounded ends are inclusive: MinInt 2 and MaxInt 4 give a span of 3 and results of
		// 2, 3 or 4.
		int value = MinInt + Random.Range(0, int.MaxValue) % Mathf.Max(1, MaxInt - MinInt + 1);
		LastRandomValue = value;
		return value;
	}

	public float GetT(float value)
	{
		// InverseLerp clamps to 0 to 1 and returns 0 when min equals max.
		return Mathf.InverseLerp(min, max, value);
	}

	public float GetStep(int steps)
	{
		// For example, a range of 0 to 10 with 4 steps gives 2.5, so GetValueForStep(4, 4) is 10.
		return (max - min) / steps;
	}

	public float GetValueForStep(int steps, int index)
	{
		return min + (GetStep(steps) * index);
	}

	public float GetRange()
	{
		return max - min;
	}

	public float Lerp(float t)
	{
		return Mathf.Lerp(min, max, t);
	}
}
