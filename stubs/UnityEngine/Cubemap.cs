// Stand-in for UnityEngine.Cubemap (Unity 4 API): a texture type that materials hold (a skybox's "_Tex").
namespace UnityEngine
{
    public class Cubemap : Texture
    {
    }
}
