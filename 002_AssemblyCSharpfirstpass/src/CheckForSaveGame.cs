using UnityEngine;

/// <summary>
/// On each profile card of the select-profile screen. RunStart shows the card's saved player, or
/// the empty slot when SaveSlot holds no save. Showing the saved part again re-runs the
/// ChangeLabelOnPlayerCard labels under it, which read the slot themselves.
/// </summary>
public class CheckForSaveGame : MonoBehaviour
{
    public int SaveSlot;

    public GameObject savedPlayer;

    public GameObject emptySlot;

    public void RunStart()
    {
        // GetPlayerInfo gives an empty company name for an empty slot.
        bool saved = !string.IsNullOrEmpty(GameState.Instance.GetPlayerInfo(this.SaveSlot, GameGUI.Instance.Missions).companyName);
        if (this.savedPlayer)
        {
            this.savedPlayer.SetActive(false);
            this.savedPlayer.SetActive(saved);
        }
        if (this.emptySlot)
        {
            this.emptySlot.SetActive(!saved);
        }
    }
}
