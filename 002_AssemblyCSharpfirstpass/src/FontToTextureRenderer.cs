using UnityEngine;
using System.Collections.Generic;
using System;

/// <summary>
/// Parses one glyph line of a bitmap font description. The fields are read by position, not by
/// name, so they must come in this order.
/// </summary>
[Serializable]
public class KerningInfo
{
	public int id;
	public int x;
	public int y;
	public int width;
	public int height;
	public int xOffset;
	public int yOffset;
	public int xadvance;
	public int page;
	public int chnl;
	public string letter;

	public List<string> values = new List<string>();

	//Constructor
	public KerningInfo (string TextLine)
	{
		// Seeded with a non-space so that a single leading space is kept.
		char OldChar = 'a'; // just something that is not an empty space
		string finalString = string.Empty;
		
		// Check if we have empty spaces inside the text
		foreach(char c in TextLine.ToCharArray())
		{
			bool addToString = true;
			if(OldChar == ' ' && c == ' ')
			{
				addToString = false;
			}
			
			if(addToString == true)
			{
				finalString += c;
			}
			
			OldChar = c;
		}
		
		// Split Data into subsections; the eleventh, the letter, is kept whole, so a quoted space stays in it.
		string[] SubSections = finalString.Substring(5).Split((char[])null, 11);
		foreach(string s in SubSections)
		{
			// Keeps the text after '='. A token without '=' is kept whole, since IndexOf gives -1
			// and -1 + 1 is 0.
			values.Add(s.Substring(s.IndexOf('=') + 1));
		}
		
		// Convert them into proper datatypes
		id 		= int.Parse(values[0]);
		x  		= int.Parse(values[1]);
		y  		= int.Parse(values[2]);
		width  	= int.Parse(values[3]);
		height 	= int.Parse(values[4]);
		xOffset = int.Parse(values[5]);
		yOffset = int.Parse(values[6]);
		xadvance= int.Parse(values[7]);
		page 	= int.Parse(values[8]);
		chnl	= int.Parse(values[9]);
		letter  = values[10].Trim().Replace("\"", string.Empty);
	}
}

public class FontToTextureRenderer 
{

	public Texture2D FontTexture;
	public TextAsset FontFntFile;

	List<KerningInfo> Kernings = new List<KerningInfo>();
	string FullText;

	string [] TextArray;

	public string TheText;
	
	
	public Texture2D CreateNewTexture(string Text, TextAsset fontFntFile, Texture2D fontTexture)
	{
		// Load Font
		FontTexture = fontTexture;
		FontFntFile = fontFntFile;

		Kernings.Clear();
		ReadFontIntoKerning();

		List<char> charList = new List<char>();

		// Uppercased, so only uppercase glyphs need to exist in the font.
		Text = Text.ToUpper();
		foreach(char c in Text.ToCharArray()){
			charList.Add(c);
		}


		int NeededTextwidth = 0;
		int NeedesTextheight = 0;
		// get the texture width and height;
		foreach(char c in charList){
			// A character with no matching glyph adds no width and is not drawn.
			foreach(KerningInfo k in Kernings){
				if(k.letter == c.ToString())
				{
					NeededTextwidth += k.width;
					if(k.height > NeedesTextheight)
						NeedesTextheight = k.height;
				}
			}
		}


		int width = 0;
		
		// The width is at least 512 and grows to fit the text. Example: text 300 wide gives width
		// 512 and a left start of (512 - 300) / 2 = 106.
		if(NeededTextwidth >= 512)
			width = NeededTextwidth;
		else
			width = 512;
		
		int height = 64;

		Texture2D newTex = new Texture2D(width,height);


		// Center the text

		int startpoint = (width-NeededTextwidth)/2;

		int StartPointHeight = (height-NeedesTextheight)/2;

		// now make the full thing transparent
		for(int x = 0;x<width;x++){
			for(int y = 0;y<width;y++){
				newTex.SetPixel(x,y,new Color(0,0,0,0));
			}
		}
		newTex.Apply();

		foreach(char c in charList){

			foreach(KerningInfo k in Kernings){
				if(k.letter == c.ToString())
				{
					for(int x = 0; x<k.width ; x++)
					{
						for(int y = 0; y<k.height ; y++)
						{
							// The source row is flipped, measured from FontTexture.height, because
							// glyph y counts from the top while Texture2D rows count from the
							// bottom.
							newTex.SetPixel(		x+startpoint,
													y+StartPointHeight, 
													FontTexture.GetPixel(	x + k.x,
																			y + FontTexture.height - k.y - k.height ));
						}
					}
					newTex.Apply();
					// The pen advances by glyph width only; xadvance and the offsets are not used.
					startpoint += k.width;
				}
			}
		}
		return newTex;
	}

	/// <summary>
	/// Smallest power of two not below value; 1 for value &lt;= 1. Example: 300 gives 512.
	/// </summary>
	int CalcPow2(int value)
	{
		int ret = 1;
		while(ret < value)
		{
			ret *= 2;
		}
		return ret;
	}
	
	// Read in the font file and create a kerning entry for each character line
	void ReadFontIntoKerning()
	{
		FullText = FontFntFile.text;
		
		TextArray = FullText.Split(new string[]{"\n"}, System.StringSplitOptions.None);

		int lineCounter = 0;
		FullText = string.Empty;
		foreach(string line in TextArray){
            // The first four lines are header; every later line that is not empty is parsed as a glyph.
            if (lineCounter >= 4 && line.Trim() != string.Empty)
            {
                Kernings.Add(new KerningInfo(line));

                FullText = FullText + " !! " + line;
            }
            lineCounter++;
		}

	}
	}
