/*
 * Drives a scene's rear light and flare objects from the player's movement input for the selected
 * vehicle. Start finds both objects by name, hides them and disables the component; the selection
 * event re-enables it only on the selected vehicle. Each Update reads the movement axes for the
 * current control scheme, and HandleBreakLights runs a short brake-light cycle.
 */
using UnityEngine;

public class VehicleLights : MonoBehaviour
{
    private bool breaking;
    private bool didBreak;
    private bool isGettingMovementInput;
    private float breakTime;
    private float breakLightTime = 0.7f;
    private float epsilon = 0.0001f;
    private GameObject rearLights;
    private GameObject rearLightsFlare;

    void Start()
    {
        GameHandler.OnSelectedVehicle += VehicleSelected;
        rearLightsFlare = GameObject.Find("LightFlare_RearLights");
        if (rearLightsFlare)
        {
            rearLightsFlare.SetActive(false);
        }

        rearLights = GameObject.Find("RearLights");
        if (rearLights)
        {
            rearLights.SetActive(false);
        }

        enabled = false;
    }

    void Update()
    {
        float movement = 0;
        // Control schemes not listed leave movement at 0, which counts as no input.
        switch (GameHandler.Instance.controlScheme)
        {
            case ControlScheme.KEYBOARD_NONREAL:
                movement = Input.GetAxis("Movement");

                break;
            case ControlScheme.KEYBOARD_REAL_TOGGLE:
            case ControlScheme.XBOX_CONTROLLER_TOGGLE:
                movement = Input.GetAxis("LeftTrack") + Input.GetAxis("RightTrack");

                break;
        }

        // Input within ±0.0001 counts as none. Any real input clears the brake flags, so the next
        // release flashes again.
        isGettingMovementInput = movement > epsilon || movement < -epsilon;
        if (isGettingMovementInput)
        {
            breaking = false;
            didBreak = false;
        }

        HandleBreakLights(movement);
    }
    
    private void HandleBreakLights(float movement)
    {
        if (!rearLights || !rearLightsFlare)
        {
            return;
        }

        // Reverse input keeps the rear lights on with the flare off.
        if (movement < 0)
        {
            rearLights.SetActive(true);
            rearLightsFlare.SetActive(false);
        }

        // On the first frame without input, the flare turns on for breakLightTime, and didBreak
        // then blocks a repeat. Example: a release at Time.time 10 keeps the flare on until just
        // after 10.7; the rear lights stay on until forward input.
        if (!breaking && !isGettingMovementInput && !didBreak)
        {
            breakTime = Time.time;
            breaking = true;
            rearLights.SetActive(true);
            rearLightsFlare.SetActive(true);
        }
        else if (breaking) 
        {
            if (Time.time > breakTime + breakLightTime)
            {
                if (rearLightsFlare)
                {
                    rearLightsFlare.SetActive(false);
                }
                breaking = false;
                didBreak = true;
            }
        }
        else if (movement > 0)
        {
            if (rearLightsFlare)
            {
                rearLightsFlare.SetActive(false);
            }
            rearLights.SetActive(false);
        }
    }

    private void VehicleSelected(GameObject selectedVehicle)
    {
        // If either light object is missing, the component keeps its state, which after Start
        // means disabled.
        if (!rearLights || !rearLightsFlare)
        {
            return;
        }

        enabled = (selectedVehicle == this.gameObject);

        rearLights.SetActive(enabled);
        rearLightsFlare.SetActive(enabled);
    }

    void OnDestroy()
    {
        GameHandler.OnSelectedVehicle -= VehicleSelected;
    }
}
