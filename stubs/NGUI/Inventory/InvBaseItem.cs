// Stands in for the NGUI inventory example's InvBaseItem: an item kind in a database, with its id, the
// equipment slot it goes in and the range of levels a drawn item of this kind gets.
using System;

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
    public Slot slot;
    public int minItemLevel = 1;
    public int maxItemLevel = 10;
}
