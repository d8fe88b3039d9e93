// Stands in for Unity Standard Assets' ImageEffectBase, the base of SepiaToneEffect, TwirlEffect and
// VortexEffect: the effect's shader, the material made from it on first use, and the support check.
using UnityEngine;

public class ImageEffectBase : MonoBehaviour
{
    public Shader shader;

    private Material m_Material;

    /// <summary>
    /// The effect turns itself off when it has no shader or the shader can't run here.
    /// </summary>
    protected virtual void Start()
    {
        if (!this.shader || !this.shader.isSupported)
        {
            this.enabled = false;
        }
    }

    protected Material material
    {
        get
        {
            if (this.m_Material == null)
            {
                this.m_Material = new Material(this.shader);
            }
            return this.m_Material;
        }
    }
}
