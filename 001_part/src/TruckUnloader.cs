/*
 * Empties a loaded truck that drives into this trigger, behind a camera fade. OnTriggerEnter, or
 * OnTriggerStay via truckInTrigger, finds the truck's MeshDepositor and Vehicle and starts the
 * sequence with input disabled. Update then steps through the TurnState machine: fade out,
 * optionally turn the truck 180 degrees while time is frozen, then fade in. Each emptied load is
 * added to UnloadedAmount.
 */
using UnityEngine;

public class TruckUnloader : Restriction
{	
	public float fadeTime = 2;
	
	private TurnState turnState;
	
	MeshDepositor meshDepositor;
	
	private float time;
	private float timeScale;
	
	private int currentCounter;
	private int maxCount = 20;
	
	private Vehicle vehicle;

	private bool truckInTrigger;
	
	public float UnloadedAmount
	{
		get;
		set;
	}
	
	private enum TurnState
	{
		NONE,
		SHOULD_START,
		FADE_OUT,
		FADE_IN,
		SHOULD_TURN,
		TURN,
	}
	
	protected override void Start()
	{
		UnloadedAmount = 0;
		
		base.Start();
	}
	
	protected override void Update(){
		
		switch(turnState)
		{
		case TurnState.SHOULD_START:
			CameraFade.StartAlphaFade(Color.black, false, fadeTime/2f);
			turnState = TurnState.FADE_OUT;
			time = Time.time;
			break;
			
		case TurnState.FADE_OUT:
			// Waits two seconds of game time after the fade starts. A truck more than 90 degrees
			// off the first child's forward direction is only emptied; otherwise it is emptied and
			// turned around.
			if(Time.time - time > 2f)
			{
				if(Mathf.Abs(GetEnteringAngle()) > Mathf.PI/2f)
					turnState = TurnState.FADE_IN;
				else
				{
					turnState = TurnState.SHOULD_TURN;
					time = 0;
				}
			}
			break;
			
		case TurnState.SHOULD_TURN:
			EmptyTruck();
			TurnTruck();
			
			turnState = TurnState.TURN;
			break;
		
		case TurnState.TURN:
			// Counted in frames rather than seconds because Time.timeScale is 0 here; after 20
			// Update calls the saved time scale is restored.
			currentCounter++;
			if(currentCounter >= maxCount)
			{
				currentCounter = 0;
				turnState = TurnState.FADE_IN;
				Time.timeScale = timeScale;
			}
			break;
			
		case TurnState.FADE_IN:
			EmptyTruck();
			CameraFade.StartAlphaFade(Color.black, true, fadeTime/2f);
			turnState = TurnState.NONE;
			break;
			
		case TurnState.NONE:
			// Input is handed back on every idle frame, then taken again if a loaded truck is
			// still inside the trigger.
			if(vehicle)
				vehicle.CanRecieveInput = true;
			
			if(truckInTrigger)
				if(meshDepositor && vehicle && vehicle.enabled && meshDepositor.GetLoadedAmount() > 0f && turnState == TurnState.NONE)
				{
					vehicle.CanRecieveInput = false;
					turnState = TurnState.SHOULD_START;
				}
			break;
		}
	}
	
	private void TurnTruck()
	{
		timeScale = Time.timeScale;
		Time.timeScale = 0;
		
		if(meshDepositor)
		{
			Transform currentUnderCarriage = null;
			if(meshDepositor.gameObject.transform.parent)
			{
				currentUnderCarriage = meshDepositor.gameObject.transform.parent.Find("ANM_UnderCarriage");
			}
			
			meshDepositor.gameObject.transform.Rotate(0,180,0,Space.Self);
			
			if(currentUnderCarriage)	
			{
				currentUnderCarriage.Rotate(0,180,0,Space.Self);
			}
		}
	}
	
	void OnTriggerEnter(Collider c)
	{
		if(c.gameObject.tag == "Truck" && turnState == TurnState.NONE)
		{
			GameObject parent = c.gameObject;
			while(parent != null)
			{
				if(parent.tag == "Vehicle")
				{
					meshDepositor = parent.GetComponent<MeshDepositor>();
					vehicle = parent.GetComponent<Vehicle>();
					break;
				}
	
				if(parent.transform.parent)
				{
					parent = parent.transform.parent.gameObject;
				}
				else
				{
					// If no ancestor is tagged Vehicle, the components are searched for below the
					// root instead.
					meshDepositor = parent.GetComponentInChildren<MeshDepositor>();
					vehicle = parent.GetComponentInChildren<Vehicle>();
					break;
				}
			}

			if(meshDepositor && vehicle && vehicle.enabled && meshDepositor.GetLoadedAmount() > 0f && turnState == TurnState.NONE)
			{
				vehicle.CanRecieveInput = false;
				turnState = TurnState.SHOULD_START;
			}
		}
	}
	
	void OnTriggerStay(Collider c)
	{
		if(c.gameObject.tag == "Truck" && turnState == TurnState.NONE)
			truckInTrigger = true;
	}
	
	void OnTriggerExit(Collider c)
	{
		if(c.gameObject.tag == "Truck")
			truckInTrigger = false;
	}
	
	private void EmptyTruck()
	{
		UnloadedAmount += meshDepositor.GetLoadedAmount();
		
		if(meshDepositor)
			meshDepositor.SetLoadedAmount(0, -1f);
	}
	
	private float GetEnteringAngle()
	{
		if(meshDepositor)
		{
			Transform firstChild = transform.GetChild(0);
			if(firstChild)
			{
				Vector3 vectorTruck = meshDepositor.gameObject.transform.forward;
				
				float dot = Vector3.Dot(vectorTruck, firstChild.forward);
				// Transform.forward vectors are unit length, so this is the angle between the two
				// directions: facing the same way gives Acos(1) = 0, and facing the opposite way
				// gives Acos(-1) = π.
				float angle = Mathf.Acos(dot/vectorTruck.magnitude);
				
				return angle;
			}
		}
		
		return 0;
	}
}
