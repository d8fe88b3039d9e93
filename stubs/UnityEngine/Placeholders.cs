// Blank placeholder art for the engine stand-in (no Unity type): what Resources.Load gives for a missing asset
// (64x64 white textures, "Diffuse" materials, 1 s sounds); null for prefabs and other types.
using System;

namespace UnityEngine
{
    static class Placeholders
    {
        const int TextureSize = 64;

        internal static Object Make(Type type, string path)
        {
            if (type == typeof(Texture) || type == typeof(Texture2D))
            {
                Texture2D texture = new Texture2D(TextureSize, TextureSize);
                for (int i = 0; i < texture.pixels.Length; i++)
                {
                    texture.pixels[i] = new Color32(255, 255, 255, 255);
                }
                return texture;
            }
            if (type == typeof(Cubemap))
            {
                Cubemap cubemap = new Cubemap();
                cubemap.textureWidth = cubemap.textureHeight = TextureSize;
                return cubemap;
            }
            if (type == typeof(Material))
            {
                return new Material(Shader.Find("Diffuse"));
            }
            if (type == typeof(AudioClip))
            {
                return new AudioClip();
            }
            if (type == typeof(Font))
            {
                return new Font();
            }
            return null;
        }
    }
}
