/*
 * Renders a string into a texture with TextToTexture and sets it as this renderer's main texture.
 * Start builds the perCharacterKerning table from the chosen preset and writes text. Then, by
 * typeOfText, it writes the company name from GameState, writes text again, or leaves it.
 * WriteToTexture stores the string in text and rebuilds the texture, so text holds the last string
 * passed in.
 */
using AssemblyCSharpfirstpass;
using UnityEngine;

public class RenderTextToTexture : MonoBehaviour
{
	/// <summary>
	/// Picks the width table in FilleKerning; Custom, DroidSansBold and any value outside the enum
	/// use the default table.
	/// </summary>
	public enum FONTCHOSEN
	{
		Custom,
		DroidSansBold,
		HLCH,
		Apex
	}
	/// <summary>
	/// Chooses what Start writes after its first write of text.
	/// </summary>
	public enum TypeOfText
	{
		CompanyName,
		VehicleProduktionName,
		CustomText,
		PassTextThrughCodeRuntime
	}
	/// <summary>
	/// Font, grid counts, kerning and the layout fields below are passed to TextToTexture on each
	/// write.
	/// </summary>
	public Font customFont;
	public FONTCHOSEN PresetFontSettigns;
	/// <summary>
	/// Characters of the font, matched in order to width entries; when empty, printable ASCII from
	/// space to tilde is used.
	/// </summary>
	public string CustomFontLetters;
	public  int fontCountX;
	public  int fontCountY;
	public  int posX;
	public string text;
	public int textPlacementY;
	/// <summary>
	/// Overwritten by FilleKerning in Start, so inspector values here do not survive.
	/// </summary>
	public PerCharacterKerning[] perCharacterKerning;
    public TypeOfText typeOfText;
    
    public float lineSpacing = 1;
	private Material mat;
	private Texture written;
    public bool useSharedMaterial = true;
    /// <summary>
    /// Passed as the texture size to CreateTextToTexture.
    /// </summary>
    public int decalTextureSize = 1024;
    public float characterSize = 1;

    public void WriteToTexture(string name)
	{
		text = name;
		CreateAndAddTextToTexture();
	}
	
	public void Start()
	{
        FilleKerning();
		
        WriteToTexture(text);
        
        switch (typeOfText)
        {
	        // The company name replaces the text written just above.
	        case TypeOfText.CompanyName:
	            WriteToTexture(Singleton<GameState>.Instance.companyName);
	            break;
	        // VehicleProduktionName and PassTextThrughCodeRuntime keep the text from the first
	        // write; other code can call WriteToTexture later.
	        case TypeOfText.VehicleProduktionName:
	            break;
	        case TypeOfText.CustomText:
	            WriteToTexture(text);
	            break;
	        case TypeOfText.PassTextThrughCodeRuntime:
	            break;
            // Reached only for a value outside the enum.
            default: 
                WriteToTexture("Something is wrong");
                break;
        }

	}
	public void  CreateAndAddTextToTexture()
	{
        // Reading renderer.material gives this renderer its own material copy, so the texture
        // change leaves other objects using the same material untouched.
        mat = renderer.material;
	    // Every write builds a new TextToTexture and a new texture; the one the last write built is destroyed.
	    TextToTexture t = new TextToTexture(customFont, fontCountX, fontCountY, perCharacterKerning, false);

	    Destroy(written);
	    mat.mainTexture = t.CreateTextToTexture(text, posX, textPlacementY, decalTextureSize, characterSize,
	        lineSpacing);
	    written = mat.mainTexture;
	}

    /// <summary>
    /// Entry i pairs the i-th character of CustomFontLetters with widths[i], so the letter string
    /// needs no more characters than the table has entries; the array size follows the table.
    /// </summary>
    private void FilleKerning()
    {
        float[] widths;
        switch (PresetFontSettigns)
        {
            case FONTCHOSEN.Custom:
                widths = DefaultCharacterKerning();
                break;
            case FONTCHOSEN.DroidSansBold:
                widths = DefaultCharacterKerning();
                break;
            case FONTCHOSEN.HLCH:
                widths = DefaultCharacterKerningHLCH();
                break;
            case FONTCHOSEN.Apex:
                widths = DefaultCharacterKerningApex();
                break;
            default:
                widths = DefaultCharacterKerning();
                break;
        }
        if (widths != null)
        {
            perCharacterKerning = new PerCharacterKerning[widths.Length];
            if (CustomFontLetters == string.Empty)
            {
                CustomFontLetters = " !\"#$%&'()*+,-./0123456789:;<=>?@ABCDEFGHIJKLMNOPQRSTUVWXYZ[\\]^_`abcdefghijklmnopqrstuvwxyz{|}~";
            }
            int i = 0;
            foreach (var c in CustomFontLetters)
            {
                perCharacterKerning[i] = new PerCharacterKerning(c, widths[i]);
                i++;
            }
        }
        
    }

    /// <summary>
    /// Returns the width table as floats, one entry per character in letter-string order.
    /// </summary>
    private float[] DefaultCharacterKerning()
    {
        var doubleWidths = new double[] { 0.201, 0.201, 0.256, 0.401, 0.401, 0.641, 0.481, 0.138, 0.24, 0.24, 0.281, 0.421, 0.201, 0.24, 0.201, 0.201, 0.401, 0.353, 0.401, 0.401, 0.401, 0.401, 0.401, 0.401, 0.401, 0.401, 0.201, 0.201, 0.421, 0.421, 0.421, 0.401, 0.731, 0.481, 0.481, 0.52, 0.481, 0.481, 0.44, 0.561, 0.52, 0.201, 0.36, 0.481, 0.401, 0.6, 0.52, 0.561, 0.481, 0.561, 0.52, 0.481, 0.44, 0.52, 0.481, 0.68, 0.481, 0.481, 0.44, 0.201, 0.201, 0.201, 0.338, 0.401, 0.24, 0.401, 0.401, 0.36, 0.401, 0.401, 0.189, 0.401, 0.401, 0.16, 0.26, 0.46, 0.26, 0.6, 0.401, 0.401, 0.401, 0.401, 0.24, 0.36, 0.201, 0.401, 0.36, 0.52, 0.36, 0.36, 0.36, 0.241, 0.188, 0.241, 0.421 };
        float[] widths = new float[doubleWidths.Length];
        for (int i = 0; i < widths.Length; i++)
        {
            widths[i] = (float)doubleWidths[i];
        }
        return widths;
    }
	
	/// <summary>
	/// Same layout as DefaultCharacterKerning: one width per character, converted from double to
	/// float.
	/// </summary>
	private float[] DefaultCharacterKerningHLCH()
	{
        var doubleWidths = new double[] { 0.201, 0.201, 0.256, 0.401, 0.401, 0.641, 0.481, 0.138, 0.24, 0.24, 0.281, 0.421, 0.201, 0.24, 0.201, 0.201, 0.401, 0.353, 0.401, 0.401, 0.401, 0.401, 0.401, 0.401, 0.401, 0.401, 0.201, 0.201, 0.421, 0.421, 0.421, 0.401, 0.731, 0.481, 0.481, 0.52, 0.481, 0.481, 0.44, 0.561, 0.52, 0.201, 0.36, 0.481, 0.401, 0.6, 0.52, 0.561, 0.481, 0.561, 0.52, 0.481, 0.44, 0.52, 0.481, 0.68, 0.481, 0.481, 0.44, 0.201, 0.201, 0.201, 0.338, 0.401, 0.24, 0.401, 0.401, 0.36, 0.401, 0.401, 0.189, 0.401, 0.401, 0.16, 0.26, 0.46, 0.26, 0.6, 0.401, 0.401, 0.401, 0.401, 0.24, 0.36, 0.201, 0.401, 0.36, 0.52, 0.36, 0.36, 0.36, 0.241, 0.188, 0.241, 0.421 };
        float[] widths = new float[doubleWidths.Length];
        for (int i = 0; i < widths.Length; i++)
        {
            widths[i] = (float)doubleWidths[i];
        }
        return widths;

    }

    /// <summary>
    /// Same layout, used for the Apex preset.
    /// </summary>
    private float[] DefaultCharacterKerningApex()
    {
        var doubleWidths = new double[] { 0.201, 0.201, 0.256, 0.401, 0.401, 0.641, 0.481, 0.138, 0.24, 0.24, 0.281, 0.421, 0.201, 0.24, 0.201, 0.201, 0.401, 0.353, 0.401, 0.401, 0.401, 0.401, 0.401, 0.401, 0.401, 0.401, 0.201, 0.201, 0.421, 0.421, 0.421, 0.401, 0.731, 0.481, 0.481, 0.52, 0.481, 0.481, 0.44, 0.561, 0.52, 0.201, 0.36, 0.481, 0.401, 0.6, 0.52, 0.561, 0.481, 0.561, 0.52, 0.481, 0.44, 0.52, 0.481, 0.68, 0.481, 0.481, 0.44, 0.201, 0.201, 0.201, 0.338, 0.401, 0.24, 0.401, 0.401, 0.36, 0.401, 0.401, 0.189, 0.401, 0.401, 0.16, 0.26, 0.46, 0.26, 0.6, 0.401, 0.401, 0.401, 0.401, 0.24, 0.36, 0.201, 0.401, 0.36, 0.52, 0.36, 0.36, 0.36, 0.241, 0.188, 0.241, 0.421 };
        float[] widths = new float[doubleWidths.Length];
        for (int i = 0; i < widths.Length; i++)
        {
            widths[i] = (float)doubleWidths[i];
        }
        return widths;
    }
}
