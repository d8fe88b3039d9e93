// Stand-in for UnityEngine.Material (Unity 4 API): a shader and the named properties set on it (floats,
// colours, vectors, matrices, textures with their offset and scale). "_Color" starts white, as Unity's shaders declare it.
using System.Collections.Generic;

namespace UnityEngine
{
    public class Material : Object
    {
        Dictionary<string, float> floats = new Dictionary<string, float>();
        Dictionary<string, Color> colors = new Dictionary<string, Color>();
        Dictionary<string, Texture> textures = new Dictionary<string, Texture>();
        Dictionary<string, Vector2> offsets = new Dictionary<string, Vector2>();
        Dictionary<string, Vector2> scales = new Dictionary<string, Vector2>();
        Dictionary<string, Vector4> vectors = new Dictionary<string, Vector4>();
        Dictionary<string, Matrix4x4> matrices = new Dictionary<string, Matrix4x4>();
        int queue = -1;

        /// <summary>The renderer this material was copied for by Renderer.material (Unity's instance material).</summary>
        internal Renderer instanceOwner;

        public Material(Shader shader)
        {
            this.shader = shader;
        }

        public Shader shader { get; set; }

        internal override Object CloneAsset()
        {
            Material copy = (Material)base.CloneAsset();
            copy.floats = new Dictionary<string, float>(this.floats);
            copy.colors = new Dictionary<string, Color>(this.colors);
            copy.textures = new Dictionary<string, Texture>(this.textures);
            copy.offsets = new Dictionary<string, Vector2>(this.offsets);
            copy.scales = new Dictionary<string, Vector2>(this.scales);
            copy.vectors = new Dictionary<string, Vector4>(this.vectors);
            copy.matrices = new Dictionary<string, Matrix4x4>(this.matrices);
            copy.instanceOwner = null;
            return copy;
        }

        public Color color
        {
            get { return this.GetColor("_Color"); }
            set { this.SetColor("_Color", value); }
        }

        public Texture mainTexture
        {
            get { return this.GetTexture("_MainTex"); }
            set { this.SetTexture("_MainTex", value); }
        }

        public Vector2 mainTextureOffset
        {
            get { return this.GetTextureOffset("_MainTex"); }
            set { this.SetTextureOffset("_MainTex", value); }
        }

        public Vector2 mainTextureScale
        {
            get { return this.GetTextureScale("_MainTex"); }
            set { this.SetTextureScale("_MainTex", value); }
        }

        /// <summary>The shader's queue (Geometry, 2000) until one is set.</summary>
        public int renderQueue
        {
            // The fallback is always 2000, whatever the shader is; Unity falls back to the queue
            // the material's shader declares, such as 3000 for transparent shaders.
            get { return this.queue >= 0 ? this.queue : 2000; }
            set { this.queue = value; }
        }

        public void SetFloat(string propertyName, float value) { this.floats[propertyName] = value; }

        public void SetColor(string propertyName, Color color) { this.colors[propertyName] = color; }

        public Color GetColor(string propertyName)
        {
            Color value;
            if (this.colors.TryGetValue(propertyName, out value))
            {
                return value;
            }
            return propertyName == "_Color" ? Color.white : new Color(0f, 0f, 0f, 0f);
        }

        public void SetTexture(string propertyName, Texture texture) { this.textures[propertyName] = texture; }

        public Texture GetTexture(string propertyName)
        {
            Texture value;
            return this.textures.TryGetValue(propertyName, out value) ? value : null;
        }

        public void SetTextureOffset(string propertyName, Vector2 offset) { this.offsets[propertyName] = offset; }

        public Vector2 GetTextureOffset(string propertyName)
        {
            Vector2 value;
            return this.offsets.TryGetValue(propertyName, out value) ? value : Vector2.zero;
        }

        public void SetVector(string propertyName, Vector4 vector) { this.vectors[propertyName] = vector; }

        public void SetMatrix(string propertyName, Matrix4x4 matrix) { this.matrices[propertyName] = matrix; }

        /// <summary>
        /// This is private here, so only mainTextureScale can reach it; Unity's SetTextureScale and
        /// GetTextureScale are public.
        /// </summary>
        void SetTextureScale(string propertyName, Vector2 scale) { this.scales[propertyName] = scale; }

        Vector2 GetTextureScale(string propertyName)
        {
            Vector2 value;
            return this.scales.TryGetValue(propertyName, out value) ? value : Vector2.one;
        }
    }
}
