/*
 * A data record with public fields only, with no defaults and no behavior.
 */
using UnityEngine;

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
