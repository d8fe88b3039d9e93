// Stand-in for UnityEngine.Renderer (Unity 4 API): enabled, the materials (`material` gives the renderer its own
// copy on first access, as Unity does) and the world bounds of its MeshFilter's mesh.
namespace UnityEngine
{
    public class Renderer : Component
    {
        bool enabledFlag = true;
        Material[] materialAssets = new Material[0];

        public bool enabled
        {
            get { return this.enabledFlag; }
            set { this.enabledFlag = value; }
        }

        public Material sharedMaterial
        {
            get { return this.materialAssets.Length > 0 ? this.materialAssets[0] : null; }
            set
            {
                if (this.materialAssets.Length == 0)
                {
                    this.materialAssets = new Material[1];
                }
                this.materialAssets[0] = value;
            }
        }

        public Material[] sharedMaterials
        {
            get { return (Material[])this.materialAssets.Clone(); }
            set { this.materialAssets = value == null ? new Material[0] : (Material[])value.Clone(); }
        }

        public Material material
        {
            get { return this.materialAssets.Length > 0 ? this.Instance(0) : null; }
            set { this.sharedMaterial = value; }
        }

        public Material[] materials
        {
            get
            {
                Material[] result = new Material[this.materialAssets.Length];
                for (int i = 0; i < result.Length; i++)
                {
                    result[i] = this.Instance(i);
                }
                return result;
            }
            set { this.sharedMaterials = value; }
        }

        Material Instance(int index)
        {
            Material shared = this.materialAssets[index];
            if (shared == null || shared.instanceOwner == this)
            {
                return shared;
            }
            Material copy = (Material)shared.CloneAsset();
            copy.name = shared.name + " (Instance)";
            copy.instanceOwner = this;
            this.materialAssets[index] = copy;
            return copy;
        }

        /// <summary>The world box around the mesh's bounds (MeshFilter on the same object); a point at the
        /// object's position when there is no mesh.</summary>
        public Bounds bounds
        {
            get
            {
                MeshFilter filter = this.GetComponent<MeshFilter>();
                Mesh mesh = filter == null ? null : filter.sharedMesh;
                if (mesh == null)
                {
                    return new Bounds(this.transform.position, Vector3.zero);
                }
                Bounds local = mesh.bounds;
                return Collider.TransformBounds(this.transform.localToWorldMatrix, local.min, local.max);
            }
        }
    }
}
