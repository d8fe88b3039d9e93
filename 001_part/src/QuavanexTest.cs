/*
 * Runs a job-and-tool management game on Unity's immediate-mode GUI. Start parses two JSON text
 * assets with MiniJSON into a tool catalogue and a job list, then sets starting money and a
 * starting tool. OnGUI redraws the screen chosen by current_screen: job search, garage, working,
 * or results. Its drawing helpers return button clicks, and OnGUI turns them into changes on the
 * one shared GameState. Update advances the in-game clock on every screen, and the job timer only
 * while working, which decides the time bonus.
 */
using UnityEngine;
using System.Collections.Generic;
using System;

public class QuavanexTest : MonoBehaviour
{
	public GUISkin gui_skin;
	public GUIStyle gui_style_header;
	public TextAsset db_tools;
	public TextAsset db_jobs;

	List<DiggerTool> tools;
	List<Job> jobs;

	enum InterfaceScreens
	{
		JOB_SEARCH,
		GARAGE,
		ON_JOB,
		RESULTS
	}
	/// <summary>
	/// Selects which branch of OnGUI draws; the game opens on job search.
	/// </summary>
	InterfaceScreens current_screen = InterfaceScreens.JOB_SEARCH;
	/// <summary>
	/// Percent done on the current subtask, in steps of 20. It is reset to 0 when a job starts and
	/// after each finished subtask.
	/// </summary>
	int work_progress = 0;

	GameState game_state = new GameState();

	/// <summary>
	/// Index of the expanded job sheet; -1 means every sheet is collapsed.
	/// </summary>
	int currently_highlighted_job_idx = -1;

	/// <summary>
	/// MiniJSON returns numbers boxed as double or Int64, so both are unboxed to float; e.g. Int64
	/// 3 gives 3.0f. Any other type, such as a string "3", gives 0. A null value throws, because
	/// GetType is called on it.
	/// </summary>
	public static float ConvertObjectToFloat(object obj) {
		if (obj.GetType() == typeof(double))
			return (float)((double)obj);
		else if (obj.GetType() == typeof(Int64))
			return (float)((Int64)obj);
		else
			return 0.0f;
	}

	class Location
	{
		public string address;
		public Vector2 coordinates;
	}

	class TaskType
	{
		public string name;
	}

	class Task
	{
		public string description;
		public string type;
		
		/// <summary>
		/// A missing key throws KeyNotFoundException; a value that is not a string becomes null
		/// through 'as'.
		/// </summary>
		public Task(Dictionary<string, object> dict)
		{
			this.type = dict["type"] as string;
			this.description = dict["description"] as string;
		}
	}

	/// <summary>
	/// Expects a top-level object whose "Tools" array holds one object per tool. The list is
	/// rebuilt from scratch in file order.
	/// </summary>
	void LoadToolsFromJSON()
	{
		this.tools = new List<DiggerTool>();
		Dictionary<string, object> dict = MiniJSON.Json.Deserialize(this.db_tools.text) as Dictionary<string, object>;
		List<object> tools_list = dict["Tools"] as List<object>;
		for (int i = 0; i < tools_list.Count; i++)
		{	
			DiggerTool new_tool = new DiggerTool(tools_list[i] as Dictionary<string, object>);
			this.tools.Add(new_tool);
		}
	}

	/// <summary>
	/// Returns the first tool whose name matches exactly, with case counting, or null when none
	/// does. It searches the catalogue or the inventory, depending on the list passed.
	/// </summary>
	DiggerTool FindToolByName(string tool_name, List<DiggerTool> tools)
	{
		return tools.Find(delegate (DiggerTool tool) {
			return tool.name == tool_name;
		});
	}

	/// <summary>
	/// A nonzero fuel_capacity makes DrawTool treat the tool as a vehicle. The constructor needs
	/// every key it reads to be present.
	/// </summary>
	class DiggerTool
	{
		public string name;
		public float price;
		public float weight;
		public float max_load;
		public float horsepower; // not used in game
		public float fuel_consumption;
		public float fuel_capacity;
		public string comes_with_subtools;
		public string possible_subtools;

		// runtime stuff
		public float fuel_remaining;
		public float damage;

		public DiggerTool(Dictionary<string, object> dict)
		{
			this.name = dict["name"] as string;
			this.price = ConvertObjectToFloat(dict["price"]);
			this.weight = ConvertObjectToFloat(dict["weight"]);
			this.max_load = ConvertObjectToFloat(dict["max_load"]);
			this.fuel_capacity = ConvertObjectToFloat(dict["fuel_capacity"]);
			this.fuel_consumption = ConvertObjectToFloat(dict["fuel_consumption"]);
			this.comes_with_subtools = dict["comes_with_subtools"] as string;
			this.possible_subtools = dict["possible_subtools"] as string;
		}
	}

	/// <summary>
	/// Same shape as the tool loader, but it reads the "Missions" array into Job objects.
	/// </summary>
	void LoadJobsFromJSON()
	{
		this.jobs = new List<Job>();
		Dictionary<string, object> dict = MiniJSON.Json.Deserialize(this.db_jobs.text) as Dictionary<string, object>;
		List<object> missions_list = dict["Missions"] as List<object>;
		for (int i = 0; i < missions_list.Count; i++)
		{	
			Job new_job = new Job(missions_list[i] as Dictionary<string, object>);
			this.jobs.Add(new_job);
		}
	}
	class Job
	{
		public string name;
		public Location location;
		public float price;
		public float time_bonus;
		public string description;
		public Task[] subtasks;
		/// <summary>
		/// Split on ',' with each name trimmed and empty names dropped, so "Digger1, Shovel" yields
		/// "Shovel".
		/// </summary>
		public string required_tools; // comma-separated list
		public float time_limit;

		/// <summary>
		/// Drives the check marks in DrawJobStatus and picks the subtask shown on the working
		/// screen. Starting a job resets it to 0.
		/// </summary>
		public int num_completed_subtasks;

		/// <summary>
		/// The subtask array has the same length and order as the JSON "subtasks" list.
		/// </summary>
		public Job(Dictionary<string, object> dict)
		{
			this.name = dict["name"] as string;
			this.description = dict["description"] as string;
			this.price = ConvertObjectToFloat(dict["price"]);
			this.time_bonus = ConvertObjectToFloat(dict["time_bonus"]);
			this.time_limit = ConvertObjectToFloat(dict["time_limit"]);
			this.required_tools = dict["required_tools"] as string;

			List<object> subtasks_list = dict["subtasks"] as List<object>;
			this.subtasks = new Task[subtasks_list.Count];
			for (int i=0; i < subtasks_list.Count; i++) {
				this.subtasks[i] = new Task(subtasks_list[i] as Dictionary<string, object>);
			}
		}
	}

	/// <summary>
	/// A single instance that all screens and both Unity callbacks read and change.
	/// </summary>
	class GameState
	{
		public List<DiggerTool> tool_inventory = new List<DiggerTool>();
		public int days;
		public int hours;
		public int minutes;
		public float seconds;
		public float money;
		public Job current_job;
		/// <summary>
		/// Advances together with the job's num_completed_subtasks. When it equals subtasks.Length
		/// the job counts as completed; any smaller value at results means it was quit.
		/// </summary>
		public int current_subtask;
		public Job[] completed_jobs;
		public TaskType[] completed_tasktypes;

		/// <summary>
		/// Seconds since the job started. It grows only while the working screen is shown.
		/// </summary>
		public float job_timer;
	}

	/// <summary>
	/// Fractional seconds are dropped before splitting, and minutes are not wrapped into hours. For
	/// example, 125.7 becomes 2 minutes and 5 seconds, shown as "2:05", and 3725 becomes "62:05".
	/// </summary>
	string ConvertSecondsToTimeString(float seconds)
	{
		int minutes = (int)seconds / 60;
		int remaining_seconds = (int)seconds - minutes * 60;
		if (remaining_seconds <  10) {
			return string.Empty + minutes + ":0" + remaining_seconds;
		}
		else {
			return string.Empty + minutes + ":" + remaining_seconds;
		}
	}

	/// <summary>
	/// A non-vehicle box gets two thirds of the given width, e.g. 400 becomes about 266.7. Rect
	/// positions are relative to the group.
	/// </summary>
	void DrawTool(Vector2 pos, Vector2 size, DiggerTool tool, bool show_status)
	{
		bool is_vehicle = (tool.fuel_capacity != 0);
		if (!is_vehicle)
			size = new Vector2(2.0f * size.x / 3.0f, size.y);

		GUI.BeginGroup(new Rect(pos.x, pos.y, size.x, size.y));
		if (is_vehicle) {
			GUI.Box(new Rect(0, 0, size.x, size.y), tool.name + " (Vehicle)");
			GUI.TextArea(new Rect(190, 30, 80, 20), "weight: " + tool.weight);
			GUI.TextArea(new Rect(280, 30, 100, 20), "max load: " + tool.max_load);
			GUI.TextArea(new Rect(120, 60, 120, 20), "fuel capacity: " + tool.fuel_capacity);
			GUI.TextArea(new Rect(250, 60, 140, 20), "fuel consumption: " + tool.fuel_consumption);

		}
		else {
			GUI.Box(new Rect(0, 0, size.x, size.y), tool.name + " (Tool)");
			GUI.TextArea(new Rect(120, 60, 80, 20), "weight: " + tool.weight);
			GUI.TextArea(new Rect(120, 90, 100, 20), "max load: " + tool.max_load);
		}
		
		GUI.TextArea(new Rect(120, 30, 60, 20), "$" + tool.price);
		GUI.Box(new Rect(10, 30, 100, 100), "<Picture>");
		GUI.EndGroup();
	}

	/// <summary>
	/// Shows "v" when the inventory already holds this object, "Buy" when money covers the price,
	/// and "x" otherwise. Only a click on "Buy" is returned. Contains uses reference equality,
	/// which matches because bought and starting tools are the catalogue objects themselves.
	/// </summary>
	bool DrawToolRequirement(Vector2 pos, Vector2 size, DiggerTool tool)
	{
		GUI.BeginGroup(new Rect(pos.x, pos.y , size.x, size.y));
		GUI.Box(new Rect(0, 0, size.x, size.y), tool.name);
		GUI.Box(new Rect(10, 30, 70, 70), "<Pic>");
		bool clicked_buy = false;
		if (game_state.tool_inventory.Contains(tool)) {
			GUI.Button(new Rect(30, 110, 30, 20), "v");
		}
		else if (game_state.money >= tool.price) {
			clicked_buy = GUI.Button(new Rect(20, 110, 50, 20), "Buy");
		}
		else {
			GUI.Button(new Rect(30, 110, 30, 20), "x");
		}
		GUI.EndGroup();
		return clicked_buy;
	}

	/// <summary>
	/// Collapsed, the sheet returns the "Show details..." click. Expanded, it lists subtasks and
	/// tool requirements and returns the "OK" click, which appears only when every required tool is
	/// owned. The group is 400 wider than the sheet so the requirement boxes to its right are drawn
	/// inside it.
	/// </summary>
	bool DrawJobSheet(Vector2 pos, Vector2 size, Job job, bool show_tasks, bool show_status)
	{
		GUI.BeginGroup(new Rect(pos.x, pos.y , size.x+400, size.y));
		GUI.Box(new Rect(0, 0, size.x, size.y), job.name);
		GUI.Box(new Rect(10, 30, 100, 100), "<Picture>");
		GUI.TextArea(new Rect(120, 30, size.x - 130, 40), job.description);
		GUI.TextArea(new Rect(120, 80, 60, 20), "$" + job.price);
		GUI.TextArea(new Rect(190, 80, 60, 20), string.Empty + job.time_limit + " mins");
		GUI.TextArea(new Rect(260, 80, 120, 20), "bonus $" + job.time_bonus);

		bool clicked_item = false;
		if (show_tasks) {
			for (int i=0; i < job.subtasks.Length; i++) {
				GUI.TextArea(new Rect(120, 110 + i*30, size.x - 130 - 50, 20), string.Empty + (i+1) + ". " + job.subtasks[i].description);
			}

			// Show tool requirements
			bool have_tools = true;
			// An empty required_tools string gives no names, so the job needs no tool.
			string[] required_tools_str = job.required_tools.Split(new char[] { ',' }, StringSplitOptions.RemoveEmptyEntries);
			for (int i=0; i < required_tools_str.Length; i++) {
				required_tools_str[i] = required_tools_str[i].Trim();

				// Ownership is checked before any purchase made in this pass, so "OK" appears on
				// the next redraw after the last missing tool is bought.
				if (this.FindToolByName(required_tools_str[i], game_state.tool_inventory) == null)
					have_tools = false;

				// Takes the catalogue entry, so a purchase puts that same object into the
				// inventory.
				DiggerTool tool = FindToolByName(required_tools_str[i], this.tools);
				bool clicked_buy = DrawToolRequirement(
					new Vector2(size.x + 20 + 100*i, 0),
					new Vector2(90, 140),
					tool
				);

				if (clicked_buy) {
					// Add tool to the inventory.
					game_state.tool_inventory.Add(tool);
					// DrawToolRequirement offers "Buy" only when money is at least the price, so a
					// purchase made here never takes money below zero.
					game_state.money -= tool.price;
				}
			}


			if (have_tools)
				clicked_item = GUI.Button(new Rect(size.x - 50, size.y - 30, 40, 20), "OK");
			else
				GUI.Button(new Rect(size.x - 50, size.y - 30, 40, 20), "N/A");
		}
		else {
			clicked_item = GUI.Button(new Rect(120, size.y - 30, size.x - 130 - 50, 20), "Show details...");
		}
		GUI.EndGroup();
		return clicked_item;
	}

	/// <summary>
	/// Ticks the first num_completed_subtasks rows. "Quit" is shown only while the current job has
	/// unfinished subtasks, and its click is returned.
	/// </summary>
	bool DrawJobStatus(Vector2 pos, Vector2 size, Job job)
	{
		GUI.BeginGroup(new Rect(pos.x, pos.y, size.x, size.y));
		GUI.Box(new Rect(0, 0, size.x, size.y), job.name + " (" + this.ConvertSecondsToTimeString(game_state.job_timer) + ")");
		GUI.TextArea(new Rect(10, 30, size.x - 20, 40), job.description);
		GUI.TextArea(new Rect(10,  80, 60, 20), "$" + job.price);
		GUI.TextArea(new Rect(80,  80, 60, 20), string.Empty + job.time_limit + " mins");
		GUI.TextArea(new Rect(150, 80, 120, 20), "bonus $" + job.time_bonus);
		for (int i=0; i < job.subtasks.Length; i++) {
			if (i < job.num_completed_subtasks) {
				GUI.Button(new Rect(10, 110 + i*30, 20, 20), "v");
			}
			else {
				GUI.Button(new Rect(10, 110 + i*30, 20, 20), string.Empty);
			}
			GUI.TextArea(new Rect(40, 110 + i*30, size.x - 50 - 70, 20), job.subtasks[i].description);
		}

		bool clicked_end_job = false;
		if (game_state.current_subtask < game_state.current_job.subtasks.Length)
		{
			clicked_end_job = GUI.Button(new Rect(size.x - 70, size.y - 30, 60, 20), "Quit");
		}

		GUI.EndGroup();
		return clicked_end_job;
	}

	/// <summary>
	/// Tells completion from cancellation by comparing current_subtask with the subtask count.
	/// </summary>
	void DrawJobResult(Vector2 pos, Vector2 size)
	{
		GUI.BeginGroup(new Rect(pos.x, pos.y, size.x, size.y));
		GUI.Box(new Rect(0, 0, size.x, size.y), game_state.current_job.name);

		if (game_state.current_subtask == game_state.current_job.subtasks.Length) {
			GUI.Label(new Rect(10,  30, 200, 20), "Job completed!");
			GUI.Label(new Rect(10,  50, 200, 20), "Money earned: $" + game_state.current_job.price);
			GUI.Label(new Rect(10, 70, 200, 20), "Time: " + ConvertSecondsToTimeString(game_state.job_timer));
			// job_timer is in seconds, time_limit in minutes. The bonus shown here was paid with
			// the price.
			if (game_state.job_timer <= game_state.current_job.time_limit * 60) {
				GUI.Label(new Rect(10, 90, 200, 20), "Time bonus: $" + game_state.current_job.time_bonus);
			}
			else {
				GUI.Label(new Rect(10, 90, 200, 20), "Time bonus: none");
			}

			GUI.Label(new Rect(10, 110, 200, 20), "Skills acquired:");
		}
		else {
			GUI.Label(new Rect(10,  30, 200, 20), "Job cancelled!");
		}

		GUI.EndGroup();
	}

	void DrawGameState(Vector2 pos, Vector2 size, GameState state)
	{
		GUI.BeginGroup(new Rect(pos.x, pos.y, size.x, size.y));
		GUI.Box(new Rect(0, 0, size.x, size.y), "Game state:");
		// Days count from 0 internally and are shown from 1.
		GUI.TextArea(new Rect(10, 30, 80, 20), "Day " + (state.days+1));
		GUI.TextArea(new Rect(100, 30, 60, 20), "$" + state.money);
		GUI.EndGroup();
	}

    /// <summary>
    /// The tools must be loaded before the lookup. The starting tool has to be named "Digger1" in
    /// the tools JSON.
    /// </summary>
    void Start()
	{
		this.LoadToolsFromJSON();
		this.LoadJobsFromJSON();

		game_state.money = 3000;
		game_state.tool_inventory.Add(FindToolByName("Digger1", this.tools));
    }

    /// <summary>
    /// Unity can call this several times per frame, once per GUI event. A button returns true only
    /// on the event that registers the click, so each state change happens once.
    /// </summary>
    void OnGUI()
    {
  		GUI.skin = this.gui_skin;
		
  		DrawGameState(
			new Vector2(Screen.width - 200, -30),
			new Vector2(200, 60),
			this.game_state
		);

		if (current_screen == InterfaceScreens.JOB_SEARCH)
		{

			// jobs stays null until Start has loaded it.
			if (this.jobs != null) {
				GUI.TextField(new Rect(100, 10, 400, 50), "\n       < < < J O B   S E A R C H > > >", this.gui_style_header);
				bool clicked_garage = GUI.Button(new Rect(300, 70, 200, 40), "Go to garage");
				if (clicked_garage) {
					current_screen = InterfaceScreens.GARAGE;
				}

				// Sheets stack downward with a 10-pixel gap. A collapsed sheet is 140 tall and the
				// expanded one 200; e.g. if job 0 is expanded, job 1 starts at 120 + 200 + 10 =
				// 330.
				int y = 120;
				for (int i=0; i < this.jobs.Count; i++) {
					int job_height = 140;
					bool highlighted_job = i == this.currently_highlighted_job_idx;
					if (highlighted_job)
						job_height = 200;

					bool clicked_job = DrawJobSheet(
						new Vector2(100, y),
						new Vector2(400, job_height),
						this.jobs[i],
						highlighted_job,
						false
					); 
					// A click on a collapsed sheet expands it. "OK" on the expanded sheet starts
					// that job and resets the timer, both subtask counters and the work progress.
					if (clicked_job) {
						if (highlighted_job) {
							current_screen = InterfaceScreens.ON_JOB;
							game_state.current_job = this.jobs[i];
							game_state.job_timer = 0;
							game_state.current_job.num_completed_subtasks = 0;
							game_state.current_subtask = 0;
							work_progress = 0;
						}
						else {
							currently_highlighted_job_idx = i;
						}
					}
					y += job_height + 10;
				}
			}
		}
		else if (current_screen == InterfaceScreens.GARAGE)
		{
			GUI.TextField(new Rect(100, 10, 400, 50), "\n       < < < G A R A G E > > >", this.gui_style_header);
			bool clicked_jobs = GUI.Button(new Rect(100, 70, 200, 40), "Go to jobs");
			if (clicked_jobs) {
				current_screen = InterfaceScreens.JOB_SEARCH;
			}
			int y = 120;
			for (int i=0; i < game_state.tool_inventory.Count; i++) {
				int tool_height = 140;
				this.DrawTool(
					new Vector2(100, y),
					new Vector2(400, tool_height),
					game_state.tool_inventory[i],
					false
				);
				y += tool_height+10;
			}

		}
		else if (current_screen == InterfaceScreens.ON_JOB)
		{
			GUI.TextField(new Rect(Screen.width / 2 - 200, Screen.height / 2 - 100, 400, 50), "\n       < < < W O R K I N G > > >", this.gui_style_header);

			// The index stays in range here, because finishing the last subtask switches to the
			// results screen before the next redraw.
			Task current_subtask = game_state.current_job.subtasks[game_state.current_job.num_completed_subtasks];
			bool clicked = GUI.Button(new Rect(Screen.width / 2 - 200, Screen.height / 2 - 20, 400, 40), "Click to work ('" + current_subtask.description + "' " + work_progress + "%)");
			if (clicked) {
				// Five clicks finish a subtask; e.g. a job with 3 subtasks needs 15 clicks.
				work_progress += 20;
				if (work_progress >= 100) {
					work_progress = 0;
					
					game_state.current_subtask++;
					game_state.current_job.num_completed_subtasks++;

					if (game_state.current_subtask >= game_state.current_job.subtasks.Length)
					{
						current_screen = InterfaceScreens.RESULTS;
						// The price is paid, and the time bonus within the time limit; quitting pays nothing.
						game_state.money += game_state.current_job.price;
						// time_limit is in minutes, e.g. 5 gives 300 seconds; a timer of 299.5
						// still earns the bonus.
						if (game_state.job_timer <= game_state.current_job.time_limit * 60)
							game_state.money += game_state.current_job.time_bonus;
					}
				}
			}

			int y = 200;
			int pos_y = Screen.height - y;
			bool clicked_job = DrawJobStatus(
				new Vector2(Screen.width-300, pos_y),
				new Vector2(300, y),
				game_state.current_job
			); 

			// Quitting goes to results without payment, and DrawJobResult then reports the job as
			// cancelled.
			if (clicked_job) {
				current_screen = InterfaceScreens.RESULTS;
			}	
		}
		else if (current_screen == InterfaceScreens.RESULTS)
		{
			GUI.TextField(new Rect(Screen.width / 2 - 200, 110, 400, 50), "\n       < < < R E S U L T S > > >", this.gui_style_header);
			
			bool clicked_jobs = GUI.Button(new Rect(Screen.width / 2 - 200, 170, 190, 40), "Go to jobs");
			if (clicked_jobs) {
				current_screen = InterfaceScreens.JOB_SEARCH;
				// Collapses every sheet when returning to the job list.
				this.currently_highlighted_job_idx = -1;
			}
			bool clicked_garage = GUI.Button(new Rect(Screen.width / 2 + 10, 170, 190, 40), "Go to garage");
			if (clicked_garage) {
				current_screen = InterfaceScreens.GARAGE;
			}
			
			DrawJobResult(
				new Vector2(Screen.width / 2 - 200, 220),
				new Vector2(400, 200)
			);		

			int y = 200;
			int pos_y = Screen.height - y;
			DrawJobStatus(
				new Vector2(Screen.width-300, pos_y),
				new Vector2(300, y),
				game_state.current_job
			); 
		}
	}

	/// <summary>
	/// Carries the seconds into minutes, hours and days. Loops are used so that one large frame
	/// delta still leaves each field in range; e.g. 59.9 + 0.2 leaves 0.1 seconds and adds one
	/// minute.
	/// </summary>
	void Update()
	{
		game_state.seconds += Time.deltaTime;
		while (game_state.seconds >= 60)
		{
			game_state.seconds -= 60;
			game_state.minutes++;
			
			while (game_state.minutes >= 60)
			{
				game_state.minutes -= 60;
				game_state.hours++;

				while (game_state.hours >= 24)
				{
					game_state.hours -= 24;
					game_state.days++;
				}
			}
		}

		if (current_screen == InterfaceScreens.ON_JOB) {
			// The clock runs on every screen, but the job timer stops once the results screen is
			// reached.
			game_state.job_timer += Time.deltaTime;
		}		
	}
}
