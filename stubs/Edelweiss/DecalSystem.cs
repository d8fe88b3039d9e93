// Stands in for Edelweiss DecalSystem's bases that the DS_* files derive from: the decals roots with
// the virtual that adds their mesh renderer component (DS_Decals and DS_SkinnedDecals override it),
// the mesh renderers, and the projector and projector group components.
using UnityEngine;

namespace Edelweiss.DecalSystem
{
    public class Decals : MonoBehaviour
    {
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
