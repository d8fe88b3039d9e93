using UnityEngine;

/*
 * 	Derives from Restriction in order to manage things such as max depth,
 * 	min height, and fill type as the player progresses through the game.
 */

public class DigRestriction : Restriction
{
	private string TaskType { get; set; } // The current do dig for according to the current job

	public int subtask = -1;

	public float minDepth; // The minimum depth barrier when digging

	public float maxDepth; // The maximum depth barrier when digging

	public float minHeight; // The minimum height for filling ground

	public float maxHeight; // The maximum height for filling ground

	private float filling; // Using the same shader for both digging and filling and this is the additional uniform, 1 for filling, -1 for digging, 0 if neither is the current job subtask

    public float wantedFillMaterialHeight = -1;

    private float planing = -1; // is the player currently planning
										// 1 for planing, -1 for anything else

	protected override void Start()
	{
		GameHandler.OnDigAreaChanged += OnDigAreaChanged;
		
		base.Start();
	}
	
	protected override void Update()
	{
		if(newDigAreaSet)
		{
			NewDigAreaSet();
		}

		base.Update();

		// An empty type means no open dig, fill or plane subtask, which clears the shader to
		// neither mode.
		string type = string.Empty;
		int i = 0;

		if(Singleton<GameState>.Instance.current_job != null)
		{
			foreach(Mission.Task task in Singleton<GameState>.Instance.current_job.subtasks)
			{
				if(task.type == "digging" || task.type == "filling" || task.type == "planing")
				{
					if(!Singleton<GameState>.Instance.is_task_complete[i] && Singleton<GameState>.Instance.is_task_unlocked[i])
					{
						type = task.type;
						break;
					}
				}

				i++;
			}
		}

		// While the tracked subtask lies beyond the first open one, the shader uniforms are left
		// alone.
		if(subtask > i)
		{
			return;
		}
		
		// Uniforms are only rewritten when the open task type changes, not every frame.
		if(Singleton<GameState>.Instance.current_job != null && TaskType != type && digArea)
		{
			TaskType = type;
			
			float min = 0;
			float max = 0;

			if(TaskType == "digging")
			{
				min = minDepth;
				max = maxDepth;
				filling = -1;
			}
			else if(TaskType == "filling" || TaskType == "planing")
			{
				min = minHeight;
				max = maxHeight;
				filling = 1;
			}
			else
			{
				filling = 0;
			}

			digArea.renderer.material.SetFloat("_MinDepth", min);
			digArea.renderer.material.SetFloat("_MaxDepth", max);
			digArea.renderer.material.SetFloat("_Filling", filling);

			// Planing uses the fill limits above but also sets its own flag of 1, otherwise -1.
			planing = TaskType == "planing" ? 1 : -1;

			digArea.renderer.material.SetFloat("_Planing", planing);
		}
	}

	private void OnDigAreaChanged(DigArea newDigArea)
	{
		// Can pass null, because level may not have a dig area defined
		if(!newDigArea)
		{
			return;
		}

		digArea = newDigArea;
		
		newDigAreaSet = true;
	}
	
	private void NewDigAreaSet()
	{
		// Only want to switch on the dig area if we're near it, so we can keep
		// the same model for multiple mission types
		Bounds bounds = digArea.gameObject.renderer.bounds;
		// Height is widened to 20 so a machine above or below the visible mesh still counts as
		// inside it.
		bounds.extents = new Vector3(bounds.extents.x, 20f, bounds.extents.z);

		if(!bounds.Contains(transform.position))
		{
			return;
		}
		
		digArea.renderer.material.SetFloat("_ShowHighlights", digArea.showHighlights ? 1f : 0f);
	}
	/// <summary>
	/// Unsubscribes so the static event holds no reference to a destroyed component.
	/// </summary>
	protected override void OnDestroy() {
		GameHandler.OnDigAreaChanged -= OnDigAreaChanged;
	}
};
