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
        bool saved = GameState.Instance.DoesSaveGameExist(this.SaveSlot);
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
