/*
 * A data record with public fields only, where spawnSurfacePieces starts true.
 */
using UnityEngine;

public class SmoothJob {
	public int smx;
	public int smz;
	public Vector3 pos;
	public float age;
	public float duration;
	public float radius;
	public float delay;
	public float power;
	public bool spawnSurfacePieces=true;
}
