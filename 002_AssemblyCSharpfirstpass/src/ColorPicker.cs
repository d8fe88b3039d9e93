using UnityEngine;

public class ColorPicker : MonoBehaviour {
    //Public variables      
    public Texture2D colorPicker;
	public GUIStyle style;
	public GUIStyle styleSample;
	public UITexture texColorPicker;
    public int ImageWidth = 100;
    public int ImageHeight = 100;
	private Vector3 localPos;

    void Start() 
    {
	}
	
    void Update()
    {
		// Maps the last touch from screen space into the picker texture's local space.
		Vector2 tpos = UICamera.lastTouchPosition;
		Vector3 mpos = new Vector3(tpos.x,tpos.y, 0f);
		Vector3 wpos = UICamera.mainCamera.ScreenToWorldPoint(mpos);
		localPos = texColorPicker.transform.worldToLocalMatrix.MultiplyPoint(wpos);
		if(Input.GetMouseButton(0)){
			Texture2D pickerTexture = texColorPicker.mainTexture as Texture2D;
			// The picker spans 430 by 62 local units, with v growing downward from a top-left
			// origin. Example: local (215, -31) gives u 0.5, v 0.5.
			float u = localPos.x/(430);
			if( u>=0 && u<=1 ){
				float v = -localPos.y/(62);
				if( v>=0 && v<=1 ){
					Color pickedColor = pickerTexture.GetPixelBilinear(u,-v);
					Singleton<GameState>.Instance.companyColor = pickedColor;
				}
			}
		}
		// Applied every frame, so the sprite follows companyColor even without a click.
		GetComponent<UISprite>().color = Singleton<GameState>.Instance.companyColor;
    }

	/// <summary>
	/// Maps 2048x1536 coordinates onto a 4:3 area of screen height. Example: on 1920x1080 the view
	/// is 1440 wide, and abs adds 240 to centre it.
	/// </summary>
	private Vector2 ConvertFromRetinaToActual(Vector2 v, bool abs)
	{
		// Works assuming the image is meant to fit within a screen of some default aspect ratio; taking into account that
		//  the device itself may actually be a different aspect ratio

		float actualWidth = Screen.width;
		float actualHeight = Screen.height;

		// could use a class member for this:
		float defaultViewWidth = actualHeight*4/3;
		float windowSpace = (actualWidth - defaultViewWidth)*0.5f;

		v.x = v.x/2048*actualHeight*4/3;
		if(abs)
			v.x = v.x + windowSpace;

		v.y = v.y/1536*actualHeight;

		return v;
	}

    void OnGUI() 
    {
    }
}
