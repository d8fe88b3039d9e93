// Stand-in for UnityEngine.Terrain, TerrainData and DetailPrototype (Unity 4 API): a terrain holding its
// detail (grass) layers, which scripts read and clear; nothing is drawn.
namespace UnityEngine
{
    public sealed class Terrain : Behaviour
    {
        public TerrainData terrainData { get; set; }
    }

    public sealed class TerrainData : Object
    {
        int[][,] layers = new int[0][,];
        DetailPrototype[] prototypes = new DetailPrototype[0];

        public Vector3 size { get; set; }

        public int detailWidth { get; private set; }

        public int detailHeight { get; private set; }

        public DetailPrototype[] detailPrototypes
        {
            get { return this.prototypes; }
            set
            {
                this.prototypes = value;
                this.layers = new int[value.Length][,];
                for (int i = 0; i < value.Length; i++)
                {
                    this.layers[i] = new int[this.detailHeight, this.detailWidth];
                }
            }
        }

        /// <summary>
        /// resolutionPerPatch is ignored in this stub, whereas Unity uses it to set the size of the
        /// detail patches.
        /// </summary>
        public void SetDetailResolution(int detailResolution, int resolutionPerPatch)
        {
            this.detailWidth = this.detailHeight = detailResolution;
            this.detailPrototypes = this.prototypes;
        }

        /// <summary>The densities of a block of one layer, indexed [y, x].</summary>
        public int[,] GetDetailLayer(int xBase, int yBase, int width, int height, int layer)
        {
            int[,] block = new int[height, width];
            for (int y = 0; y < height; y++)
            {
                for (int x = 0; x < width; x++)
                {
                    block[y, x] = this.layers[layer][yBase + y, xBase + x];
                }
            }
            return block;
        }

        public void SetDetailLayer(int xBase, int yBase, int layer, int[,] details)
        {
            for (int y = 0; y < details.GetLength(0); y++)
            {
                for (int x = 0; x < details.GetLength(1); x++)
                {
                    this.layers[layer][yBase + y, xBase + x] = details[y, x];
                }
            }
        }
    }

    public sealed class DetailPrototype
    {
    }
}
