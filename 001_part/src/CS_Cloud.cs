using UnityEngine; // This namespace is needed, as we want to use UnityEngine.ExecuteInEditMode attribute below.

[ExecuteInEditMode] // This is needed to preserve all data, when Unity enters or leaves Play mode or colls an undo in Edit mode.
public class CS_Cloud : Edelweiss.CloudSystem.Cloud<CS_Cloud, CS_ParticleData, CS_CreatorData>
{
}
