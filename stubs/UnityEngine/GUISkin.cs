// Stand-in for UnityEngine.GUISkin (Unity 4 API): a skin asset the scripts assign to GUI.skin.
namespace UnityEngine
{
    public sealed class GUISkin : Object
    {
    }
}
