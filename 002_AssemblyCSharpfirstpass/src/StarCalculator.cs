/*
 * Hides every star object, then shows the first N, where N is the star count of the current job
 * when enabled or of a given mission.
 */
using UnityEngine;

public class StarCalculator : MonoBehaviour
{
	
	private void OnEnable()
	{
		if (!this.NotLevelBreafing)
		{
			foreach (GameObject star in this.Stars)
			{
				star.SetActive(false);
			}
			// With no current job, all stars stay hidden.
			if (Singleton<GameState>.Instance.current_job == null)
			{
				return;
			}
			for (int i = 1; i <= Singleton<GameState>.Instance.current_job.num_stars; i++)
			{
				this.Stars[i - 1].SetActive(true);
			}
		}
	}

	
	public void CalcStars(string LevelName, Mission m)
	{
		foreach (GameObject star in this.Stars)
		{
			star.SetActive(false);
		}
		// num_stars must not exceed Stars.Length.
		for (int i = 0; i < m.num_stars; i++)
		{
			this.Stars[i].SetActive(true);
		}
	}

	
	public GameObject[] Stars;

	
	public bool NotLevelBreafing;
}
