/*
 * Lets a controller or joystick move between mission buttons spread over four horizontally
 * scrolled regions of a city map, and keeps the scroll view centered on the region of whichever
 * mission is selected. Each frame, Update finds the region nearest the view's center, shows or
 * hides the previous and next buttons, and reads a debounced stick direction from
 * GetJoystickMoveDir. When a mission in another region is selected, it scrolls one region per
 * frame toward it. OnEnable and OnSelectMap pick a starting mission from the current job. The top
 * buttons and the quit button hand focus down or up to a mission in the centered region.
 */
using UnityEngine;

public class CityScrollController : MonoBehaviour {

	public Transform[] pivotRegions;
	public Transform btnPrev;
	public Transform btnNext;
	/// <summary>
	/// Axis values from the previous frame, used to spot the moment the stick leaves or returns to
	/// zero.
	/// </summary>
	private float last_joymove_x=0.0f;
	private float last_joymove_y=0.0f;
	/// <summary>
	/// Selection seen in the previous frame; when it changes, Update drops any pending direction.
	/// </summary>
	private GameObject objPrevButton=null;
	private enum JoystickDir { NONE, LEFT, RIGHT, UP, DOWN };
	/// <summary>
	/// Direction latched when the stick is pushed and reported only when it is released.
	/// </summary>
	private JoystickDir dirPending=JoystickDir.NONE;

	/// <summary>
	/// Picks the pivot closest to the panel's center by squared distance, which orders the same as
	/// true distance without a square root; returns -1 if pivotRegions is empty.
	/// </summary>
	int FindCurrentRegion () {
		Vector3[] panelCorners = GetComponent<UIScrollView>() .panel.worldCorners;
        Vector3 centerPanel = (panelCorners[2] + panelCorners[0]) / 2; //obtenemos el punto central de la vista del scrollview

		float min_dist = float.MaxValue;
		int min_i = -1;

        for (int i = 0; i < pivotRegions.Length; i++)
        {
        	Transform pivot = pivotRegions[i];

        	float curr_dist = Vector3.SqrMagnitude(pivot.position - centerPanel);

        	if (curr_dist < min_dist){
        		min_dist = curr_dist;
        		min_i = i;
        	}
        }

        return min_i;
	}

	/// <summary>
	/// Maps a scene name to its region suffix by substring; e.g. "MISSION_M3" gives "M", and a name
	/// with no match falls back to "S".
	/// </summary>
	string GetRegionName (string job_name) {
		if (job_name.Contains("_S")) {
			return "S";		
		}else if (job_name.Contains("_M")) {
			return "M";		
		}else if (job_name.Contains("_L")) {
			return "L";		
		}else if (job_name.Contains("_XL")) {
			return "XL";		
		}else{
			return "S";
		}
	}

	void OnEnable () {

		// With mouse or touch input nothing is preselected.
		if (UICamera.currentScheme != UICamera.ControlScheme.Controller){
			return;
		}


		Transform objSel=null;

		// With no current job, the first small-region mission is selected; otherwise the job's
		// scene name is the child's name under its region's World_ node.
		if (Singleton<GameState>.Instance.current_job == null) {
			objSel = transform.Find ("World_S/MISSION_S1");
		} else {
			string job_name = Singleton<GameState>.Instance.current_job.scene;
			objSel = transform.Find ("World_" + GetRegionName(job_name) +"/" + job_name);
		}
		
		Debug.Log ("ONEnable: " + objSel.gameObject.name);
		UICamera.currentScheme = UICamera.ControlScheme.Controller;
			UICamera.selectedObject = objSel.gameObject;
	}

	/// <summary>
	/// Static entry that finds the level map's scroll view under "UI Root" and reruns its OnEnable
	/// selection; does nothing if "UI Root" is not found.
	/// </summary>
	public static void OnSelectMap () {
		GameObject uiRoot = GameObject.Find ("UI Root");
		if (uiRoot) {
			Transform panelCity = uiRoot.transform.Find("Camera/LevelMap/Scroll View");
			CityScrollController scrollController = panelCity.GetComponent<CityScrollController>();
			scrollController.OnEnable();
		}
		
	}

	public void MoveToNextRegion () {		
		int currRegion = FindCurrentRegion();

		// Steps only up to index 3, so pivotRegions needs at least four entries.
		if (currRegion>=0 && currRegion<3) {
			Transform nextRegion = pivotRegions[currRegion+1];
			
			GetComponent<UICenterOnChild>().CenterOn(nextRegion);
		}
	}

	public void MoveToPrevRegion () {
		int currRegion = FindCurrentRegion();
		if (currRegion>=0 && currRegion>0) {
			
			Transform nextRegion = pivotRegions[currRegion-1];
			
			GetComponent<UICenterOnChild>().CenterOn(nextRegion);
		}
	}

	/// <summary>
	/// Vertical entry points: from_bottom picks the region's lower mission, otherwise the upper
	/// one; regions outside 0–3 give an empty name.
	/// </summary>
	string GetTopMissionInRegion (int region,bool from_bottom) {

		switch (region) {
		case 0:
			return from_bottom ? "World_S/MISSION_S5" : "World_S/MISSION_S2";
		case 1:
			return from_bottom ? "World_M/MISSION_M5" : "World_M/MISSION_M2";
		case 2:
			return from_bottom ? "World_L/MISSION_L5" : "World_L/MISSION_L2";
		case 3:
			return from_bottom ? "World_XL/MISSION_XL4" : "World_XL/MISSION_XL2";
		default:
			return string.Empty;
		}
	}

	string GetFirstMissionInRegion (int region,bool from_right) {

		switch (region) {
		case 0:
			return from_right ? "World_S/MISSION_S8" : "World_S/MISSION_S2";
		case 1:
			return from_right ? "World_M/MISSION_M3" : "World_M/MISSION_M9";
		case 2:
			return from_right ? "World_L/MISSION_L8" : "World_L/MISSION_L7";
		case 3:
			return from_right ? "World_XL/MISSION_XL3" : "World_XL/MISSION_XL2";
		default:
			return string.Empty;
		}

	}

	/// <summary>
	/// NONE leaves objName empty; returns null when Find locates no child.
	/// </summary>
	GameObject GetFirstMissionObjInRegionFromDir (int region, JoystickDir dir) {
		string objName=string.Empty;
		switch (dir) {
			case JoystickDir.LEFT:
				objName = GetFirstMissionInRegion (region,false);		
				break;
			case JoystickDir.RIGHT:
				objName = GetFirstMissionInRegion (region,true);		
				break;
			case JoystickDir.UP:
				objName = GetTopMissionInRegion (region,false);		
				break;
			case JoystickDir.DOWN:
				objName = GetTopMissionInRegion (region,true);		
				break;
		}
		Transform objSel=transform.Find (objName);
		return objSel ? objSel.gameObject : null;
	}

	/// <summary>
	/// Reports a direction once per flick, on release. For x values 0, 0.8, 0.5, 0: the second
	/// frame latches RIGHT because the previous x was 0, the fourth sees previous x 0.5 become 0
	/// and returns RIGHT. The axis with the larger magnitude decides which one is checked.
	/// </summary>
	JoystickDir GetJoystickMoveDir () {
		float delta_x = Input.GetAxis("Horizontal"); 
		float delta_y = Input.GetAxis("Vertical"); 

		if (Mathf.Abs(delta_x) > Mathf.Abs(delta_y)) {

			if (delta_x!=0 && last_joymove_x==0) {

				if (delta_x<0) {
					dirPending = JoystickDir.LEFT;
				}
				if (delta_x>0) {
					dirPending = JoystickDir.RIGHT;
				}
			}			
		}else{
			if (delta_y!=0 && last_joymove_y==0) {
				
				if (delta_y<0) {
					dirPending = JoystickDir.DOWN;
				}
				if (delta_y>0) {
					dirPending = JoystickDir.UP;
				}
			}
		}



		JoystickDir dir=JoystickDir.NONE;
		if (dirPending!=JoystickDir.NONE) {
			// Release is judged on the axis that dominated the previous frame, and the direction
			// must match the sign that was held.
			if (Mathf.Abs (last_joymove_x) > Mathf.Abs (last_joymove_y)) {
				if (last_joymove_x != 0 && delta_x==0) {
					//movread en X y solto despues .. mover
					if (last_joymove_x<0 && dirPending == JoystickDir.LEFT) {
						dir = JoystickDir.LEFT;
					}
					if (last_joymove_x>0 && dirPending == JoystickDir.RIGHT) {
						dir = JoystickDir.RIGHT;
					}
				}			
			}else{
				if (last_joymove_y != 0 && delta_y==0) {
					//movread en Y y solto despues .. mover
					if (last_joymove_y<0 && dirPending == JoystickDir.DOWN) {
						dir = JoystickDir.DOWN;
					}
					if (last_joymove_y>0 && dirPending == JoystickDir.UP) {
						dir = JoystickDir.UP;
					}
				}
			}
		}

		last_joymove_x = delta_x;
		last_joymove_y = delta_y;
		
		return dir;
	}

	void Update () {
		int currRegion = FindCurrentRegion();

		btnPrev.gameObject.SetActive (currRegion>0);
		// Region indices run from 0 to 3, so the next button hides on the last one.
		btnNext.gameObject.SetActive (currRegion<3);

		JoystickDir dir = GetJoystickMoveDir();

		GameObject currSel = UICamera.selectedObject;

		if (currSel!=objPrevButton) {
			dirPending=JoystickDir.NONE;
		}

		// If nothing is selected and NGUI has nothing queued, the job's mission is selected again.
		if (currSel==null) {
			if(UICamera.GetNextSelection()==null) {				
				OnEnable();
			}
		}

		if (currSel) {
			if (currSel.name.Contains ("MISSION_")) {
				// The region index comes from the name; "_XL" is checked after "_L" so it
				// overrides it.
				int nextRegion = 0;

				if (currSel.name.Contains ("_M")) {
					nextRegion = 1;
				}

				if (currSel.name.Contains ("_L")) {
					nextRegion = 2;				
				}

				if (currSel.name.Contains ("_XL")) {
					nextRegion = 3;
				}

				// Scrolls one region per frame until the centered region matches the selected
				// mission's region.
				if (nextRegion < currRegion) {
					MoveToPrevRegion();
				}
				if (nextRegion > currRegion) {
					MoveToNextRegion();
				}
			}

			if (currSel.name == "btn_HomeBase" || currSel.name == "btn_Shop" || currSel.name == "btn_Settings") {			
				if (dir == JoystickDir.DOWN) {	
						UICamera.currentScheme = UICamera.ControlScheme.Controller;
						// Asking for UP yields the region's upper mission, the one nearest these
						// buttons.
						UICamera.selectedObject = GetFirstMissionObjInRegionFromDir (currRegion,JoystickDir.UP);							
				}
			}

			if (currSel.name == "btn_Quit") {
				if (dir == JoystickDir.UP) {
						UICamera.currentScheme = UICamera.ControlScheme.Controller;
						UICamera.selectedObject = GetFirstMissionObjInRegionFromDir (currRegion,JoystickDir.DOWN);
				}
			}
				



		}

		objPrevButton = currSel;
	}
}
