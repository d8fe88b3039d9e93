// Stands in for the game's Steam wrapper (Steam cloud save, achievements and client language), kept
// in files under Application.persistentDataPath; the client language comes from PlayerPrefs "steam_language".
using System.Collections.Generic;
using System.IO;
using System.Text.Json;
using UnityEngine;

public class Steamworks : Singleton<Steamworks>
{
    private string CloudPath
    {
        get
        {
            return Path.Combine(Application.persistentDataPath, "steam_cloud.json");
        }
    }

    private string AchievementsPath
    {
        get
        {
            return Path.Combine(Application.persistentDataPath, "steam_achievements.txt");
        }
    }

    /// <summary>
    /// There is no client to connect to; the files are read when asked for.
    /// </summary>
    public void Initialize()
    {
    }

    /// <summary>
    /// Replaces the dictionary with the saved one; with nothing saved yet it is left as it is.
    /// </summary>
    public void LoadGameCloud(ref Dictionary<string, string> saveGame)
    {
        if (File.Exists(this.CloudPath))
        {
            saveGame = JsonSerializer.Deserialize<Dictionary<string, string>>(File.ReadAllText(this.CloudPath));
        }
    }

    public void SaveGameCloud(Dictionary<string, string> saveGame)
    {
        File.WriteAllText(this.CloudPath, JsonSerializer.Serialize(saveGame));
    }

    /// <summary>
    /// Achievements are remembered by number, so the aliases of an id share it.
    /// </summary>
    public void IsAchievementAchieved(AchievementID id, ref bool achieved)
    {
        achieved = File.Exists(this.AchievementsPath) && new List<string>(File.ReadAllLines(this.AchievementsPath)).Contains(((uint)id).ToString());
    }

    public void AwardAchievement(AchievementID id)
    {
        bool achieved = false;
        this.IsAchievementAchieved(id, ref achieved);
        if (!achieved)
        {
            File.AppendAllText(this.AchievementsPath, ((uint)id).ToString() + "\n");
        }
    }

    public string GetCurrentGameLanguage()
    {
        return PlayerPrefs.GetString("steam_language", "english");
    }
}
