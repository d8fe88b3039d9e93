/*
 * Takes money each time a vehicle collider enters this trigger, at most once per visit. A
 * component whose FirstIteration is false copies its settings onto a new PointDeduction on
 * deductionColider at Start and removes itself. The copy, marked FirstIteration, holds the Vehicle
 * collider list. A listed collider entering subtracts deductionInPoint and locks. The same
 * collider leaving unlocks it while timesYouCanDeduct allows.
 */
using UnityEngine;

public class PointDeduction : MonoBehaviour {

	public GameObject deductionColider;
	public float deductionInPoint;
	public int timesYouCanDeduct;

	private Collider HitCollider;
	private float lastHit;
	private bool DeductionDone;

	void Start () {
		if(!FirstIteration){
			PointDeduction pd = deductionColider.AddComponent<PointDeduction>();
			pd.deductionInPoint = deductionInPoint;
			pd.timesYouCanDeduct = timesYouCanDeduct;
			pd.FirstIteration = true;
			pd.ViechelColiders = FindCollidersWithTag("Vehicle");
			Destroy(this);
		}
	}
	
	void OnTriggerEnter(Collider other){
		foreach(Collider vehicleCollider in ViechelColiders){
			if( other == vehicleCollider){
				if(!DeductionDone){
					// The cast truncates: a deduction of 12.7 takes 12.
					Singleton<GameState>.Instance.money -= (int)deductionInPoint;
					DeductionDone = true;
					HitCollider = vehicleCollider;
				}
			}
		}
	}

	void OnTriggerExit(Collider other){
		if(other == HitCollider){
			if(DeductionDone){
				// A positive count allows that many more deductions after the first: 2 gives three
				// in all. A negative count always unlocks, and 0 stays locked after the first.
				if(timesYouCanDeduct > 0){
					DeductionDone = false;
					timesYouCanDeduct--;
				}else if(timesYouCanDeduct < 0){
					DeductionDone = false;
				}
			}
		}
	}

	public bool FirstIteration {get;set;}
	public Collider[] ViechelColiders {get;set;}

	/// <summary>
	/// Same collider gathering as in MassPointDeduction, giving the exact list of Vehicle
	/// colliders.
	/// </summary>
	private Collider[] FindCollidersWithTag(string Tag){
		GameObject[] taggedObjects = GameObject.FindGameObjectsWithTag(Tag);
		Collider[] tempCOL = new Collider[500];
		
		int count = 0;
		
		foreach(GameObject tagged in taggedObjects){
			Collider[] allCols = tagged.GetComponentsInChildren<Collider>();
			foreach(Collider col in allCols){
				if(count == tempCOL.Length)
					System.Array.Resize(ref tempCOL, count * 2);
				tempCOL[count] = col;
				count++;
			}
		}
		
		count = 0;
		foreach(Collider col in tempCOL){
			if(col != null)
				count++;
			else
				break;
		}
		
		Collider[] RetCols = new Collider[count];
		
		count = 0;
		foreach(Collider col in tempCOL){
			if(col != null)				
				RetCols[count] = col;
			else
				break;
			count++;
		}
		
		return RetCols;
	}

}
