using System;

/// <summary>
/// Stores all relevant information about any change that has occurred to a <see cref="NestedPrefabData"/>.
/// </summary>
[Serializable]
public class NestedPrefabPropertyModification {
    /// <summary>
    /// Plain public fields let Unity serialize each entry inside its owning list.
    /// </summary>
    public UnityEngine.Object objectReference;
	
    public string propertyPath;
	
    public UnityEngine.Object target;
	
    public string value;
	
    public bool isRootTransform;

    public UnityEngine.Object targetTransformPrefabObject;
}
