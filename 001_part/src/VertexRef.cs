/*
 * A data record with public fields only, holding a MeshFilter reference.
 */
using UnityEngine;

public class VertexRef {

    public int vertexid;

    public int meshFilterIdx;
    public MeshFilter filter;
    public float weight;
}
