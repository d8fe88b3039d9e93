// Stands in for Unity Standard Assets' ImageEffects.RenderDistortion (TwirlEffect, VortexEffect): puts
// the distortion's rotation, angle, centre and radius on the material and blits through it.
using UnityEngine;

public static class ImageEffects
{
    public static void RenderDistortion(Material material, RenderTexture source, RenderTexture destination, float angle, Vector2 center, Vector2 radius)
    {
        Matrix4x4 rotation = Matrix4x4.TRS(Vector3.zero, Quaternion.Euler(0f, 0f, angle), Vector3.one);
        material.SetMatrix("_RotationMatrix", rotation);
        material.SetFloat("_Angle", angle * Mathf.Deg2Rad);
        material.SetVector("_CenterRadius", new Vector4(center.x, center.y, radius.x, radius.y));
        Graphics.Blit(source, destination, material);
    }
}
