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

    private float x;

    private float y;

    private void Start()
    {
        Vector3 angles = this.transform.eulerAngles;
        this.x = angles.y;
        this.y = angles.x;
    }

    private void LateUpdate()
    {
        if (!this.target)
        {
            return;
        }
        this.x += this.xSpeed * Time.deltaTime;
        Quaternion rotation = Quaternion.Euler(this.y, this.x, 0f);
        this.transform.rotation = rotation;
        this.transform.position = rotation * new Vector3(0f, 0f, -this.distance) + this.target.position;
    }
}
