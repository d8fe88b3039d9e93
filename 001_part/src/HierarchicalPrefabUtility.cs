using System;
using UnityEngine;

/// <summary>
/// Utility class that can be used to instantiate <see cref="HierarchicalPrefab"/>s and retrieve their corresponding
/// <see cref="GameObject"/>s explicitly in code.
/// </summary>
public static class HierarchicalPrefabUtility {
	/// <param name="a_rPrefabGameObject">
	/// The prefab game object of the <see cref="HierarchicalPrefab"/> that should be instantiated. Also accepts regular
	/// prefabs that don't have a <see cref="HierarchicalPrefab"/> component (in which case this method basically just
	/// calls <see cref="UnityEngine.Object.Instantiate(UnityEngine.Object)"/> under the hood).
	/// </param>
	public static GameObject Instantiate( GameObject a_rPrefabGameObject ) {
		DisplayCompilationNotUpToDateWarningIfNeeded();
		
		// The argument must not be null, because GetComponent is called on it directly. Prefabs
		// with a HierarchicalPrefabInstance are built from its compiled version, and others use
		// plain Instantiate.
		HierarchicalPrefabInstance prefabComponent = a_rPrefabGameObject.GetComponent<HierarchicalPrefabInstance>();
		if( prefabComponent != null )
			return prefabComponent.InstantiateCompiledVersion();
		else
			return UnityEngine.Object.Instantiate( a_rPrefabGameObject ) as GameObject;
	}
	
	/// <param name="a_rPrefabGameObject">
	/// The prefab game object of the <see cref="HierarchicalPrefab"/> that should be instantiated. Also accepts regular
	/// prefabs that don't have a <see cref="HierarchicalPrefab"/> component (in which case this method basically just
	/// calls <see cref="UnityEngine.Object.Instantiate(UnityEngine.Object, Vector3, Quaternion)"/> under the hood.
	/// </param>
	public static GameObject Instantiate( GameObject a_rPrefabGameObject, Vector3 a_f3Position, Quaternion a_oRotation ) {
		DisplayCompilationNotUpToDateWarningIfNeeded();
			
		// This uses the same dispatch as the one-argument overload, passing position and rotation
		// through to either path.
		HierarchicalPrefabInstance prefabComponent = a_rPrefabGameObject.GetComponent<HierarchicalPrefabInstance>();

		if( prefabComponent != null )
			return prefabComponent.InstantiateCompiledVersion( a_f3Position, a_oRotation );
		else
			return UnityEngine.Object.Instantiate( a_rPrefabGameObject, a_f3Position, a_oRotation ) as GameObject;
	}
	
	private static void DisplayCompilationNotUpToDateWarningIfNeeded() {
	}
}
