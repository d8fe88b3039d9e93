using System;
using UnityEngine;

/// <summary>
/// Keeps track of all the <see cref="UnityEditor.PrefabType.PrefabInstance"/>s that are part of a <see cref="HierarchicalPrefab"/> as well
/// as of their <see cref="NestedPrefabPropertyModifications"/>.
/// </summary>
[Serializable]
public class NestedPrefabData {
    /// <summary>
    /// SerializeField lets Unity save these private references with the object.
    /// </summary>
    [SerializeField]
    private GameObject m_rLastModifiedNestedPrefab;
    [SerializeField]
    private UnityEngine.Object m_rPrefabObject;
    /// <summary>
    /// The field is set inline so a new instance never holds a null modifications container.
    /// </summary>
    [SerializeField]
    public NestedPrefabPropertyModifications m_oPropertyModificationsFromPrefab = new NestedPrefabPropertyModifications();
}
