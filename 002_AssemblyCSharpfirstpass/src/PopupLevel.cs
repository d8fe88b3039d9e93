using UnityEngine;

/// <summary>
/// A level popup on the map, on or under the level object named after its job's scene. Reload
/// shows the current profile's view of that job: its shown labels read the profile again and its
/// stars light the job's stars. A click on it opens the job's briefing.
/// </summary>
public class PopupLevel : MonoBehaviour
{
    public void Reload()
    {
        Mission mission = this.FindJob();
        // Showing a label again re-runs its OnEnable; hidden labels read the profile when shown.
        foreach (ChangeLabelOnPlayerCard label in this.GetComponentsInChildren<ChangeLabelOnPlayerCard>())
        {
            label.gameObject.SetActive(false);
            label.gameObject.SetActive(true);
        }
        if (mission != null)
        {
            foreach (StarCalculator stars in this.GetComponentsInChildren<StarCalculator>(true))
            {
                stars.CalcStars(mission.scene, mission);
            }
        }
    }

    /// <summary>
    /// The job becomes the current one, which the briefing's labels, stars and vehicle sets show.
    /// </summary>
    private void OnClick()
    {
        GameState.Instance.current_job = this.FindJob();
        GameGUI.Instance.forground = GameGUI.ForgroundGUI.JobBreafing;
    }

    private Mission FindJob()
    {
        Mission mission = null;
        for (Transform t = this.transform; t && mission == null; t = t.parent)
        {
            mission = Mission.FindJobBySceneName(t.name, GameGUI.Instance.Missions);
        }
        return mission;
    }
}
