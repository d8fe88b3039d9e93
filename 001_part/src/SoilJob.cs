using UnityEngine;

/// <summary>
/// Values start at 1, so a zero-initialised field matches neither type.
/// </summary>
public enum SoilJobType
{
	Default = 1,
	Wall = 2, 
}

public class SoilJob
{

	public Vector3 atPos;
	public float duration;
	public float amount;
	public float targetDepth;
	public float radius;
	public float age;
	public float heightValue;
	public Color32 color;
	public SoilJobType type;

}
