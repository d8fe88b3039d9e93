using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// A point under a bucket or blade: this transform and its children. In each physics step in
/// which one of them is at or below the ground of a dig area, it tells the MeshDigger above it,
/// which digs under all its points in its FixedUpdate (the same step, or the next when it has
/// already run in this one).
/// </summary>
public class DigPoint : MonoBehaviour
{
    public DigPointType type;

    /// <summary>
    /// The MeshDigger's dig cycle of the last contact; -1 before the first, so that the first
    /// contact records startDigHeight.
    /// </summary>
    public int digCycle = -1;

    /// <summary>
    /// The ground height where this point first touched in the current dig cycle.
    /// </summary>
    public float startDigHeight;

    private List<Transform> transforms;

    public Vector3 GetPosition()
    {
        return this.transform.position;
    }

    public List<Transform> GetTransforms()
    {
        if (this.transforms == null)
        {
            this.transforms = new List<Transform>(this.GetComponentsInChildren<Transform>());
        }
        return this.transforms;
    }

    private void FixedUpdate()
    {
        int digAreaMask = 1 << LayerMask.NameToLayer("DigArea");
        foreach (Transform point in this.GetTransforms())
        {
            RaycastHit hit;
            if (Physics.Raycast(point.position + Vector3.up * 10f, Vector3.down, out hit, 20f, digAreaMask) && point.position.y <= hit.point.y)
            {
                MeshDigger digger = this.GetComponentInParent<MeshDigger>();
                if (digger)
                {
                    digger.OnDigging(this);
                }
                return;
            }
        }
    }
}
