using UnityEngine;

/// <summary>
/// Circles its camera around target at distance, xSpeed degrees a second, looking at the target
/// and keeping the pitch the camera had when the orbit began.
/// </summary>
public class OrbitScript : MonoBehaviour
{
    public Transform target;

    public float distance;

    public float xSpeed;

    private float yaw;

    private float pitch;

    private void Start()
    {
        Vector3 angles = this.transform.eulerAngles;
        this.yaw = angles.y;
        this.pitch = angles.x;
    }

    private void LateUpdate()
    {
        if (!this.target)
        {
            return;
        }
        this.yaw += this.xSpeed * Time.deltaTime;
        Quaternion rotation = Quaternion.Euler(this.pitch, this.yaw, 0f);
        this.transform.rotation = rotation;
        this.transform.position = rotation * new Vector3(0f, 0f, -this.distance) + this.target.position;
    }
}
