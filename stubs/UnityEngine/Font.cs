// Stand-in for UnityEngine.Font (Unity 4 API): a font asset that scripts keep in fields.
namespace UnityEngine
{
    public class Font : Object
    {
        public Material material { get; set; }
    }
}
