/*
 * Smooths a value from frame to frame. Each Update call moves the held value part of the way
 * toward the input and returns it, so call it once per frame. The fraction moved is Time.deltaTime
 * * hardness. Subclasses pick the blend: float, angle float that wraps around 360, Vector3 or
 * Quaternion.
 */
using UnityEngine;

public abstract class Filter<T>
{
	
	public T holder;
	
	public Filter(float hardness)
	{
		holder = default(T);
		this.hardness = hardness;
	}
	
	public float hardness
	{
		get;
		set;
	}
	
	public T Update(T input)
	{
		// Example: hardness 5 at 0.02 s per frame gives t = 0.1, so a value of 0 moving toward 10
		// becomes 1. A t of 1 or more snaps straight to the input, because Lerp clamps.
		UpdateFunc(input);
		return holder;
	}
	
	public T Value
	{
		get
		{
			return holder;
		}
	}
	
	public abstract void UpdateFunc(T input);
}

public class FloatFilter : Filter<float>
{
	public FloatFilter(float hardness) : base(hardness)
	{
		
	}
	
	public override void UpdateFunc(float input)
	{
		holder = Mathf.Lerp(holder, input, Time.deltaTime * hardness);
	}
}

public class AngleFilter : FloatFilter
{
	public AngleFilter(float hardness) : base(hardness)
	{
		
	}
	
	public override void UpdateFunc (float input)
	{
		holder = Mathf.LerpAngle(holder, input, Time.deltaTime * hardness);
	}
}

public class Vector3Filter : Filter<Vector3>
{
	public Vector3Filter(float hardness) : base(hardness)
	{
		
	}
	
	public override void UpdateFunc (Vector3 input)
	{
		holder = Vector3.Lerp(holder, input, Time.deltaTime * hardness);
	}
}

public class QuaternionFilter : Filter<Quaternion>
{
	public QuaternionFilter(float hardness) : base(hardness)
	{
		
	}
	
	public override void UpdateFunc (Quaternion input)
	{
		holder = Quaternion.Lerp(holder, input, Time.deltaTime * hardness);
	}
}
