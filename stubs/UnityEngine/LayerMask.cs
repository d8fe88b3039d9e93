// Stand-in for UnityEngine.LayerMask (Unity 4 API), plain maths done for real.
// The layer table is fixed: Unity's builtin layers plus the layer names the game's scripts ask for.
using System.Collections.Generic;

namespace UnityEngine
{
    public struct LayerMask
    {
        private static readonly string[] s_LayerNames = BuildLayerNames();

        private int m_Mask;

        public static implicit operator int(LayerMask mask) { return mask.m_Mask; }

        public static implicit operator LayerMask(int intVal)
        {
            LayerMask mask = new LayerMask();
            mask.m_Mask = intVal;
            return mask;
        }

        // -1 for a name that is not in the table.
        public static int NameToLayer(string layerName)
        {
            if (string.IsNullOrEmpty(layerName))
            {
                return -1;
            }
            for (int i = 0; i < s_LayerNames.Length; i++)
            {
                if (s_LayerNames[i] == layerName)
                {
                    return i;
                }
            }
            return -1;
        }

        // "" for an unnamed or out-of-range layer.
        public static string LayerToName(int layer)
        {
            if (layer < 0 || layer >= s_LayerNames.Length || s_LayerNames[layer] == null)
            {
                return string.Empty;
            }
            return s_LayerNames[layer];
        }

        private static string[] BuildLayerNames()
        {
            Dictionary<int, string> table = new Dictionary<int, string>
            {
                { 0, "Default" },
                { 1, "TransparentFX" },
                { 2, "Ignore Raycast" },
                { 4, "Water" },
                { 5, "UI" },
                // The game's own layers, in name order from the first free user layer.
                { 8, "Asphalt" },
                { 9, "CollideWithCamera" },
                { 10, "CollisionDirt" },
                { 11, "DigArea" },
                { 12, "FallThroughTerrain" },
                { 13, "GrabCollisionDirt" },
                { 14, "GrabCollisionGround" },
                { 15, "NoCollisionWithDigArea" },
                { 16, "StoppedbyInvWall" },
                { 17, "Terrain" },
                { 18, "Wheel" },
            };
            string[] names = new string[32];
            foreach (KeyValuePair<int, string> entry in table)
            {
                names[entry.Key] = entry.Value;
            }
            return names;
        }
    }
}
