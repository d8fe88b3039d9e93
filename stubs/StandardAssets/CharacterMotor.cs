// Stands in for Unity Standard Assets' CharacterMotor with its FPSInputController, the walking of the First Person
// Controller prefab: the Horizontal and Vertical axes walk the object along the way it faces; the ground under it,
// as the physics stand-in's casts see it, carries it; solid colliders stop it; where there is no ground it falls.
// The object's BoxCollider is its shape (the CharacterController's height and radius). No jumping, running or
// crouching.
using UnityEngine;

public class CharacterMotor : MonoBehaviour
{
    /// <summary>Walking speed, units a second.</summary>
    public float speed = 6f;

    /// <summary>How high a step the feet take without being stopped, and how far down they follow the ground.</summary>
    public float stepOffset = 0.3f;

    public float maxFallSpeed = 20f;

    private float fallSpeed;

    private bool grounded;

    private void Update()
    {
        Vector3 size = this.GetComponent<BoxCollider>().size;
        float half = size.y / 2f, radius = size.x / 2f;
        Vector3 move = this.transform.forward * Input.GetAxis("Vertical") + this.transform.right * Input.GetAxis("Horizontal");
        move.y = 0f;
        if (move.sqrMagnitude > 1f)
        {
            move.Normalize();
        }
        move = move * this.speed * Time.deltaTime;
        if (move != Vector3.zero && !this.Blocked(move, half, radius))
        {
            this.transform.position += move;
        }
        this.fallSpeed = this.grounded ? 0f : Mathf.Min(this.fallSpeed - Physics.gravity.y * Time.deltaTime, this.maxFallSpeed);
        float drop = this.grounded ? this.stepOffset : this.fallSpeed * Time.deltaTime;
        Vector3 position = this.transform.position;
        RaycastHit ground;
        this.grounded = Physics.CastNearest(position, Vector3.down, 0f, half + drop, -1, this.transform, false, out ground);
        position.y = this.grounded ? ground.point.y + half : position.y - drop;
        this.transform.position = position;
    }

    /// <summary>Whether a solid collider (not a trigger, not the object's own) lies in the way of the move, swept as
    /// spheres above the step, at the middle and at the head.</summary>
    private bool Blocked(Vector3 move, float half, float radius)
    {
        foreach (float height in new[] { this.stepOffset + radius - half, 0f, half - radius })
        {
            RaycastHit hit;
            if (Physics.CastNearest(this.transform.position + Vector3.up * height, move, radius, move.magnitude, -1, this.transform, false, out hit))
            {
                return true;
            }
        }
        return false;
    }
}
