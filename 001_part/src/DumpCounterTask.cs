/*
 * While a job is running and the subtask's progress is at most 100, this writes the dump counter's
 * amount each frame as a floored percentage of completionAmount, clamped to 0..100. For example,
 * an amount of 30 against 40 gives 75. A completionAmount of zero or less gives 100.
 */
using UnityEngine;

public class DumpCounterTask : MonoBehaviour {
	[SerializeField]
	private DumpCounter dumpCounter;
	[SerializeField]
	private float completionAmount;
	[SerializeField]
	private int subtask;

	// Use this for initialization
	void Start () {
	
	}
	
	// Update is called once per frame
	void Update () {
		if(Singleton<GameState>.Instance.current_job != null && Singleton<GameState>.Instance.task_progress[subtask] <= 100){
			int percent;
			if(completionAmount <= 0){
				percent = 100;
			}else{
				percent = (int)Mathf.Floor( (dumpCounter.GetAmount() / completionAmount)*100 );
				percent = Mathf.Clamp(percent, 0, 100);
			}
				
			
				Singleton<GameState>.Instance.task_progress[subtask] = percent;
		}
	}
}
