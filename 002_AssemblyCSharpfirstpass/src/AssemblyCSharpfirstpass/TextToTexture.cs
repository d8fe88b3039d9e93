using UnityEngine;

namespace AssemblyCSharpfirstpass
{
    /// <summary>
    /// Writes text into a new texture with a bitmap font. The font's texture is an atlas of
    /// fontCountX by fontCountY cells holding the kerning table's characters in its order, row by
    /// row from the top left; after each character the pen moves right by its kerning value times
    /// the cell width. Characters missing from the table, or beyond the atlas's cells, are skipped.
    /// </summary>
    public class TextToTexture
    {
        private Font customFont;

        private int fontCountX;

        private int fontCountY;

        private PerCharacterKerning[] perCharacterKerning;

        /// <summary>
        /// RenderTextToTexture passes false for the last flag and no other value is used, so
        /// nothing depends on it.
        /// </summary>
        public TextToTexture(Font customFont, int fontCountX, int fontCountY, PerCharacterKerning[] perCharacterKerning, bool supportSpecialCharacters)
        {
            this.customFont = customFont;
            this.fontCountX = fontCountX;
            this.fontCountY = fontCountY;
            this.perCharacterKerning = perCharacterKerning;
        }

        /// <summary>
        /// A square texture, clear where nothing is written. posX and posY place the top left of
        /// the first line in pixels from the texture's top left, characterSize scales a cell, and
        /// each '\n' starts a line lineSpacing scaled cells lower.
        /// </summary>
        public Texture CreateTextToTexture(string text, int posX, int posY, int textureSize, float characterSize, float lineSpacing)
        {
            Color[] pixels = new Color[textureSize * textureSize];
            Texture2D atlas = null;
            if (this.customFont && this.customFont.material)
            {
                atlas = this.customFont.material.mainTexture as Texture2D;
            }
            if (atlas && text != null)
            {
                int cellWidth = atlas.width / this.fontCountX;
                int cellHeight = atlas.height / this.fontCountY;
                int glyphWidth = (int)(cellWidth * characterSize);
                int glyphHeight = (int)(cellHeight * characterSize);
                float penX = posX;
                float penY = posY;
                foreach (char c in text)
                {
                    if (c == '\n')
                    {
                        penX = posX;
                        penY += glyphHeight * lineSpacing;
                        continue;
                    }
                    int cell = this.FindCell(c);
                    if (cell < 0 || cell >= this.fontCountX * this.fontCountY)
                    {
                        continue;
                    }
                    // Texture rows count from the bottom: the cell's top row in the atlas, and the
                    // pen's row in the new texture.
                    int cellLeft = (cell % this.fontCountX) * cellWidth;
                    int cellTop = atlas.height - 1 - (cell / this.fontCountX) * cellHeight;
                    for (int y = 0; y < glyphHeight; y++)
                    {
                        for (int x = 0; x < glyphWidth; x++)
                        {
                            int tx = (int)penX + x;
                            int ty = textureSize - 1 - ((int)penY + y);
                            if (tx < 0 || tx >= textureSize || ty < 0 || ty >= textureSize)
                            {
                                continue;
                            }
                            Color colour = atlas.GetPixel(cellLeft + (int)(x / characterSize), cellTop - (int)(y / characterSize));
                            // Neighbouring characters may overlap; the more opaque pixel stays.
                            if (colour.a > pixels[ty * textureSize + tx].a)
                            {
                                pixels[ty * textureSize + tx] = colour;
                            }
                        }
                    }
                    penX += this.perCharacterKerning[cell].GetKerningValue() * glyphWidth;
                }
            }
            Texture2D texture = new Texture2D(textureSize, textureSize);
            texture.SetPixels(pixels);
            texture.Apply();
            return texture;
        }

        private int FindCell(char c)
        {
            for (int i = 0; i < this.perCharacterKerning.Length; i++)
            {
                if (this.perCharacterKerning[i].GetChar() == c)
                {
                    return i;
                }
            }
            return -1;
        }
    }
}
