/*
 * Turns two gates open once a task passes a threshold or is complete. Update polls GameState each
 * frame and, the first time the condition holds, records each gate's starting yaw and sets
 * rotateing. From then on StartRotate runs every frame. It moves curvePos from 0 to 1 and turns
 * the gates apart by OpeningAmount scaled by Curve.
 */
using UnityEngine;

public class GateOpener : MonoBehaviour
{
	
	public Transform PositiveGate;
	public Transform NegativeGamte;
	public float OpeningAmount;
	public AnimationCurve Curve;
	public int Suptask;
	public float Procent;
	
	private float offsetPos;
	private float offsetNeg;
	private bool loop;
	private float curvePos;
	private Vector3 eulPos;
	private Vector3 eulNeg;
	private bool rotateing;

    public float TimeToOpen = 0.5f;

	// Use this for initialization
	void Start ()
	{
        // Turns the open time into its reciprocal, a rate: 0.5 gives 0.5 / 0.25 = 2, so curvePos
        // gains 2 per second and reaches 1 after 0.5 s.
        TimeToOpen = TimeToOpen / (TimeToOpen*TimeToOpen);
	}
	
	// Update is called once per frame
	void Update ()
	{
        if (Singleton<GameState>.Instance)
        {
            if (Singleton<GameState>.Instance.task_progress[Suptask] > Procent || Singleton<GameState>.Instance.is_task_complete[Suptask])
            {
                if (rotateing == false)
                {
                    // An offset within 0.0001 of zero counts as not yet recorded, so a gate whose
                    // yaw really is 0 is simply read again as 0.
                    if (offsetPos < 0.0001f && offsetPos > -0.0001f)
                    {
                        offsetPos = PositiveGate.transform.eulerAngles.y;
                    }
                    
                    if (offsetNeg < 0.0001f && offsetNeg > -0.0001f)
                    {
                        offsetNeg = NegativeGamte.transform.eulerAngles.y;
                    }
                    rotateing = true;
                }
            }
        }
        if(rotateing)
            StartRotate();
	}

    private void StartRotate()
    {
        curvePos += TimeToOpen * Time.deltaTime;
        // Without loop, curvePos stays at 1 and the gates hold at the curve's end value.
        if(curvePos > 1 && loop)
        {
            curvePos = curvePos - 1;
        }
        else if(curvePos > 1 && !loop)
        {
            curvePos = 1;
        }
        eulPos.y = offsetPos + OpeningAmount * Curve.Evaluate(curvePos);
        eulNeg.y = OpeningAmount * Curve.Evaluate(curvePos) - offsetNeg;
        PositiveGate.transform.localEulerAngles = eulPos;
        // The whole vector is negated, so this gate starts at its offset and turns the mirrored way:
        // offset 90 and amount 80 at curve value 1 gives 10.
        NegativeGamte.transform.localEulerAngles = eulNeg * -1;
    }
}
