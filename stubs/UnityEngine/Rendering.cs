// Stand-in for the UnityEngine.Rendering namespace (Unity 4 API): MeshDeformer imports it but uses nothing from
// it, so the namespace only has to exist.
namespace UnityEngine.Rendering
{
    static class NamespaceMarker
    {
    }
}
