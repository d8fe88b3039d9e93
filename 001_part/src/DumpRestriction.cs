/*
 * A Restriction that hides its own renderer before the base start logic runs.
 */
using UnityEngine;

public class DumpRestriction : Restriction
{
    // Use this for initialization
    protected override void Start()
    {
        if (this.renderer)
        {
            this.renderer.enabled = false;
        }

        base.Start();
    }
}
