/// <summary>
/// Holds one flag, false at start; GameState keeps an instance of it as GuiInfo.
/// </summary>
public class GUIInfo
{
	public bool AppearPopUp = false;
}
