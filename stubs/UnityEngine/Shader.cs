// Stand-in for UnityEngine.Shader (Unity 4 API): Find gives one shared object per name (every name exists), so
// shader comparisons work; global properties are kept in a table.
using System.Collections.Generic;

namespace UnityEngine
{
    public sealed class Shader : Object
    {
        static readonly Dictionary<string, Shader> shaders = new Dictionary<string, Shader>();
        static readonly Dictionary<string, float> globalFloats = new Dictionary<string, float>();

        Shader() { }

        public static Shader Find(string name)
        {
            if (name == null)
            {
                return null;
            }
            Shader shader;
            if (!shaders.TryGetValue(name, out shader))
            {
                shader = new Shader();
                shader.name = name;
                shaders[name] = shader;
            }
            return shader;
        }

        public bool isSupported
        {
            get { return true; }
        }

        public static void SetGlobalFloat(string propertyName, float value) { globalFloats[propertyName] = value; }

        internal static void Reset()
        {
            globalFloats.Clear();
        }
    }
}
