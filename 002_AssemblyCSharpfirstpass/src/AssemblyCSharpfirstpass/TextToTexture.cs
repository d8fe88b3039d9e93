using UnityEngine;

namespace AssemblyCSharpfirstpass
{
    /// <summary>
    /// Declares no members or behaviour of its own.
    /// </summary>
    public class TextToTexture
    {

    }
}
