/*
 * Builds mission records from parsed JSON dictionaries, including their subtasks, and keeps
 * economy settings as static fields shared by all missions. ReadEconomy has to run before
 * constructing missions that lack a payout, since their pay is derived from those statics and from
 * a static counter that the constructor raises for each mission. The minHeight setter unlocks
 * depth achievements as the recorded lowest point crosses set depths.
 */
using UnityEngine;
using System.Collections.Generic;
using System;
using Random = UnityEngine.Random;

public class Mission {
	public string scene;
	public int payout;
	public string category;
	public float time_bonus;
	public float time_limit;
	public float mess_dump;
	public float mess_dig;
	public Task[] subtasks;
	public string required_tools;
	public Texture tex_image;
	public string unlocked_by;
	public string diploma;
	public string[] UsableVehicles;
	public bool is_unlocked;
	public int num_previous_completions;
	public int num_stars;

	public static int num_WFH_missions = 0;
	public static float currency_scale;
	public static float WFH_pay_base;
	public static float WFH_pay_stepup;
	
	
	public float maxHeight {
        get { return _maxHeight; }
        set {
			float last_value = _maxHeight;
            _maxHeight = value;
        }
    }

    public float minHeight {
        get { return _minHeight; }
        set {
			float last_value = _minHeight;
            _minHeight = value;
            // Each achievement fires only when its threshold is crossed downward; starting from
            // positive infinity, a first value of -6 unlocks the 1 m and 5 m ones together.
            if (last_value > -1 && _minHeight <= -1) {
                Singleton<GameState>.Instance.UnlockAchievementIfNotAlready(AchievementID.ACHIEVEMENT_1M_DEEP_HOLE);
            }
            if (last_value > -5 && _minHeight <= -5) {
                Singleton<GameState>.Instance.UnlockAchievementIfNotAlready(AchievementID.ACHIEVEMENT_5M_DEEP_HOLE);
            }
            if (last_value > -10 && _minHeight <= -10) {
                Singleton<GameState>.Instance.UnlockAchievementIfNotAlready(AchievementID.ACHIEVEMENT_10M_DEEP_HOLE);
            }
            Debug.Log("minHeight = " + _minHeight);
        }
    }
	private float _maxHeight = float.NegativeInfinity;
	private float _minHeight = float.PositiveInfinity;

	private string popup_msg = string.Empty;
	private float popup_msg_timer;
	private Rect popup_msg_rect;
	private int popup_msg_id;


	/// <summary>
	/// JSON numbers arrive as double or long; any other type gives 0, and a null argument throws
	/// when GetType is called.
	/// </summary>
	public static float ConvertObjectToFloat(object obj) {
		if (obj.GetType() == typeof(double)) { return (float) (double) obj; }
		if (obj.GetType() == typeof(long)) { return (long) obj; }
		return 0;
	}

	public static Mission FindJobBySceneName(string job_scene_name, List<Mission> jobs) {
		// Compares in upper case so matching ignores case; List.Find returns null when nothing
		// matches.
		return jobs.Find(job => job.scene.ToUpper() == job_scene_name.ToUpper());
	}

	/* convert the items read from json, defining economic status, to local, workable member vars for these things */
	public static void ReadEconomy(Dictionary<string, object> dict) {
		// A missing key throws KeyNotFoundException.
		currency_scale =		ConvertObjectToFloat(dict["currency_scale"]);
		WFH_pay_base =			ConvertObjectToFloat(dict["WFH_pay_base"]);
		WFH_pay_stepup =		ConvertObjectToFloat(dict["WFH_pay_stepup"]);
	}

	
	
	private enum JobCategory {
		JOB_TUTORIAL, JOB_WORK_FOR_HIRE, JOB_ENTERPRISE, JOB_HOME_EXPANSION
	}

	public class TaskType {
		public string name;
	}

	private class Location {
		public string address;
		public Vector2 coordinates;
	}

	public class Task {
		public string description;
		public string type;
		public bool sequential;

		public Task(Dictionary<string, object> dict) {
			type = dict["type"] as string;
			description = dict["description"] as string;
			if (dict.ContainsKey("sequential")) {
				float val = ConvertObjectToFloat(dict["sequential"]);
				// Any number above 0.5 means true; a missing key leaves the default false.
				sequential = val > 0.5 ? true : false;
			}
		}
	}

	public Mission(Dictionary<string, object> dict) {
		scene = string.Empty;
		if (dict.ContainsKey("scene")) {
			scene = dict["scene"] as string;
		}

		category = "WFH";
		// The counter grows with every Mission built, so a computed payout depends on construction
		// order.
		num_WFH_missions++;

		if (dict.ContainsKey("payout")) {
			payout = (int) ConvertObjectToFloat(dict["payout"]);
		} else {
			// Example: scale 1, base 1000 and stepup 1.1 give the third mission floor(1000 *
			// 1.331) = 1331.
			payout = (int) Mathf.Floor(currency_scale * WFH_pay_base * Mathf.Pow(WFH_pay_stepup, num_WFH_missions));
		}

		// Resources.Load returns null when no asset sits at that path, leaving tex_image null.
		tex_image = Resources.Load("interface/img_" + scene) as Texture;

		time_bonus =			ConvertObjectToFloat(dict["time_bonus"]);
		time_limit =			ConvertObjectToFloat(dict["time_limit"]);
		required_tools =		dict["required_tools"] as string;
		diploma = 				dict["diploma"] as string;
	
		List<object> _subtasks = dict["subtasks"] as List<object>;
		subtasks = new Task[_subtasks.Count];
		for (int i=0; i<_subtasks.Count; i++) {
			subtasks[i] = new Task(_subtasks[i] as Dictionary<string, object>);
		}

		unlocked_by = string.Empty;
		if (dict.ContainsKey("unlocked_by")) {
			unlocked_by = dict["unlocked_by"] as string;
		}
		// A mission is unlocked from the start only when unlocked_by is absent or empty.
		is_unlocked = unlocked_by == string.Empty;
	}

	public bool UnlockBasedOnRequirements(List<Mission> jobs) {
		return is_unlocked;
	}
}
