// Stand-in for UnityEngine.GUIStyle (Unity 4 API): a style the scripts keep and pass to GUI calls; it changes
// nothing here.
namespace UnityEngine
{
    public class GUIStyle
    {
    }
}
