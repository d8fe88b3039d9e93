// Stands in for the NGUI inventory example's InvEquipment: the items a character wears, one per slot, with
// each item's model attached to the character's attachment points for its slot.
using System;
using System.Collections.Generic;
using UnityEngine;

public class InvEquipment : MonoBehaviour
{
    private Dictionary<InvBaseItem.Slot, InvGameItem> mItems = new Dictionary<InvBaseItem.Slot, InvGameItem>();

    /// <summary>
    /// Puts the item in its kind's slot and returns what was there.
    /// </summary>
    public InvGameItem Equip(InvGameItem item)
    {
        if (item == null || item.baseItem == null)
        {
            return item;
        }
        return this.Replace(item.baseItem.slot, item);
    }

    /// <summary>
    /// Puts the item (or nothing, for null) in the slot and returns what was there. An item that
    /// does not belong in the slot, or the slot None, is refused: the item itself is returned.
    /// The slot's attachment points then show the item's model (or none).
    /// </summary>
    public InvGameItem Replace(InvBaseItem.Slot slot, InvGameItem item)
    {
        if (slot == InvBaseItem.Slot.None || (item != null && (item.baseItem == null || item.baseItem.slot != slot)))
        {
            return item;
        }
        InvGameItem previous = this.GetItem(slot);
        this.mItems[slot] = item;
        this.Attach(slot, item != null ? item.baseItem.attachment : null);
        return previous;
    }

    /// <summary>
    /// InvAttachmentPoint.Attach on every point under the character for the slot. The example's
    /// InvAttachmentPoint is compiled with the game, so it is reached by name.
    /// </summary>
    private void Attach(InvBaseItem.Slot slot, GameObject model)
    {
        foreach (MonoBehaviour point in this.GetComponentsInChildren<MonoBehaviour>())
        {
            Type type = point.GetType();
            if (type.Name == "InvAttachmentPoint" && slot.Equals(type.GetField("slot").GetValue(point)))
            {
                type.GetMethod("Attach").Invoke(point, new object[] { model });
            }
        }
    }

    public InvGameItem GetItem(InvBaseItem.Slot slot)
    {
        InvGameItem item;
        this.mItems.TryGetValue(slot, out item);
        return item;
    }
}
