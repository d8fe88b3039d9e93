/// <summary>
/// Holds one tutorial step: the events that start and end it, a target name, a numeric condition,
/// localization keys, and flags for blocking vehicles and showing controls. The constructor copies
/// each argument, and any trailing strings become the localizationKey array.
/// </summary>
public class TutorialStep
{
	public TutorialEvent enterCondition;

	public TutorialEvent exitCondition;

	public string targetName;

	public float conditionValue;

	public string[] localizationKey;

	public bool blockVehicles;

	public bool displayControls;

	public string control;

	public TutorialStep(TutorialEvent enterCondition, TutorialEvent exitCondition, string targetName, float conditionValue, bool blockVehicles, bool displayControls, string control, params string[] localizationKey)
	{
		this.enterCondition = enterCondition;
		this.exitCondition = exitCondition;
		this.targetName = targetName;
		this.conditionValue = conditionValue;
		this.localizationKey = localizationKey;
		this.blockVehicles = blockVehicles;
		this.displayControls = displayControls;
		this.control = control;
	}
}
