// Stands in for the NGUI inventory example's UIItemStorage: a numbered list of item places (a bag)
// that storage slots show.
using System.Collections.Generic;
using UnityEngine;

public class UIItemStorage : MonoBehaviour
{
    private List<InvGameItem> mItems = new List<InvGameItem>();

    public InvGameItem GetItem(int slot)
    {
        return slot >= 0 && slot < this.mItems.Count ? this.mItems[slot] : null;
    }

    /// <summary>
    /// Puts the item (or nothing, for null) in the place and returns what was there; a negative
    /// place is refused and the item returned.
    /// </summary>
    public InvGameItem Replace(int slot, InvGameItem item)
    {
        if (slot < 0)
        {
            return item;
        }
        while (this.mItems.Count <= slot)
        {
            this.mItems.Add(null);
        }
        InvGameItem previous = this.mItems[slot];
        this.mItems[slot] = item;
        return previous;
    }
}
