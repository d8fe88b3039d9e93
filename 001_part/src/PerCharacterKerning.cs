/*
 * Pairs a single character, held as a one-character string, with a float kerning value; the class
 * is serializable so Unity can store it as inspector data.
 */
using UnityEngine;

[System.Serializable]
public class PerCharacterKerning
{
    public float Second;
    public string First = string.Empty;
	
	public PerCharacterKerning(string character, float kerning) {
		this.First = character;
		this.Second = kerning;
	}
	
	public PerCharacterKerning(char character, float kerning) {
		this.First = string.Empty + character;
		this.Second = kerning;
	}
	 
	 public char GetChar() {
	 	return this.First[0];
	 }
	 
	 public float GetKerningValue() {
		return this.Second;
	 }
}
