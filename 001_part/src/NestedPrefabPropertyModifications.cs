using System;
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// Holds a list of <see cref="NestedPrefabPropertyModification"/>s that represent all changes that have occurred at any
/// point to its corresponding <see cref="NestedPrefabData"/>.
/// </summary>
[Serializable]
public class NestedPrefabPropertyModifications {
	[SerializeField]
	private List<NestedPrefabPropertyModification> m_oNestedPrefabPropertyModifications = new List<NestedPrefabPropertyModification>();

	/// <summary>
	/// The list of <see cref="NestedPrefabPropertyModification"/>s that have been collected so far.
	/// </summary>
	public List<NestedPrefabPropertyModification> NestedPrefabPropertyModificationsList {
		get {
			// This returns the stored list itself, not a copy. Adding or removing through it
			// changes the saved modifications.
			return m_oNestedPrefabPropertyModifications;
		}
	}
}
