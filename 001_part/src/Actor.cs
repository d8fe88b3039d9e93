/*
 * Lets the actor enter a vehicle. SendEnterMsg stores the VehicleSelectionTrigger it is given and
 * sets CloseToEnter, and Update calls that trigger's EnterVehicle when Enter, keypad Enter or
 * joystick button 0 is pressed while AllowedToEnter holds. The enter prompt under the UI root is
 * shown only while a vehicle is near and entry is allowed. The actor can also be placed at a spawn
 * transform, lifted onto ground found by a sphere cast.
 */
using UnityEngine;

public class Actor : MonoBehaviour {
	
	bool _allowedToEnter = false;
	
	VehicleSelectionTrigger NearbyVehicle;
	private Transform objPopupEnterVehicle;
	
	public Transform SpawnTransform{ get; set; }
	
	public bool CloseToEnter { get; set; }
	
	public bool AllowedToEnter
	{
		get {
			return _allowedToEnter;
		}
		// Enabling entry shows the prompt only if a vehicle is already near, and disabling entry
		// always hides it.
		set {
			_allowedToEnter = value;
			if(_allowedToEnter)
			{
				if( NearbyVehicle != null && CloseToEnter && objPopupEnterVehicle) objPopupEnterVehicle.gameObject.SetActive(true);
			}
			else
			{
				if(objPopupEnterVehicle) objPopupEnterVehicle.gameObject.SetActive(false);
			}
		}
	}
	
	protected virtual void Start () 
	{
		SpawnTransform = transform;
		GameObject uiRoot = GameObject.Find("UI Root");
		if(uiRoot)
		{
			this.objPopupEnterVehicle = uiRoot.transform.Find("Camera/PopupEnterVehicle");
		}
		AllowedToEnter = true;	//对话结束后应该主动再次设置
	}
	
	// Update is called once per frame
	void Update () 
	{
		if(CloseToEnter && AllowedToEnter)
		{
			if(Input.GetKeyDown(KeyCode.Return) || Input.GetKeyDown(KeyCode.KeypadEnter) || Input.GetKeyDown(KeyCode.JoystickButton0) )
			{
				if(NearbyVehicle != null)
				{
					NearbyVehicle.EnterVehicle(this);
					CloseToEnter = false;
					
					if(objPopupEnterVehicle) objPopupEnterVehicle.gameObject.SetActive(false);
				}
			}
		}
	}
	
	public void SpawnPlayerAtPosition(Vector3 pos, Quaternion rot)
	{
		transform.position = pos;
		transform.rotation = rot;
	}
	
	
	//在Y轴方向做射线检测，让可能自动不在地板上的情况得以修正
	public void SpawnPlayerAtLastEntrance()
	{
		if(SpawnTransform)
		{
			Vector3 pos = SpawnTransform.position;
			Ray ray = new Ray(pos + Vector3.up * 100, Vector3.down);
			RaycastHit[] hits = Physics.SphereCastAll(ray, 0.5f);
			foreach(RaycastHit hit in hits)
			{
				// Keeps the highest hit plus 1 unit and never lowers the spawn point: a spawn at y
				// 2 with hits at 0.5 and 3 ends at y 4.
				if(hit.point.y + 1 > pos.y)
				{
					pos.y = hit.point.y + 1;
				}
			}
			
			transform.position = pos;
			transform.rotation = SpawnTransform.rotation;
		}
	}
	
	#region 近物接触检测
	
	//此处靠的是碰撞检测；若使用Input检测，要自己计算到各触发体到距离，类似VehicleSelectionTrigger中的CheckIsClosest()
	public void SendEnterMsg(VehicleSelectionTrigger selc)
	{
		NearbyVehicle = selc;
		if(selc != null)
		{
			CloseToEnter = true;
			
			if(objPopupEnterVehicle && AllowedToEnter) 
			{
				objPopupEnterVehicle.gameObject.SetActive(true);
			}
		}
		else
		{
			CloseToEnter = false;
			
			if(objPopupEnterVehicle) objPopupEnterVehicle.gameObject.SetActive(false);
		}
	}
	
	#endregion
	
}
