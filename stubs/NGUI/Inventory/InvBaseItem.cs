// Stands in for the NGUI inventory example's InvBaseItem: an item kind in a database, with its id, name, the
// equipment slot it goes in, the model shown where it is worn and the range of levels a drawn item gets.
using System;
using UnityEngine;

[Serializable]
public class InvBaseItem
{
    public enum Slot
    {
        None,
        Head,
        Body,
        Hands,
        Legs,
        Feet,
        Weapon,
        Shield,
    }

    public int id;
    public string name;
    public Slot slot;
    public GameObject attachment;
    public int minItemLevel = 1;
    public int maxItemLevel = 10;
}
