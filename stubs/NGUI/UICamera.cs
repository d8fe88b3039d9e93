// Stands in for NGUI's UICamera: the selected object, the control scheme in use (from the device last
// used), the pointer position and the camera the UI is seen through, and what a click on a UI object does
// (UICamera.Click, called by the host).
using UnityEngine;

public class UICamera : MonoBehaviour
{
    public enum ControlScheme
    {
        Mouse,
        Touch,
        Controller,
    }

    public static ControlScheme currentScheme = ControlScheme.Mouse;

    /// <summary>
    /// The object that keys and the gamepad act on; setting it takes effect at once.
    /// </summary>
    public static GameObject selectedObject;

    /// <summary>
    /// The pointer's last screen position.
    /// </summary>
    public static Vector2 lastTouchPosition
    {
        get { return Input.mousePosition; }
    }

    /// <summary>
    /// The camera of the active UICamera in the scene, or null when there is none.
    /// </summary>
    public static Camera mainCamera
    {
        get
        {
            UICamera ui = Object.FindObjectOfType<UICamera>();
            return ui != null ? ui.GetComponent<Camera>() : null;
        }
    }

    /// <summary>
    /// The selection waiting to take effect. A selection here takes effect when it is set, so none
    /// is ever waiting.
    /// </summary>
    public static GameObject GetNextSelection()
    {
        return null;
    }

    /// <summary>
    /// The scheme follows the device last used: the stick's axes make it Controller, a mouse press Mouse.
    /// </summary>
    private void Update()
    {
        if (Input.GetAxis("Horizontal") != 0f || Input.GetAxis("Vertical") != 0f)
        {
            currentScheme = ControlScheme.Controller;
        }
        else if (Input.GetMouseButtonDown(0))
        {
            currentScheme = ControlScheme.Mouse;
        }
    }

    /// <summary>
    /// A click on an active object: unless its UIButton is disabled, UIButton.current is that button
    /// (or null when it has none) while the button's onClick delegates run and OnClick is sent to
    /// the object.
    /// </summary>
    public static void Click(GameObject go)
    {
        if (go == null || !go.activeInHierarchy)
        {
            return;
        }
        UIButton button = go.GetComponent<UIButton>();
        if (button != null && !button.isEnabled)
        {
            return;
        }
        UIButton previous = UIButton.current;
        UIButton.current = button;
        try
        {
            if (button != null)
            {
                EventDelegate.Execute(button.onClick);
            }
            go.SendMessage("OnClick", SendMessageOptions.DontRequireReceiver);
        }
        finally
        {
            UIButton.current = previous;
        }
    }
}
