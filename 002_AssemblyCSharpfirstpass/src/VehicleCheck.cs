/*
 * Shows or hides one vehicle set on the level-select screen, depending on the current job's
 * diploma string. It then lists that set's vehicles, checks each against the tool inventory and
 * marks the list usable on the job. GUIUpdate fills VechicalStrings and IsTrue, and CanBeSelected
 * reads IsTrue, so GUIUpdate must run first. A set is activated only if every vehicle it lists is
 * owned. Set 1 falls back to OtherSet, and if neither set can be used, the continue button is
 * disabled and UsableVehicles is cleared.
 */
using UnityEngine;
using System.Linq;

/// <summary>
/// This is responsible for the other levelselect showing the different vehicles needed to PASS the level with special diploma
/// you need to make sure that sets don't share vehicles and try to have atleast two or more different possiblities for each level.
/// sets are number 1 and 2, number 0 is the diploma set..
/// </summary>
public class VehicleCheck : MonoBehaviour 
{
    public VehicleSpot[] VehicalSpots;
    public GameObject ActiveSelection;
    public GameObject InActiveSelection;
    public VehicleCheck OtherSet;
    public GameObject CantSelectError;
    public int SetNumber;
    public GameObject labelSelectVehicleSet;
    public GameObject labelVehicleSet; 
    
    private Vector3 EnabledPos;
    private Vector3 DisabledPos;
    public string[] VechicalStrings;
    public bool[] IsTrue;

    private void Awake()
    {
        EnabledPos = transform.localPosition;
        // Hidden sets are moved 2000 units up in local space rather than deactivated. Unity runs
        // Awake before OnEnable, so the shown position is stored before OnEnable moves the panel.
        DisabledPos = new Vector3(EnabledPos.x, EnabledPos.y + 2000f, EnabledPos.z);
    }
    private void OnEnable()
    {
        if (Singleton<GameState>.Instance.current_job == null)
            return;
            
        // The flag is true when the diploma string is empty. In that case sets 1 and 2 are hidden;
        // otherwise set 0 is hidden.
        bool diploma = (Singleton<GameState>.Instance.current_job.diploma == string.Empty) ? true : false;
        //hide if not the right diploma type
        bool showSet = true;
        if (diploma)
        {
            if (SetNumber == 1 || SetNumber == 2)
                showSet = false;
        }
        else
        {
            if (SetNumber == 0)
                showSet = false;
        }
            
        if (!showSet)
        {
            transform.localPosition = DisabledPos;
            return;
        }
        else
            transform.localPosition = EnabledPos;

        //select the correct vehicles
        GUIUpdate();

        //visualise error message
        CantSelectError.SetActive(!CanBeSelected());

        // Looks up the sibling named btn_Continue under the parent. It starts enabled, and each
        // later branch can only switch it off.
        UIButton continueButton = transform.parent.Find("btn_Continue").GetComponent<UIButton>();
        continueButton.isEnabled = true;
        
        if (SetNumber == 0)
        {
            if (CanBeSelected())
            {
                continueButton.isEnabled = true;
                Activate();
            }
            else
            {
                continueButton.isEnabled = false;
                Singleton<GameState>.Instance.current_job.UsableVehicles = null;
                Deactivate();
            }
        }
        else if (SetNumber == 1)
        {
            if (CanBeSelected())
            {
                continueButton.isEnabled = true;
                Activate();
            }
            else
            {
                // OtherSet's IsTrue is rebuilt here so that its CanBeSelected reflects this job,
                // whatever state OtherSet was left in.
                OtherSet.GUIUpdate();
                if (OtherSet.CanBeSelected())
                {
                    continueButton.isEnabled = true;
                    OtherSet.Activate();
                }
                else
                {
                    continueButton.isEnabled = false;
                    Singleton<GameState>.Instance.current_job.UsableVehicles = null;
                    Deactivate();
                    OtherSet.Deactivate();
                }
            }
        }
        
        // For scenes whose name contains _S2 or _S6, the button stays disabled while MISSION_S1
        // has zero stars, even if a vehicle set is usable.
        if (Singleton<GameState>.Instance.current_job.scene.Contains("_S2") || Singleton<GameState>.Instance.current_job.scene.Contains("_S6") )
        {
            if (Mission.FindJobBySceneName("MISSION_S1", Singleton<GameGUI>.Instance.Missions).num_stars == 0)
            {
                continueButton.isEnabled = false;
            }
        }
        
        // showSet is always true at this point. A panel that has an OtherSet shows the select
        // prompt; one without it shows the plain label.
        if (showSet && labelSelectVehicleSet != null)
        {
            labelSelectVehicleSet.SetActive(OtherSet != null);
            labelVehicleSet.SetActive(OtherSet == null);
        }
    }
    
    public void GUIUpdate()
    {
        if (Singleton<GameState>.Instance.current_job.required_tools != null && Singleton<GameState>.Instance.current_job.required_tools != string.Empty)
        {
            //find vehicles
            if (SetNumber == 1 || SetNumber == 0)
            {
                //set1,diploma
                VechicalStrings = Singleton<GameState>.Instance.current_job.required_tools.Split(new char[]
                {
                    ','
                });
            }
            else
            {
                //set2
                VechicalStrings = Singleton<GameState>.Instance.current_job.diploma.Split(new char[]
                {
                    ','
                });
            }
            // IsTrue is rebuilt each update, so CanBeSelected reflects the latest inventory.
            IsTrue = new bool[VechicalStrings.Length];
            // Only four spots are drawn, so VehicalSpots needs at least four entries. If there are
            // more than four names, the extra IsTrue entries are never set and stay false. For
            // example, "a,b,c,d,e" leaves IsTrue[4] false, so the set can never be selected.
            for (int i = 0; i < 4; i++)
            {
                if (i < VechicalStrings.Length)
                {
                    //check if we have
                    bool useCurrentVehicle = false;
                    foreach (DiggerTool drivableVehicle in Singleton<GameState>.Instance.tool_inventory)
                    {
                        // Names must match exactly, and the split names are not trimmed.
                        if (drivableVehicle.name == VechicalStrings[i])
                        {
                            useCurrentVehicle = true;
                        }
                    }
                    VehicalSpots[i].UpdateLook(VechicalStrings[i], useCurrentVehicle);
                    IsTrue[i] = useCurrentVehicle;
                }
                else
                {
                    VehicalSpots[i].UpdateLook("none", true);
                }
            }   
        }
        else
        {
            // Nothing required: no vehicles are listed or missing, whatever the last job needed.
            VechicalStrings = new string[0];
            IsTrue = new bool[0];
            VehicalSpots[0].UpdateLook("none", true);
            VehicalSpots[1].UpdateLook("none", true);
            VehicalSpots[2].UpdateLook("none", true);
            VehicalSpots[3].UpdateLook("none", true);            
        }
    }
    
    /// <summary>
    /// Returns true only if no entry is false. If there are no required tools, IsTrue is empty, so
    /// an empty job counts as selectable.
    /// </summary>
    public bool CanBeSelected()
    {
        bool canBeSelected = true;
        foreach (bool b in IsTrue)
        {
            if (!b)
                canBeSelected = false;
        }
        return canBeSelected;
    }
    
    public void Activate()
    {
        ActiveSelection.SetActive(true);
        InActiveSelection.SetActive(false);
        // The chosen set's names become the job's usable vehicles, and the paired set is switched
        // to its inactive look.
        Singleton<GameState>.Instance.current_job.UsableVehicles = VechicalStrings;
        if (OtherSet != null)
            OtherSet.Deactivate();
    }
    
    public void Deactivate()
    {
        ActiveSelection.SetActive(false);
        InActiveSelection.SetActive(true);
    }
    
    /// <summary>
    /// Clicking switches to this set only when every vehicle it lists is owned; otherwise the
    /// current selection stays.
    /// </summary>
    public void OnClickChange()
    {
        if (CanBeSelected())
        {
            Activate();
        }
    }
}
