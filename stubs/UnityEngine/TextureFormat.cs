// Stand-in for UnityEngine.TextureFormat (Unity 4 API): the formats the scripts create textures in.
namespace UnityEngine
{
    public enum TextureFormat
    {
        RGB24 = 3,
        RGBA32 = 4,
        ARGB32 = 5
    }
}
