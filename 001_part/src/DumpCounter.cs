/*
 * Keeps a running total of dumped amounts that other code can add to, read and reset.
 */
using UnityEngine;

public class DumpCounter : MonoBehaviour {

    public float dumpedAmount;

    public void AddAmount(float amount)
    {
        this.dumpedAmount += amount;
    }

    public float GetAmount()
    {
        return this.dumpedAmount;
    }

    public void ResetCounter()
    {
        this.dumpedAmount = 0f;
    }
}
