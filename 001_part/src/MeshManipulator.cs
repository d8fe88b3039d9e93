/*
 * Base behaviour for digging tools that holds load amounts, layer masks for raycasts and
 * particles, and helpers that write task progress into the shared GameState. Subclasses extend the
 * virtual Awake, Start and GetDiggingProgress. Awake leaves the component disabled unless
 * alwaysAttached is set.
 */
using UnityEngine;
using System.Collections.Generic;

public class MeshManipulator : MonoBehaviour {
    public ParticleSystem sanddropParticleSystem;
    public List<ParticleSystem> sanddropParticleSystems = new List<ParticleSystem>();
    public EarthDropController earthDrop;
    public bool alwaysAttached = false;
    protected LayerMask layerMask;
    protected LayerMask layerMaskParticles;
    protected float amount = 0f;
    protected float loadedAmount = 0f;
    protected float amountBeforeDump;
    protected float loadPerLayer;
    public float AverageHeightInHolder { get; set; }
    protected float lastProgressUpdate;
    protected float depositDelay = 0.7f;
    public float timeBetweenProgressUpdates = 5f;

    protected virtual void Awake() {
        // Disable at the beginning.
        // Will be enabled after start amounts have been updated.
        if (!alwaysAttached) {
            enabled = false;
        }
    }

    protected virtual void Start() {
        // Layer mask.
        layerMask = 1 << LayerMask.NameToLayer("DigArea");
        layerMask |= 1 << LayerMask.NameToLayer("Asphalt");

        layerMaskParticles = 1 << LayerMask.NameToLayer("DigArea");
        layerMaskParticles |= 1 << LayerMask.NameToLayer("Asphalt");
        layerMaskParticles |= 1 << LayerMask.NameToLayer("Default");
        layerMaskParticles |= 1 << LayerMask.NameToLayer("GrabCollisionDirt");
        layerMaskParticles |= 1 << LayerMask.NameToLayer("FallThroughTerrain");
    }

    virtual protected void GetDiggingProgress(){
        Singleton<ResultCalculator>.Instance.GetDiggingProgress();
        // Stores the call time so the interval since the last progress query can be measured.
        lastProgressUpdate = Time.time;
    }

    /// <summary>
    /// Returns, in radians from 0 to pi, the angle between the holder's forward axis and world up;
    /// a forward axis pointing straight up gives 0.
    /// </summary>
    protected float GetHoldingAngle(Transform holder) {
        Vector3 planeNormal=holder.forward;
        Debug.DrawLine(holder.position, holder.position + planeNormal * 2, Color.red);
        float dot = Vector3.Dot(planeNormal, Vector3.up);
        float angle = Mathf.Acos(dot/planeNormal.magnitude);
        return angle;
    }

    protected void UpdateProgress(string task, string altTask, float value) {
        // Update progress
        if (Singleton<GameState>.Instance.current_job != null) {
            // i indexes task_progress and is_task_complete in step with subtasks, so it must
            // advance for every subtask checked.
            int i = 0;
            foreach (Mission.Task t in Singleton<GameState>.Instance.current_job.subtasks) {
                if (t.type == task || t.type == altTask) {
                    // Completed tasks stay fixed, except "loading", which still rises as the load
                    // grows after completion; emptying the bed (the dump that follows) leaves it done.
                    if (!Singleton<GameState>.Instance.is_task_complete[i] || (t.type == "loading" && value * 100 > Singleton<GameState>.Instance.task_progress[i])) {
                        float val = value * 100;
                        // Values under 5 round down and the rest round up: 0.043 gives 4.3 and
                        // stores 4, while 0.431 gives 43.1 and stores 44.
                        Singleton<GameState>.Instance.task_progress[i] = val < 5? Mathf.FloorToInt(val) : Mathf.CeilToInt(val);
                        // Only the first matching subtask that is still writable is updated.
                        break;
                    }
                }
                i++;
            }
        }
    }

    protected void UpdateProgress(string task, float value) {
        UpdateProgress(task, string.Empty, value);
    }

    protected void SetSandDropParticlesRateFactor(float factor) {
        if (earthDrop == null) {
            return;
        }
    }

    public void UpdateShowerDepth() {
    }

    public float GetLoadedAmount() {
        return loadedAmount;
    }
}
