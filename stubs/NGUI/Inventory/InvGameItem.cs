// Stands in for the NGUI inventory example's InvGameItem: one item a player holds, of an InvBaseItem
// kind, with its own quality and level.
using System;

[Serializable]
public class InvGameItem
{
    /// <summary>
    /// Twelve grades, worst first (the examples draw one at random from 0 to 11).
    /// </summary>
    public enum Quality
    {
        Ruined,
        Broken,
        Poor,
        Worn,
        Plain,
        Good,
        Fine,
        Superior,
        Excellent,
        Rare,
        Heroic,
        Mythic,
    }

    public Quality quality = Quality.Plain;
    public int itemLevel = 1;

    private InvBaseItem mBaseItem;

    public InvGameItem(int id, InvBaseItem bi)
    {
        this.mBaseItem = bi;
    }

    public InvBaseItem baseItem
    {
        get { return this.mBaseItem; }
    }

    /// <summary>
    /// The kind's name after the quality ("Superior Sword"), as slots show it.
    /// </summary>
    public string name
    {
        get { return this.mBaseItem != null ? this.quality + " " + this.mBaseItem.name : null; }
    }
}
