// Stands in for Edelweiss DecalSystem's bases that the DS_* files derive from: the decals roots with
// the virtual that adds their mesh renderer component (DS_Decals and DS_SkinnedDecals override it) to the
// child that draws their meshes, the mesh renderers, and the projector and projector group components.
using UnityEngine;

namespace Edelweiss.DecalSystem
{
    public class Decals : MonoBehaviour
    {
        private void Start()
        {
            GameObject meshRenderer = new GameObject("Decals Mesh Renderer");
            meshRenderer.transform.parent = this.transform;
            this.AddDecalsMeshRendererComponentToGameObject(meshRenderer);
        }

        protected virtual DecalsMeshRenderer AddDecalsMeshRendererComponentToGameObject(GameObject a_GameObject)
        {
            return a_GameObject.AddComponent<DecalsMeshRenderer>();
        }
    }

    public class DecalsMeshRenderer : MonoBehaviour
    {
    }

    public class DecalProjectorComponent : MonoBehaviour
    {
    }

    public class DecalProjectorGroup : MonoBehaviour
    {
    }

    public class SkinnedDecals : MonoBehaviour
    {
        private void Start()
        {
            GameObject meshRenderer = new GameObject("Skinned Decals Mesh Renderer");
            meshRenderer.transform.parent = this.transform;
            this.AddSkinnedDecalsMeshRendererComponentToGameObject(meshRenderer);
        }

        protected virtual SkinnedDecalsMeshRenderer AddSkinnedDecalsMeshRendererComponentToGameObject(GameObject a_GameObject)
        {
            return a_GameObject.AddComponent<SkinnedDecalsMeshRenderer>();
        }
    }

    public class SkinnedDecalsMeshRenderer : MonoBehaviour
    {
    }

    public class SkinnedDecalProjectorComponent : MonoBehaviour
    {
    }

    public class SkinnedDecalProjectorGroup : MonoBehaviour
    {
    }
}
