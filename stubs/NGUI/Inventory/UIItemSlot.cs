// Stands in for the NGUI inventory example's UIItemSlot, the base of UIEquipmentSlot and UIStorageSlot:
// a slot showing one item's name on its label; clicking it swaps the item being carried with the slot's item.
using UnityEngine;

public abstract class UIItemSlot : MonoBehaviour
{
    public UILabel label;

    /// <summary>
    /// The label's own text, shown while the slot is empty.
    /// </summary>
    private string mText;

    /// <summary>
    /// The item carried between slots, shared by all of them.
    /// </summary>
    private static InvGameItem mDraggedItem;

    /// <summary>
    /// The item the slot shows.
    /// </summary>
    protected abstract InvGameItem observedItem { get; }

    /// <summary>
    /// Puts the item in the slot and returns the one that was there (or the item itself if the slot
    /// refuses it).
    /// </summary>
    protected abstract InvGameItem Replace(InvGameItem item);

    private void Update()
    {
        if (this.label != null)
        {
            InvGameItem item = this.observedItem;
            this.mText = this.mText ?? this.label.text;
            this.label.text = item != null ? item.name : this.mText;
        }
    }

    private void OnClick()
    {
        mDraggedItem = this.Replace(mDraggedItem);
    }
}
