using UnityEngine;

/// <summary>
/// An example script that equips a random item from the first database when clicked.
/// </summary>

[AddComponentMenu("NGUI/Examples/Equip Random Item")]
public class EquipRandomItem : MonoBehaviour
{
	public InvEquipment equipment;

	void OnClick ()
	{
		if (equipment == null) return;

		var items = InvDatabase.list[0].items;
		if (items.Count == 0) return;

		int maxQualities = 12;
		// Here id is the index within the first database's list, and it is also passed as the
		// item's ID.
		int id = Random.Range(0, items.Count);
		InvBaseItem bi = items[id];

		InvGameItem item = new InvGameItem(id, bi);
		item.quality = (InvGameItem.Quality)Random.Range(0, maxQualities);
		item.itemLevel = NGUITools.RandomRange(bi.minItemLevel, bi.maxItemLevel);
		equipment.Equip(item);
	}
}
