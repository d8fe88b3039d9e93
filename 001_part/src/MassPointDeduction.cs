/*
 * Puts a PointDeduction on each object in deductionColliders at Start. Each gets its penalty, its
 * count and the colliders of every Vehicle-tagged object. FirstIteration is set on them, so they
 * keep these values instead of passing them on.
 */
using UnityEngine;

public class MassPointDeduction : MonoBehaviour {

	public GameObject[] deductionColliders;
	public float[] deductionInPoint;
	public int[] timesYouCanDeduct;

	void Start () {
		// A one-entry array is spread to every collider: {50} with three colliders becomes {50,
		// 50, 50}. Any other length is used as given and needs an entry per collider.
		if(deductionInPoint.Length == 1){
			float temp = deductionInPoint[0];
			deductionInPoint = new float[deductionColliders.Length];
			for(int i = 0; i < deductionColliders.Length; i++){
				deductionInPoint[i] = temp;
			}
		}
		if(timesYouCanDeduct.Length == 1){
			int temp = timesYouCanDeduct[0];
			timesYouCanDeduct = new int[deductionColliders.Length];
			for(int i = 0; i < timesYouCanDeduct.Length; i++){
				timesYouCanDeduct[i] = temp;
			}
		}

		int count = 0;
		foreach(GameObject point in deductionColliders){
			PointDeduction pd = point.AddComponent<PointDeduction>();
			pd.deductionInPoint = deductionInPoint[count];
			pd.timesYouCanDeduct = timesYouCanDeduct[count];
			pd.FirstIteration = true;
			pd.ViechelColiders = FindCollidersWithTag("Vehicle");
			count++;
		}
	}

	/// <summary>
	/// Gathers the colliders under every object with the tag into one array, trimmed to the exact
	/// count.
	/// </summary>
	private Collider[] FindCollidersWithTag(string Tag){
		GameObject[] taggedObjects = GameObject.FindGameObjectsWithTag(Tag);
		// Starts with room for 500 colliders and doubles when full.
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
		
		// The count stops at the first empty slot, so RetCols holds exactly the colliders stored
		// above.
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
