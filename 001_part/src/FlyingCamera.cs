using UnityEngine;

/// <summary>
/// The free camera: while enabled it turns with the mouse and flies along its own axes with the
/// movement axes.
/// </summary>
public class FlyingCamera : MonoBehaviour
{
    private float flySpeed = 10f;

    private float lookSensitivity = 5f;

    private void Update()
    {
        Vector3 angles = this.transform.eulerAngles;
        this.transform.eulerAngles = new Vector3(angles.x - Input.GetAxis("Mouse Y") * this.lookSensitivity, angles.y + Input.GetAxis("Mouse X") * this.lookSensitivity, 0f);
        this.transform.position += (this.transform.forward * Input.GetAxis("Vertical") + this.transform.right * Input.GetAxis("Horizontal")) * this.flySpeed * Time.deltaTime;
    }
}
