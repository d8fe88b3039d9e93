// Stands in for the nested-prefab package's HierarchicalPrefabInstance, as HierarchicalPrefabUtility
// uses it: a prefab carrying one is built from its compiled version, which here is the prefab itself.
using UnityEngine;

public class HierarchicalPrefabInstance : MonoBehaviour
{
    public GameObject InstantiateCompiledVersion()
    {
        return Object.Instantiate(this.gameObject) as GameObject;
    }

    public GameObject InstantiateCompiledVersion(Vector3 position, Quaternion rotation)
    {
        return Object.Instantiate(this.gameObject, position, rotation) as GameObject;
    }
}
