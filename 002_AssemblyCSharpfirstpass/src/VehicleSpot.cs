using UnityEngine;

/// <summary>
/// This is responsible for the other levelselect images showing the different vehicles needed to PASS the level with special diploma
/// </summary>
public class VehicleSpot : MonoBehaviour 
{
    public GameObject[] TheOptions;
    public GameObject Have;
    public GameObject Donthave;
    
    public void UpdateLook(string TypeOfVehicle, bool DoYouHave)
    {
        Have.SetActive(false);
        Donthave.SetActive(false);
        if (DoYouHave)
        {
            Have.SetActive(true);
        }
        else
        {
            Donthave.SetActive(true);
        }
        
        // An unknown vehicle name, such as "none", hides both the owned and missing markers and
        // all options.
        bool found = false;
        foreach (GameObject option in TheOptions)
        {
            if (option.name == TypeOfVehicle)
            {
                option.SetActive(true);
                found = true;
            }
            else
            {
                option.SetActive(false);
            }
        }  
        if (!found)
        {
            Have.SetActive(false);
            Donthave.SetActive(false);
        }
    }
}
