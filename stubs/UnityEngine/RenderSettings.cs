// Stand-in for UnityEngine.RenderSettings (Unity 4 API): the scene's skybox material (none until set).
namespace UnityEngine
{
    public static class RenderSettings
    {
        public static Material skybox { get; set; }

        internal static void Reset()
        {
            skybox = null;
        }
    }
}
