using UnityEngine;

/// <summary>
/// A level popup on the map, named after its job's scene as the map's level objects are. Reload
/// lights the stars the current profile holds for that job.
/// </summary>
public class PopupLevel : MonoBehaviour
{
    public void Reload()
    {
        Mission mission = Mission.FindJobBySceneName(this.name, GameGUI.Instance.Missions);
        if (mission == null)
        {
            return;
        }
        foreach (StarCalculator stars in this.GetComponentsInChildren<StarCalculator>(true))
        {
            stars.CalcStars(mission.scene, mission);
        }
    }
}
