using UnityEngine;

public class ParticleCollorChanger : MonoBehaviour
{
	/// <summary>
	/// Sets the start colour of this object's ParticleSystem, which must be present. Only new
	/// particles take the colour.
	/// </summary>
	public void ChangeColor(Color col)
	{
		gameObject.GetComponent<ParticleSystem>().startColor = col;
	}
}
