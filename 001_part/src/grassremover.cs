/*
 * At start, has a RemoveGrass found in the scene cut grass around this object, sized by its
 * renderer's X and Z bound extents.
 */
using System;
using UnityEngine;

public class GrassRemover : MonoBehaviour
{
	public GrassRemover()
	{
	}

	private void Start()
	{
		if (base.renderer)
		{
			Bounds bound = base.gameObject.renderer.bounds;
			RemoveGrass remover = UnityEngine.Object.FindObjectOfType<RemoveGrass>();
			if (remover)
			{
				remover.CutGrass(base.transform.position, bound.extents.x, bound.extents.z);
			}
		}
	}
}
