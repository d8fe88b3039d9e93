/*
 * Tracks the state of one pooled dirt chunk: contacts and triggers decide whether it rests on
 * ground, sits in a bucket or stops colliding with other chunks, and a first landing plays a dust
 * burst tinted between the shared digging colors. GroundContactTime and BreakupCountdown are read
 * by the pool's per-frame check, which calls DeactivateDebris once the piece has rested long
 * enough. DeactivateDebris shrinks the piece, freezes it when the shrink ends and, after the full
 * duration, runs Reset and disables the object so it can be handed out again.
 */
using UnityEngine;

public class DirtPiece : MonoBehaviour
{
    public enum Type
    {
        SMALL,
        LARGE,
        SURFACE,
    }

    public float soilAmount;

    public DirtPiece.Type type;

    public Vector3 OriginalSize { get; set; }

    public float CreationTime { get; set; }

    public float BreakupCountdown { get; set; }

    public float GroundContactTime { get; set; }

    public bool IsDispelled { get; set; }

    public bool InBucket { get; set; }

    public bool IsRestingOnGround { get; set; }

    public bool MayBeReleased { get; set; }

    public bool IsBeingDeactivated { get; set; }

    private void Start()
    {
        this.Reset();
    }

    private void OnCollisionEnter(Collision collisionInfo)
    {
        if (!(collisionInfo.collider.gameObject.GetComponent(typeof(DirtPiece)) || collisionInfo.collider.gameObject.GetComponent(typeof(ToolDetector))))
        {
            // Because && binds tighter than ||, the Untagged case counts only when the other
            // object is not on the GrabCollisionDirt layer; asphalt, dump bed, truck and dig area
            // contacts count regardless of layer.
            if (collisionInfo.collider.gameObject.layer == LayerMask.NameToLayer("Asphalt") || collisionInfo.collider.gameObject.tag == "DumpBed" || collisionInfo.collider.gameObject.tag == "Truck" || collisionInfo.collider.gameObject.tag == "DigArea" || collisionInfo.collider.gameObject.gameObject.tag == "Untagged" && collisionInfo.collider.gameObject.layer != LayerMask.NameToLayer("GrabCollisionDirt"))
            {
                var particles = (this.transform.FindChild("particles")).GetComponent<ParticleSystem>();

                // Dust plays only on the first landing; later contacts while already resting just
                // refresh GroundContactTime.
                if (particles && !IsRestingOnGround)
                {
                    particles.startColor = Color.Lerp(EarthSharedParticles.instance.DiggingDustColorA, EarthSharedParticles.instance.DiggingDustColorB, Random.Range(0f, 1f));
                    particles.Play();
                }
                IsRestingOnGround = true;
                GroundContactTime = Time.time;
            }
        }
        // Touching the grab collider clears the resting flag, which takes the piece out of the
        // pool's breakup check.
        if (collisionInfo.collider.gameObject.layer == LayerMask.NameToLayer("GrabCollisionDirt"))
        {
            IsRestingOnGround = false;
        }
    }


    private void OnTriggerEnter(Collider col)
    {
        if (col.gameObject.layer == LayerMask.NameToLayer("GrabCollisionDirt"))
        {
            IsRestingOnGround = false;
        }

        if ((bool)col.gameObject.GetComponent<LoadableBed>() || col.gameObject.tag == "DigArea" || col.gameObject.layer == LayerMask.NameToLayer("Asphalt"))
        {
            var particles = (this.transform.FindChild("particles")).GetComponent<ParticleSystem>();

            if (particles)
            {
                particles.startColor = Color.Lerp(EarthSharedParticles.instance.DiggingDustColorA, EarthSharedParticles.instance.DiggingDustColorB, Random.Range(0f, 1f));
                particles.Play();
            }
            IsRestingOnGround = true;
            GroundContactTime = Time.time;
        }

        // Another dirt piece entering the trigger while this one is outside a bucket makes the two
        // ignore each other; otherwise the trigger is tested for the bucket detector, which marks
        // the piece as in the bucket unless it was dispelled.
        if (InBucket || (col.gameObject.GetComponent(typeof(DirtPiece)) as DirtPiece) == null)
        {
            if (!IsDispelled && col.gameObject.tag == "InBucketDetector" && !InBucket)
            {
                InBucket = true;
            }
        }
        else
        {
            Physics.IgnoreCollision(col, this.collider);
        }
    }

    private void OnCollisionExit(Collision collisionInfo)
    {
        if (collisionInfo.gameObject.tag == "DigArea")
        {
            IsRestingOnGround = false;
        }
    }

    public void SetColliderActive(bool act)
    {
        Collider col = this.gameObject.GetComponent<Collider>();

        if (col)
        {
            col.enabled = act;
        }
    }

    public void Reset()
    {
        this.IsRestingOnGround = false;
        this.IsDispelled = false;
        this.CreationTime = Time.time;
        this.MayBeReleased = false;
        this.IsBeingDeactivated = false;
        this.InBucket = false;
    }

    public void DeactivateDebris(float duration)
    {
        // Keeps the pool's per-frame check from restarting the tween or scheduling Deactivate
        // again on later frames.
        if (IsBeingDeactivated)
        {
            return;
        }

        IsBeingDeactivated = true;

        // Shrinks to a tenth of OriginalSize in 90% of the duration, e.g. 0.45 s of 0.5 s, so
        // OnScaleComplete freezes the piece just before Deactivate hides it.
        iTween.ScaleTo(this.gameObject, iTween.Hash("scale", OriginalSize * 0.1f, "time", duration * 0.9f, "oncomplete", "OnScaleComplete"));

        switch (type)
        {
            case Type.SURFACE:
                // Surface pieces also send a soil job at their position to the mesh deformer, with
                // an amount scaled by frame time and the original x size, and -1 as height when no
                // mesh manipulator is current.
                Singleton<MeshDeformer>.Instance.AddSoilJobRelative(this.transform.position, 0.3f, 0.2f * Time.deltaTime * OriginalSize.x, 0.5f, Singleton<GameHandler>.Instance.CurrentMeshManipulator != null ? Singleton<GameHandler>.Instance.CurrentMeshManipulator.AverageHeightInHolder : -1f, false, true);
                break;

            default:
                break;
        }

        Invoke("Deactivate", duration);
    }

    public void OnScaleComplete()
    {
        this.SetColliderActive(false);
        this.rigidbody.isKinematic = true;
    }

    private void Deactivate()
    {
        this.Reset();
        this.gameObject.SetActive(false);
    }
}
