/*
 * Runs a debug-only screenshot panel that the Print key opens. While showPrintScreen is set, OnGUI
 * nearly stops game time, frees the cursor, disables look and camera-control components on the
 * main camera, and draws fields for output size and toggles for vehicles and skybox. Save calls
 * CaptureScreen, which renders the main camera off-screen at the chosen size and writes a PNG
 * under Application.dataPath/Screenshots. Camera components, cursor and time scale are restored on
 * the next GUI event that finds the panel closed.
 */
using System;
using System.Collections.Generic;
using System.IO;
using UnityEngine;
using MouseAndControllerLook = MouseLook;

public class ScreenCapturer : Singleton<ScreenCapturer>
{
    private bool showPrintScreen;
    private bool showSkybox = true;
    private bool showVehicles = true;
    private bool lockAspect = true;
    /// <summary>
    /// Stays true if the cursor was locked at any point while the panel was open, so the closed
    /// branch knows whether to lock it again.
    /// </summary>
    private bool mouseWasLocked;

    private int resWidth;
    private int resHeight;

    private string resWidthString = "0";
    private string resHeightString = "0";

    private Material skyboxMaterial;
    /// <summary>
    /// Components found on the main camera, and on its parent for mcParent, kept so the closed
    /// branch re-enables exactly those.
    /// </summary>
    private MouseAndControllerLook mc;
    private MouseAndControllerLook mcParent;
    private CameraController cc;
    private FlyingCamera fc;
    private List<GameObject> vehicles = new List<GameObject>();

    protected override void Awake()
    {    
        if (resWidth == 0)
        {
            resWidth = Screen.width;
        }

        if (resHeight == 0)
        {
            resHeight = Screen.height;
        }

        base.Awake();
    }

    /// <summary>
    /// Unity calls this for every GUI event, several times per frame, so each step below repeats
    /// for as long as its branch holds.
    /// </summary>
    public void OnGUI()
    {
        if (!Debug.isDebugBuild)
        {
            return;
        }

        if (Input.GetKeyDown(KeyCode.Print))
        {
            ShowScreenshotScreen();
        }

        if (showPrintScreen)
        {
            // Near zero rather than zero; the closed branch looks for this exact value to tell the
            // panel's scale from any other.
            Time.timeScale = 0.000001f;
            // Kept over the later GUI calls, which find the cursor already freed.
            mouseWasLocked |= Singleton<GameHandler>.Instance.CursorIsLocked;
            Singleton<GameHandler>.Instance.CursorIsLocked = false;
            Screen.lockCursor = false;

            // The locked height is derived from this ratio: for example, 1920x1080 gives 1.778, so
            // a typed width of 1280 yields a height of 720.
            float aspect = (float)Screen.width / (float)Screen.height;

            Camera camera = Camera.main;
            if (camera)
            {
                mc = camera.GetComponent<MouseAndControllerLook>();
                mcParent = camera.transform.parent != null ? camera.transform.parent.GetComponent<MouseAndControllerLook>() : null;
                cc = camera.GetComponent<CameraController>();
                fc = camera.GetComponent<FlyingCamera>();

                if (mc)
                {
                    mc.enabled = false;
                }

                if (mcParent)
                {
                    mcParent.enabled = false;
                }

                if (cc)
                {
                    cc.enabled = false;
                }

                if (fc)
                {
                    fc.enabled = false;
                }
            }
            
            GUI.BeginGroup(new Rect(510, 10, 500, 400));
            GUI.Box(new Rect(0, 0, 500, 400), string.Empty);

            GUI.Label(new Rect(20, 20, 120, 25), "Resolution width");
            GUI.Label(new Rect(20, 45, 120, 25), "Resolution height");

            resWidthString = GUI.TextField(new Rect(130, 20, 40, 25), resWidthString);
            double value;
            bool parsed = double.TryParse(resWidthString, out value);
            // Text that does not parse gives 0, which CaptureScreen replaces with the screen
            // width; fractions are truncated, so 800.9 gives 800.
            resWidth = parsed ? (int)value : 0;

            if (lockAspect)
            {
                // With the aspect locked, this field always shows the derived height, so edits to
                // it are overwritten on the next event.
                resHeightString = GUI.TextField(new Rect(130, 45, 40, 25), string.Format("{0}", (int)(resWidth / aspect)));
            }
            else
            {
                resHeightString = GUI.TextField(new Rect(130, 45, 40, 25), resHeightString);
            }

            parsed = double.TryParse(resHeightString, out value);
            resHeight = parsed ? (int)value : 0;
        
            lockAspect = GUI.Toggle(new Rect(20, 70, 300, 25), lockAspect, "Lock Aspect");
            showVehicles = GUI.Toggle(new Rect(20, 95, 300, 25), showVehicles, "Show Vehicles");
            showSkybox = GUI.Toggle(new Rect(20, 120, 300, 25), showSkybox, "Show Skybox");

            if (GUI.Button(new Rect(20, 145, 80, 25), "Cancel"))
            {
                showPrintScreen = false;
            }

            if (GUI.Button(new Rect(120, 145, 150, 25), "Save Screen Shot"))
            {
                // Clearing the flag first means the next GUI event takes the closed branch, after
                // the file has been written.
                showPrintScreen = false;
                CaptureScreen();
            }

            GUI.EndGroup();
        }
        else
        {
            // This branch runs on every GUI event while the panel is closed. The fields are nulled
            // and mouseWasLocked cleared so stored components are re-enabled and the cursor locked
            // again only once. Only the panel's own time scale is undone, so a pause screen's stays.
            if (Time.timeScale == 0.000001f)
            {
                Time.timeScale = 1.0f;
            }

            if (mouseWasLocked)
            {
                Singleton<GameHandler>.Instance.CursorIsLocked = true;
                Screen.lockCursor = true;
                mouseWasLocked = false;
            }

            if (mc)
            {
                mc.enabled = true;
            }

            if (mcParent)
            {
                mcParent.enabled = true;
            }

            if (cc)
            {
                cc.enabled = true;
            }

            if (fc)
            {
                fc.enabled = true;
            }

            mc = null;
            mcParent = null;
            cc = null;
            fc = null;
        }
    }

    /// <summary>
    /// Renders one frame of the main camera at resWidth by resHeight and saves it, undoing the
    /// hidden skybox and vehicles before returning. Camera.main must exist.
    /// </summary>
    public void CaptureScreen()
    {    
        if (resWidth == 0)
        {
            resWidth = Screen.width;
        }

        if (resHeight == 0)
        {
            resHeight = Screen.height;
        }

        skyboxMaterial = RenderSettings.skybox;
        if (!showSkybox)
        {
            RenderSettings.skybox = null;
        }

        if (!showVehicles)
        {
            // Only active objects are found by tag. Where a tagged object has a parent, that
            // parent is deactivated instead, taking its children with it.
            vehicles.AddRange(GameObject.FindGameObjectsWithTag("Vehicle"));
            foreach (GameObject go in vehicles)
            {
                if (go.transform.parent)
                {
                    go.transform.parent.gameObject.SetActive(false);
                }
                else
                {
                    go.SetActive(false);
                }
            }
        }

        Camera camera = Camera.main;
        RenderTexture rt = new RenderTexture(resWidth, resHeight, 24);
        camera.targetTexture = rt;
        Texture2D screenshot = new Texture2D(resWidth, resHeight, TextureFormat.RGB24, false);
        camera.Render();
        // ReadPixels copies from the active render texture, so it must be set first; the rect
        // covers the whole target from 0,0.
        RenderTexture.active = rt;
        screenshot.ReadPixels(new Rect(0f, 0f, resWidth, resHeight), 0, 0);
        camera.targetTexture = null;
        RenderTexture.active = null;
        Destroy(rt);

        byte[] bytes = screenshot.EncodeToPNG();
        Destroy(screenshot);
        // The name carries the time only to the second, so two saves within one second use the
        // same path and the later one replaces the earlier.
        string path = Application.dataPath + "/Screenshots/" + DateTime.Now.ToString("yyyy-MM-dd_HH-mm-ss") + ".png";
        Directory.CreateDirectory(Application.dataPath + "/Screenshots/");
        File.WriteAllBytes(path, bytes);
        Debug.Log(string.Format("Took screenshot to: {0}", path));

        if (!showVehicles)
        {
            foreach (GameObject go in vehicles)
            {
                if (go.transform.parent)
                {
                    go.transform.parent.gameObject.SetActive(true);
                }
                else
                {
                    go.SetActive(true);
                }
            }

            // Cleared so a later capture does not act on these same objects again.
            vehicles.Clear();
        }

        RenderSettings.skybox = skyboxMaterial;
    }

    public void ShowScreenshotScreen()
    {
        showPrintScreen = true;
    }
}
