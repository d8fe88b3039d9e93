// Stand-in for UnityEngine.Light (Unity 4 API): holds its colour (white until set).
namespace UnityEngine
{
    public sealed class Light : Behaviour
    {
        public Color color { get; set; } = Color.white;
    }
}
