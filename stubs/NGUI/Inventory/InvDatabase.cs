// Stands in for the NGUI inventory example's InvDatabase: a component holding item kinds; every
// enabled database is in the static list, and an id is looked up across all of them.
using System.Collections.Generic;
using UnityEngine;

public class InvDatabase : MonoBehaviour
{
    public static List<InvDatabase> list = new List<InvDatabase>();

    public List<InvBaseItem> items = new List<InvBaseItem>();

    private void OnEnable()
    {
        list.Add(this);
    }

    private void OnDisable()
    {
        list.Remove(this);
    }

    /// <summary>
    /// The first item kind with this id, or null.
    /// </summary>
    public static InvBaseItem FindByID(int id)
    {
        foreach (InvDatabase db in list)
        {
            foreach (InvBaseItem item in db.items)
            {
                if (item.id == id)
                {
                    return item;
                }
            }
        }
        return null;
    }
}
