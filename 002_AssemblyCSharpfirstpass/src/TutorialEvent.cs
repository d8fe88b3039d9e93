/// <summary>
/// The conditions that open and close a tutorial step (TutorialController.EvaluateCondition).
/// </summary>
public enum TutorialEvent
{
    Allways,
    ContinueKey,
    EnterVehicle,
    FillBucket,
    Dig,
    Dump,
    FillVehicle,
    EmptyVehicle,
    FinishJob,
    Tidyness,
    AttachBucket,
    DetachBucket
}
