// Stand-in for UnityEngine.SpriteRenderer (Unity 4 API): a renderer the scripts switch on and off.
namespace UnityEngine
{
    public sealed class SpriteRenderer : Renderer
    {
    }
}
