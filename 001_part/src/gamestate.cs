/*
 * Keeps the running game's state as one singleton: company and player details, money, stars, owned
 * tools, play time, statistics and the progress of the mission under way. Persistent values go
 * through a string key store: setters write only into the in-memory SaveGame dictionary, getters
 * read it first and fall back to PlayerPrefs, and SaveAll hands the dictionary to Steamworks for
 * cloud saving. Save-slot keys start with "player" plus the slot number, and Save, Load,
 * GetPlayerInfo and DeleteSaveGame share that naming. Mission progress lives in per-subtask arrays
 * that InitMission sizes and the completion checks then read.
 */
using System;
using System.Collections.Generic;
using System.Globalization;
using UnityEngine;

public class GameState : Singleton<GameState>
{
    /// <summary>
    /// Play time split into parts; GetTotalTimeString formats it and Load parses it back from the
    /// stored "_time" key.
    /// </summary>
    public int hours;

    public int minutes;

    public float seconds;

    public string playerName;

    public string companyName;

    public string cityName;

    /// <summary>
    /// Default company colour, set again by StartNewGame; Save packs it into one integer.
    /// </summary>
    public Color companyColor = new Color(1f, 0.764f, 0f);

    public int money = 0;

    public int num_stars = 0;

    public int photoNum = 1;

    /// <summary>
    /// Tools the player owns; Save stores them by ID and Load rebuilds them from the catalog.
    /// </summary>
    public List<DiggerTool> tool_inventory = new List<DiggerTool>();

    public int HomeBaseStage = 1;

    public float totalDigAmount;

    public float totalDumpAmountOnGround;

    public float totalDumpAmountOnTruck;

    public float highestAmountInOneScoop;

    public float highestRelativeAmountInOneScoop;

    public float largestTruckLoad;

    public float largestRelativeTruckLoad;

    public float deepestHole;

    public float highestPile;

    public int mostMoney;

    public float distanceDriven;

    public Mission current_job;

    public int current_subtask;

    public float job_timer;

    public bool is_job_complete;

    /// <summary>
    /// Per-subtask arrays, all sized to current_job.subtasks.Length by InitMission and null until
    /// it first runs; index i in each refers to subtask i.
    /// </summary>
    public bool[] is_task_complete;

    public bool[] is_task_done;

    public bool[] is_task_unlocked;

    public float[] task_progress;

    public float[] task_too_deep_or_high;

    public float[] cleanup_needed;

    public float[] correct_material;

    public bool isPaused;

    public int currentPlayerID;

    public int LoadingSet;

    public GUIInfo GuiInfo = new GUIInfo();

    /// <summary>
    /// Maps a translation key to a row of strings, one entry per language column.
    /// </summary>
    private Dictionary<string, string[]> dictTranslation;

    /// <summary>
    /// Column read from each translation row; UpdateCurrentCulture also picks the culture from it.
    /// </summary>
    private int currentLanguageIndex;

    private CultureInfo currentCultureInfo;

    /// <summary>
    /// In-memory key store filled from the cloud save in Awake; every setter writes here and never
    /// to PlayerPrefs.
    /// </summary>
    private Dictionary<string, string> SaveGame = new Dictionary<string, string>();

    public GameState()
    {
    }

    /// <summary>
    /// Returns the entry in the current language column; with no dictionary, an unknown key, a
    /// negative index or a row too short for the index, returns a marker such as
    /// "&lt;input_player_name&gt; Missing translation!".
    /// </summary>
    public string TranslateString(string key)
    {
        string[] row = null;
        if (this.dictTranslation != null)
        {
            if (this.dictTranslation.TryGetValue(key, out row) && this.currentLanguageIndex >= 0 && row.Length > this.currentLanguageIndex)
            {
                return row[this.currentLanguageIndex];
            }
        }
        return string.Concat("<", key, "> Missing translation!");
    }

    protected override void Awake()
    {
        // Steamworks is initialised before the cloud save is loaded into SaveGame, and the volume
        // setting is read only after that load, so a stored volume wins over the default.
        Singleton<Steamworks>.Instance.Initialize();
        Singleton<Steamworks>.Instance.LoadGameCloud(ref this.SaveGame);
        if (!this.HasKey("setting_vol"))
        {
            // A missing volume gets 1, so the read that follows always finds a key.
            this.SetKeyFloat("setting_vol", 1f);
        }
        float volume = (this.HasKey("setting_vol") ? this.GetKeyFloat("setting_vol") : 1f);
        UnityEngine.Debug.Log(string.Concat("vol=", volume));
        AudioListener.volume = volume;
        base.Awake();
    }

    /// <summary>
    /// Asks Steamworks first and awards only when it does not report the achievement as achieved.
    /// </summary>
    public void UnlockAchievementIfNotAlready(AchievementID achievement_id)
    {
        bool achieved = false;
        Singleton<Steamworks>.Instance.IsAchievementAchieved(achievement_id, ref achieved);
        if (!achieved)
        {
            Singleton<Steamworks>.Instance.AwardAchievement(achievement_id);
        }
    }

    /// <summary>
    /// Removes the key from PlayerPrefs and from SaveGame, but the result reports only whether
    /// SaveGame held it; DeleteSaveGame uses that result to end its mission loop.
    /// </summary>
    public bool DeleteKey(string key)
    {
        PlayerPrefs.DeleteKey(key);
        if (!this.SaveGame.ContainsKey(key))
        {
            return false;
        }
        this.SaveGame.Remove(key);
        return true;
    }

    public void SetKeyInt(string key, int val)
    {
        // Stored as decimal text and read back with Convert.ToInt32.
        this.SetKeyString(key, val.ToString());
    }

    /// <summary>
    /// Formatted with a point as the decimal separator, whatever the locale. GetKeyFloat reads a point
    /// or a comma, so a save written under a comma locale reads the same anywhere.
    /// </summary>
    public void SetKeyFloat(string key, float val)
    {
        this.SetKeyString(key, val.ToString(CultureInfo.InvariantCulture));
    }

    public void SetKeyString(string key, string val)
    {
        if (this.SaveGame.ContainsKey(key))
        {
            this.SaveGame[key] = val.ToString();
        }
        else
        {
            this.SaveGame.Add(key, val);
        }
    }

    public void SaveAll()
    {
        Singleton<Steamworks>.Instance.SaveGameCloud(this.SaveGame);
    }

    /// <summary>
    /// Checks SaveGame first and PlayerPrefs second, the same order every getter uses.
    /// </summary>
    public bool HasKey(string key)
    {
        if (!this.SaveGame.ContainsKey(key))
        {
            return PlayerPrefs.HasKey(key);
        }
        return this.SaveGame.ContainsKey(key);
    }

    /// <summary>
    /// Falls back to PlayerPrefs when SaveGame lacks the key, so a key stored in neither reads as
    /// 0.
    /// </summary>
    public int GetKeyInt(string key)
    {
        if (!this.SaveGame.ContainsKey(key))
        {
            return PlayerPrefs.GetInt(key);
        }
        return Convert.ToInt32(this.SaveGame[key]);
    }

    public float GetKeyFloat(string key)
    {
        if (!this.SaveGame.ContainsKey(key))
        {
            return PlayerPrefs.GetFloat(key);
        }
        return (float)Convert.ToDouble(this.SaveGame[key].Replace(',', '.'), CultureInfo.InvariantCulture);
    }

    /// <summary>
    /// Same fallback; a key stored in neither place reads as an empty string.
    /// </summary>
    public string GetKeyString(string key)
    {
        if (!this.SaveGame.ContainsKey(key))
        {
            return PlayerPrefs.GetString(key);
        }
        return this.SaveGame[key];
    }

    /// <summary>
    /// A slot exists when its version key is found in either store; slot 2 checks
    /// "player2_version".
    /// </summary>
    public bool DoesSaveGameExist(int playerID)
    {
        string prefix = string.Concat("player", playerID);
        return this.HasKey(string.Concat(prefix, "_version"));
    }

    /// <summary>
    /// Builds the summary for one save slot without loading it into the live state; with no version
    /// key only companyName is set, to empty, and every other field keeps its default.
    /// </summary>
    public GameState.ShortInfo GetPlayerInfo(int playerID, List<Mission> jobs)
    {
        string prefix = string.Concat("player", playerID);
        GameState.ShortInfo shortInfo = new GameState.ShortInfo();
        if (this.HasKey(string.Concat(prefix, "_version")))
        {
            shortInfo.companyName = this.GetKeyString(string.Concat(prefix, "_company"));
            shortInfo.playerName = this.GetKeyString(string.Concat(prefix, "_name"));
            shortInfo.cityName = this.GetKeyString(string.Concat(prefix, "_city"));
            shortInfo.stars = this.GetKeyInt(string.Concat(prefix, "_num_stars"));
            shortInfo.money = this.GetKeyInt(string.Concat(prefix, "_money"));
            string storedTime = this.GetKeyString(string.Concat(prefix, "_time"));
            // Time is stored as "2-05-07" and shown as "2:05:07".
            shortInfo.time = storedTime.Replace('-', ':');
            shortInfo.photoNum = 1;
            if (this.HasKey(string.Concat(prefix, "_photonum")))
            {
                shortInfo.photoNum = this.GetKeyInt(string.Concat(prefix, "_photonum"));
            }
            shortInfo.numLevelsCompleted = 0;
            // A mission counts once it has at least one recorded completion, checked for indices 0
            // to jobs.Count - 1.
            for (int i = 0; i < jobs.Count; i++)
            {
                if (this.GetKeyInt(string.Concat(prefix, "_mission", i, "_num_completions")) > 0)
                {
                    shortInfo.numLevelsCompleted++;
                }
            }
        }
        else
        {
            shortInfo.companyName = string.Empty;
        }
        return shortInfo;
    }

    public void DeleteSaveGame(int playerID)
    {
        string prefix = string.Concat("player", playerID);
        this.DeleteKey(string.Concat(prefix, "_version"));
        this.DeleteKey(string.Concat(prefix, "_money"));
        this.DeleteKey(string.Concat(prefix, "_num_stars"));
        this.DeleteKey(string.Concat(prefix, "_home_base_stage"));
        this.DeleteKey(string.Concat(prefix, "_name"));
        this.DeleteKey(string.Concat(prefix, "_company"));
        this.DeleteKey(string.Concat(prefix, "_city"));
        this.DeleteKey(string.Concat(prefix, "_num_certificates"));
        this.DeleteKey(string.Concat(prefix, "_num_tools"));
        this.DeleteKey(string.Concat(prefix, "_color"));
        this.DeleteKey(string.Concat(prefix, "_photonum"));
        this.DeleteKey(string.Concat(prefix, "_total_dig_amount"));
        // Deletes mission keys by index until an index whose "_unlocked" key was not in SaveGame,
        // so the loop stops at the first gap.
        for (int i = 0; this.DeleteKey(string.Concat(prefix, "_mission", i, "_unlocked")); i++)
        {
            this.DeleteKey(string.Concat(prefix, "_mission", i, "_num_completions"));
            this.DeleteKey(string.Concat(prefix, "_mission", i, "_num_stars"));
        }
        this.SaveAll();
    }

    /// <summary>
    /// Writes the current slot under its player prefix and then saves to the cloud; mission values
    /// are written by list index, so Load matches them to missions only when given the list in the
    /// same order.
    /// </summary>
    public void Save(List<Mission> jobs)
    {
        string prefix = string.Concat("player", this.currentPlayerID);
        this.SetKeyInt(string.Concat(prefix, "_version"), 1);
        this.SetKeyInt(string.Concat(prefix, "_money"), this.money);
        this.SetKeyInt(string.Concat(prefix, "_num_stars"), this.num_stars);
        this.SetKeyInt(string.Concat(prefix, "_home_base_stage"), this.HomeBaseStage);
        this.SetKeyString(string.Concat(prefix, "_name"), this.playerName);
        this.SetKeyString(string.Concat(prefix, "_company"), this.companyName);
        this.SetKeyString(string.Concat(prefix, "_city"), this.cityName);
        // Each channel is scaled to 0 to 255 and truncated, then packed as 0xRRGGBB: the default
        // (1, 0.764, 0) gives 255, 194 and 0, packed to 16761344, and Load turns that back into
        // 255, 194, 0, a green slightly below the original.
        int red = (int)(this.companyColor.r * 255f);
        int green = (int)(this.companyColor.g * 255f);
        int blue = (int)(this.companyColor.b * 255f);
        this.SetKeyInt(string.Concat(prefix, "_color"), (red << 16) | (green << 8) | blue);
        this.SetKeyInt(string.Concat(prefix, "_photonum"), this.photoNum);
        // Seconds lose their fraction here: 2 h, 5 min, 7.9 s becomes "2-05-07".
        string totalTimeString = this.GetTotalTimeString("-");
        this.SetKeyString(string.Concat(prefix, "_time"), totalTimeString);
        // Stored as an integer, so the fractional part of the dig total is dropped.
        this.SetKeyInt(string.Concat(prefix, "_total_dig_amount"), (int)this.totalDigAmount);
        this.SetKeyInt(string.Concat(prefix, "_num_tools"), this.tool_inventory.Count);
        // Tools are stored as ID strings under "_tool0", "_tool1" and so on, with the count under
        // "_num_tools".
        for (int i = 0; i < this.tool_inventory.Count; i++)
        {
            this.SetKeyString(string.Concat(prefix, "_tool", i), this.tool_inventory[i].id);
        }
        // With a null list the mission keys keep their stored values.
        if (jobs != null)
        {
            for (int j = 0; j < jobs.Count; j++)
            {
                this.SetKeyString(string.Concat(prefix, "_mission", j, "_unlocked"), (jobs[j].is_unlocked ? "true" : "false"));
                this.SetKeyInt(string.Concat(prefix, "_mission", j, "_num_completions"), jobs[j].num_previous_completions);
                this.SetKeyInt(string.Concat(prefix, "_mission", j, "_num_stars"), jobs[j].num_stars);
            }
        }
        this.SaveAll();
    }

    /// <summary>
    /// Resets the live state for a fresh slot from the starting money, tool IDs and mission list;
    /// nothing is written to the key store here.
    /// </summary>
    public void StartNewGame(List<Mission> jobs, List<DiggerTool> tools, int StartMoney, string[] StartTools, string[] StartCertificate)
    {
        this.money = StartMoney;
        this.tool_inventory = new List<DiggerTool>();
        foreach (string startTool in StartTools)
        {
            // Each start tool comes from the full catalog, then is looked up again in the
            // inventory to read its comes_with_subtools list.
            this.tool_inventory.Add(DiggerTool.FindToolByID(startTool, tools));
            DiggerTool diggerTool = DiggerTool.FindToolByID(startTool, this.tool_inventory);
            if (diggerTool.comes_with_subtools != string.Empty)
            {
                // A list such as "a, b" splits into "a" and " b", trimmed to "b", and each is
                // added from the catalog too.
                string[] subtoolIds = diggerTool.comes_with_subtools.Split(new char[] { ',' });
                for (int j = 0; j < subtoolIds.Length; j++)
                {
                    Singleton<GameState>.Instance.tool_inventory.Add(DiggerTool.FindToolByID(subtoolIds[j].Trim(), tools));
                }
            }
        }
        // Names start as the translated texts for their input prompts.
        this.playerName = this.TranslateString("input_player_name");
        this.companyName = this.TranslateString("input_company_name");
        this.cityName = this.TranslateString("input_city_name");
        this.companyColor = new Color(1f, 0.764f, 0f);
        this.photoNum = 1;
        // Stars and completions are cleared in place on the passed Mission objects.
        foreach (Mission job in jobs)
        {
            job.num_stars = 0;
            job.num_previous_completions = 0;
        }
        this.num_stars = 0;
        this.HomeBaseStage = 1;
        this.seconds = 0f;
        this.minutes = 0;
        this.hours = 0;
    }

    /// <summary>
    /// Reads the current slot into the live state and the given missions, matched by list index;
    /// keys missing from both stores read as 0 or empty, so a slot never saved loads with zero
    /// money and every mission locked.
    /// </summary>
    public void Load(List<Mission> jobs, List<DiggerTool> tools)
    {
        string prefix = string.Concat("player", this.currentPlayerID);
        int version = this.GetKeyInt(string.Concat(prefix, "_version"));
        this.money = this.GetKeyInt(string.Concat(prefix, "_money"));
        this.num_stars = this.GetKeyInt(string.Concat(prefix, "_num_stars"));
        this.HomeBaseStage = this.GetKeyInt(string.Concat(prefix, "_home_base_stage"));
        this.playerName = this.GetKeyString(string.Concat(prefix, "_name"));
        this.companyName = this.GetKeyString(string.Concat(prefix, "_company"));
        this.cityName = this.GetKeyString(string.Concat(prefix, "_city"));
        int packedColor = this.GetKeyInt(string.Concat(prefix, "_color"));
        // Unpacks the 0xRRGGBB integer from Save with full alpha; a missing key gives 0, which is
        // black.
        this.companyColor = new Color32((byte)(packedColor >> 16 & 255), (byte)(packedColor >> 8 & 255), (byte)(packedColor & 255), 255);
        this.photoNum = 1;
        if (this.HasKey(string.Concat(prefix, "_photonum")))
        {
            this.photoNum = this.GetKeyInt(string.Concat(prefix, "_photonum"));
        }
        string[] timeParts = this.GetKeyString(string.Concat(prefix, "_time")).Split(new char[] { '-' });
        // A missing or malformed time that does not split into three parts resets play time to
        // zero.
        if (timeParts.Length != 3)
        {
            this.hours = 0;
            this.minutes = 0;
            this.seconds = 0f;
        }
        else
        {
            this.hours = int.Parse(timeParts[0]);
            this.minutes = int.Parse(timeParts[1]);
            this.seconds = float.Parse(timeParts[2]);
        }
        this.totalDigAmount = (float)this.GetKeyInt(string.Concat(prefix, "_total_dig_amount"));
        this.tool_inventory.Clear();
        int numTools = this.GetKeyInt(string.Concat(prefix, "_num_tools"));
        // IDs not found in the catalog are skipped, so the inventory can come back shorter than
        // the stored count.
        for (int i = 0; i < numTools; i++)
        {
            DiggerTool diggerTool = DiggerTool.FindToolByID(this.GetKeyString(string.Concat(prefix, "_tool", i)), tools);
            if (diggerTool != null)
            {
                this.tool_inventory.Add(diggerTool);
            }
        }
        for (int j = 0; j < jobs.Count; j++)
        {
            // Only the exact text "true" unlocks a mission.
            jobs[j].is_unlocked = this.GetKeyString(string.Concat(prefix, "_mission", j, "_unlocked")) == "true";
            jobs[j].num_previous_completions = this.GetKeyInt(string.Concat(prefix, "_mission", j, "_num_completions"));
            jobs[j].num_stars = this.GetKeyInt(string.Concat(prefix, "_mission", j, "_num_stars"));
        }
    }

    /// <summary>
    /// Minutes and whole seconds are padded to two digits and hours are not: 12 h, 3 min, 45.6 s
    /// with ":" gives "12:03:45".
    /// </summary>
    public string GetTotalTimeString(string sep)
    {
        string hoursText = this.hours.ToString();
        string minutesText = (this.minutes < 10 ? string.Concat("0", this.minutes.ToString()) : this.minutes.ToString());
        int wholeSeconds = (int)this.seconds;
        string secondsText = (wholeSeconds < 10 ? string.Concat("0", wholeSeconds.ToString()) : wholeSeconds.ToString());
        return string.Concat(hoursText, sep, minutesText, sep, secondsText);
    }

    /// <summary>
    /// Counts missions whose num_stars is at least starsRequired; a requirement of 0 counts every
    /// mission.
    /// </summary>
    public int GetNumCompletedLevels(List<Mission> jobs, int starsRequired)
    {
        int count = 0;
        for (int i = 0; i < jobs.Count; i++)
        {
            if (jobs[i].num_stars < starsRequired)
            {
                continue;
            }
            count++;
        }
        return count;
    }

    /// <summary>
    /// An item counts as a vehicle when its fuel_capacity is above 0; must_contain filters by ID
    /// substring, and an empty must_contain matches every ID.
    /// </summary>
    public int GetNumAcquiredToolsOrVehicles(bool vehicles, string must_contain)
    {
        int count = 0;
        for (int i = 0; i < this.tool_inventory.Count; i++)
        {
            bool isVehicle = this.tool_inventory[i].fuel_capacity > 0;
            if (isVehicle == vehicles && this.tool_inventory[i].id.Contains(must_contain))
            {
                count++;
            }
        }
        return count;
    }

    /// <summary>
    /// Language indices 3 to 12 map to fixed cultures; any other index, including 0 to 2 and
    /// negatives, uses the system's current culture.
    /// </summary>
    public void UpdateCurrentCulture()
    {
        switch (this.currentLanguageIndex)
        {
            case 3:
            {
                this.currentCultureInfo = new CultureInfo("de-DE");
                break;
            }
            case 4:
            {
                this.currentCultureInfo = new CultureInfo("fr-FR");
                break;
            }
            case 5:
            {
                this.currentCultureInfo = new CultureInfo("it-IT");
                break;
            }
            case 6:
            {
                this.currentCultureInfo = new CultureInfo("ko-KR");
                break;
            }
            case 7:
            {
                this.currentCultureInfo = new CultureInfo("es-ES");
                break;
            }
            case 8:
            {
                this.currentCultureInfo = new CultureInfo("ru-RU");
                break;
            }
            case 9:
            {
                this.currentCultureInfo = new CultureInfo("ja-JP");
                break;
            }
            case 10:
            {
                this.currentCultureInfo = new CultureInfo("pl-PL");
                break;
            }
            case 11:
            {
                this.currentCultureInfo = new CultureInfo("tr-TR");
                break;
            }
            case 12:
            {
                this.currentCultureInfo = new CultureInfo("pt-BR");
                break;
            }
            default:
            {
                this.currentCultureInfo = CultureInfo.CurrentCulture;
                break;
            }
        }
        // Falls back to the invariant culture if no culture was set.
        if (this.currentCultureInfo == null)
        {
            this.currentCultureInfo = CultureInfo.InvariantCulture;
        }
    }

    /// <summary>
    /// The index is stored before the culture is refreshed, since UpdateCurrentCulture reads it.
    /// </summary>
    public void SetCurrentTranslationDictionary(Dictionary<string, string[]> dict, int idx)
    {
        this.dictTranslation = dict;
        this.currentLanguageIndex = idx;
        this.UpdateCurrentCulture();
    }

    /// <summary>
    /// A null or empty ID counts as owned; otherwise the ID must be found in tool_inventory.
    /// </summary>
    public bool IsToolOwned(string id)
    {
        if (id == null || id == string.Empty)
        {
            return true;
        }
        return DiggerTool.FindToolByID(id, this.tool_inventory) != null;
    }

    /// <summary>
    /// Makes job the current mission and resets every per-subtask array and the job's mess
    /// counters; UpdateCurrentSubtask, IsMissionComplete and ForceCompleteMission index these
    /// arrays and need this to have run first.
    /// </summary>
    public void InitMission(Mission job)
    {
        this.current_job = job;
        this.job_timer = 0f;
        this.current_subtask = 0;
        this.is_job_complete = false;
        this.is_task_complete = new bool[this.current_job.subtasks.Length];
        this.is_task_unlocked = new bool[this.current_job.subtasks.Length];
        this.is_task_done = new bool[this.current_job.subtasks.Length];
        this.task_progress = new float[this.current_job.subtasks.Length];
        this.task_too_deep_or_high = new float[this.current_job.subtasks.Length];
        this.cleanup_needed = new float[this.current_job.subtasks.Length];
        this.correct_material = new float[this.current_job.subtasks.Length];
        for (int i = 0; i < this.current_job.subtasks.Length; i++)
        {
            this.is_task_complete[i] = false;
            // Sequential subtasks start locked and the others start unlocked.
            this.is_task_unlocked[i] = (this.current_job.subtasks[i].sequential ? false : true);
            this.is_task_done[i] = false;
            this.task_progress[i] = 0f;
            this.task_too_deep_or_high[i] = 0f;
            this.cleanup_needed[i] = 0f;
            // Material correctness starts at 100, the other measures at 0.
            this.correct_material[i] = 100f;
        }
        job.mess_dig = 0f;
        job.mess_dump = 0f;
    }

    /// <summary>
    /// Builds the culture on first use if no language has been set yet.
    /// </summary>
    public CultureInfo GetCurrentCultureInfo()
    {
        if (this.currentCultureInfo == null)
        {
            this.UpdateCurrentCulture();
        }
        return this.currentCultureInfo;
    }

    /// <summary>
    /// A subtask counts as complete at 75 percent progress or more. current_subtask is left at the
    /// first unfinished subtask, the one in hand, or at the subtask count when all are complete.
    /// </summary>
    public void UpdateCurrentSubtask()
    {
        if (this.current_job == null)
        {
            return;
        }
        // The first pass refreshes each subtask's complete flag from its progress and leaves
        // current_subtask at the subtask count.
        this.current_subtask = 0;
        while (this.current_subtask < this.current_job.subtasks.Length)
        {
            this.is_task_complete[this.current_subtask] = this.task_progress[this.current_subtask] >= 75f;
            this.current_subtask++;
        }
        bool allComplete = true;
        bool[] completed = this.is_task_complete;
        // The second pass moves current_subtask to the first incomplete index only: progress 80,
        // 50, 10 gives flags true, false, false, current_subtask 1 and is_job_complete false.
        for (int i = 0; i < completed.Length; i++)
        {
            if (!completed[i])
            {
                this.current_subtask = allComplete ? i : this.current_subtask;
                allComplete = false;
            }
        }
        this.is_job_complete = allComplete;
    }

    /// <summary>
    /// Marks every subtask complete at 100 percent and moves current_subtask past the last one.
    /// </summary>
    public void ForceCompleteMission()
    {
        for (int i = 0; i < this.current_job.subtasks.Length; i++)
        {
            this.is_task_complete[i] = true;
            this.task_progress[i] = 100f;
        }
        this.current_subtask = this.current_job.subtasks.Length;
    }

    /// <summary>
    /// Refreshes the complete flags with the same 75 percent rule but stops at the first incomplete
    /// subtask, so later flags keep their earlier values; returns false before any mission is set
    /// up.
    /// </summary>
    public bool IsMissionComplete()
    {
        if (this.current_job == null || this.is_task_complete == null)
        {
            return false;
        }
        for (int i = 0; i < this.current_job.subtasks.Length; i++)
        {
            this.is_task_complete[i] = this.task_progress[i] >= 75f;
            if (!this.is_task_complete[i])
            {
                return false;
            }
        }
        return true;
    }

    public void DrawGameState(Vector2 pos, Vector2 size, bool show_money = true)
    {
    }

    public bool DrawNewCertificate(Vector2 pos, Vector2 size, int num_new_certificates)
    {
        return false;
    }

    /// <summary>
    /// Save-slot summary filled by GetPlayerInfo; its time uses ":" separators.
    /// </summary>
    public struct ShortInfo
    {
        public string companyName;

        public string playerName;

        public string cityName;

        public int stars;

        public int money;

        public int numLevelsCompleted;

        public string time;

        public int photoNum;
    }
}
