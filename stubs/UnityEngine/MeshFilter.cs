// Stand-in for UnityEngine.MeshFilter (Unity 4 API): holds the mesh; `mesh` gives the object its own copy of a
// shared mesh on first access (and a new mesh when there is none), as Unity does.
namespace UnityEngine
{
    public sealed class MeshFilter : Component
    {
        Mesh meshAsset;

        public Mesh sharedMesh
        {
            get { return this.meshAsset; }
            set { this.meshAsset = value; }
        }

        public Mesh mesh
        {
            get
            {
                if (this.meshAsset == null)
                {
                    this.meshAsset = new Mesh();
                    this.meshAsset.instanceOwner = this;
                }
                else if (this.meshAsset.instanceOwner != this)
                {
                    Mesh copy = (Mesh)this.meshAsset.CloneAsset();
                    copy.name = this.meshAsset.name + " Instance";
                    copy.instanceOwner = this;
                    this.meshAsset = copy;
                }
                return this.meshAsset;
            }
            set
            {
                this.meshAsset = value;
                if (value != null)
                {
                    value.instanceOwner = this;
                }
            }
        }
    }
}
