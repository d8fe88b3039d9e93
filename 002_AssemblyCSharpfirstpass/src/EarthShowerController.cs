/*
 * Colours a falling-earth particle shower and the RockFall children under it by dig depth, or in
 * sand mode by the colour of the dig area's texture. Start gathers the RockFallColoriser scripts
 * and applies the current depth. UpdateDepth reads RockScripts, so it needs Start to have run
 * first. Update retries the sand tint each frame until it succeeds.
 */
using UnityEngine;

public class EarthShowerController : MonoBehaviour
{
    public int Depth = 1;
    public Color[] ColorLevels = new Color[4];

    private RockFallColoriser[] RockScripts;
    private bool initialized = false;

    // Use this for initialization
    void Start()
    {
        // The four defaults are used only when the array is empty. A non-empty array with fewer
        // than four colours is kept as it is.
        if (ColorLevels.Length == 0)
        {
            ColorLevels = new Color[4];
            for (int i = 0; i < ColorLevels.Length; i++)
            {
                switch (i)
                {
                    case 0:
                        ColorLevels[i] = new Color(0.42745098f, 0.3647059f, 0.34117648f);
                        break;

                    case 1:
                        ColorLevels[i] = new Color(0.21176471f, 0.1764706f, 0.16470589f);
                        break;

                    case 2:
                        ColorLevels[i] = new Color(0.15686275f, 0.14509805f, 0.13725491f);
                        break;

                    case 3:
                        ColorLevels[i] = new Color(0.12941177f, 0.11372549f, 0.101960786f);
                        break;

                    default:
                        ColorLevels[i] = new Color(0.21176471f, 0.1764706f, 0.16470589f);
                        break;
                }
            }
        }
        int count = 0;
        // This has room for 50 RockFall objects. GetComponentsInChildren also returns this
        // object's own Transform, so that is checked by name too.
        GameObject[] rockFalls = new GameObject[50];
        foreach (Transform t in this.gameObject.GetComponentsInChildren<Transform>())
        {
            if (t.gameObject.name == "RockFall")
            {
                rockFalls[count] = t.gameObject;
                count++;
            }
        }
        // The array is sized to the number found, so later loops touch only real entries.
        RockScripts = new RockFallColoriser[count];
        for (int i = 0; i < count; i++)
        {
            RockScripts[i] = rockFalls[i].GetComponent<RockFallColoriser>();
        }

        // Sand mode shrinks each rock's particle size to 30 percent, once, here.
        if (Singleton<GameHandler>.Instance.sand)
        {
            foreach (var script in this.RockScripts)
                script.ResizeRock(0.3f);
        }
        UpdateDepth(Depth);
    }

    // Update is called once per frame
    void Update()
    {
        // The dig area may not exist yet at Start, so the sand tint is retried every frame until
        // Initialize succeeds.
        if (!initialized)
            Initialize();
    }

    private void Initialize()
    {
        // Outside sand mode this check never passes, so the depth colour set in Start stays.
        if (Singleton<GameHandler>.Instance.CurrentDigArea && Singleton<GameHandler>.Instance.sand)
        {
            Texture2D tex = (Texture2D)Singleton<GameHandler>.Instance.CurrentDigArea.GetTexture(1);
            // This averages the 10x10 block at the texture's lower-left corner: 100 pixels are
            // summed, then divided by 100.
            System.Collections.Generic.List<Color> pixels = new System.Collections.Generic.List<Color>(tex.GetPixels(0, 0, 10, 10));
            Color col = new Color();
            foreach (Color pixel in pixels)
            {
                col += pixel;
            }
            col /= pixels.Count;
            // Brightens by half, so an average grey of 0.4 becomes 0.6. Alpha is scaled too.
            UpdateColor(col * 1.5f);
            initialized = true;
        }
    }

    public void UpdateDepth(int depth)
    {
        Depth = depth;
        for (int i = 0; i < RockScripts.Length; i++)
        {
            RockScripts[i].RemapEarth(depth);
        }
        // Depth is 1-based: depth 1 picks ColorLevels[0] and depth 4 picks ColorLevels[3]. A later
        // call replaces any sand tint set by Initialize.
        this.UpdateColor(ColorLevels[depth - 1]);
    }

    public void UpdateColor(Color newCol)
    {
        ParticleSystem shower = this.GetComponent<ParticleSystem>();
        shower.startColor = newCol;
        
        // Every child ParticleCollorChanger gets the same colour as the shower itself.
        foreach (ParticleCollorChanger pcc in this.gameObject.GetComponentsInChildren<ParticleCollorChanger>())
        {
            pcc.ChangeColor(newCol);
        }
    }
}
