// Stands in for iTween: Hash and the MoveTo, MoveBy, RotateBy, ScaleTo, FadeTo and PunchRotation calls
// the game makes. Each call adds a tween component to the target that changes the value over "time"
// (after "delay") in the frame loop, with linear easing, looping for "looptype" "loop" or "pingPong",
// and at the end sends "oncomplete" with "oncompleteparams" to "oncompletetarget" (or the target).
using System;
using System.Collections;
using UnityEngine;

public class iTween : MonoBehaviour
{
    private enum Kind { MoveTo, MoveBy, RotateBy, ScaleTo, FadeTo, PunchRotation }

    private Kind kind;
    private Hashtable args;
    private float time;
    private float delay;
    private string loopType;
    private bool delayOver;
    private float elapsed;
    private bool backwards;

    private Vector3 fromVector;
    private Vector3 toVector;
    private Quaternion fromRotation;
    private Renderer[] renderers;
    private float[] fromAlpha;
    private float toAlpha;
    private Vector3 punched;

    /// <summary>
    /// Pairs of key and value, e.g. Hash("scale", s, "time", 1f).
    /// </summary>
    public static Hashtable Hash(params object[] args)
    {
        Hashtable hash = new Hashtable();
        for (int i = 0; i + 1 < args.Length; i += 2)
        {
            hash[args[i]] = args[i + 1];
        }
        return hash;
    }

    /// <summary>"position": the world position to reach.</summary>
    public static void MoveTo(GameObject target, Hashtable args) { Launch(target, args, Kind.MoveTo); }

    /// <summary>"x", "y", "z": the distance to move along the target's own axes.</summary>
    public static void MoveBy(GameObject target, Hashtable args) { Launch(target, args, Kind.MoveBy); }

    /// <summary>"x", "y", "z": whole turns about the target's own axes (0.25 is 90 degrees).</summary>
    public static void RotateBy(GameObject target, Hashtable args) { Launch(target, args, Kind.RotateBy); }

    /// <summary>"scale": the local scale to reach.</summary>
    public static void ScaleTo(GameObject target, Hashtable args) { Launch(target, args, Kind.ScaleTo); }

    /// <summary>"alpha": the material colour alpha to reach on the renderers of the target and its children.</summary>
    public static void FadeTo(GameObject target, Hashtable args) { Launch(target, args, Kind.FadeTo); }

    /// <summary>"amount": degrees about each axis; the rotation swings and settles back where it was.</summary>
    public static void PunchRotation(GameObject target, Hashtable args) { Launch(target, args, Kind.PunchRotation); }

    /// <summary>
    /// A new tween replaces a running one of the same kind on the target. Punches add up, because
    /// each only adds a swing that returns to zero.
    /// </summary>
    private static void Launch(GameObject target, Hashtable args, Kind kind)
    {
        if (target == null)
        {
            return;
        }
        if (kind != Kind.PunchRotation)
        {
            foreach (iTween running in target.GetComponents<iTween>())
            {
                if (running.enabled && running.kind == kind)
                {
                    running.enabled = false;
                    Destroy(running);
                }
            }
        }
        iTween tween = target.AddComponent<iTween>();
        tween.kind = kind;
        tween.args = args;
        tween.time = Number(args, "time", 1f);
        tween.delay = Number(args, "delay", 0f);
        object loop = Get(args, "looptype");
        tween.loopType = loop != null ? loop.ToString().ToLowerInvariant() : "none";
    }

    /// <summary>
    /// Keys are matched without regard to case ("loopType" and "looptype" both occur).
    /// </summary>
    private static object Get(Hashtable args, string key)
    {
        foreach (DictionaryEntry entry in args)
        {
            if (string.Equals(entry.Key as string, key, StringComparison.OrdinalIgnoreCase))
            {
                return entry.Value;
            }
        }
        return null;
    }

    private static float Number(Hashtable args, string key, float fallback)
    {
        object value = Get(args, key);
        return value != null ? Convert.ToSingle(value) : fallback;
    }

    private Vector3 Axes()
    {
        return new Vector3(Number(this.args, "x", 0f), Number(this.args, "y", 0f), Number(this.args, "z", 0f));
    }

    private void Update()
    {
        float dt = Time.deltaTime;
        if (!this.delayOver)
        {
            this.delay -= dt;
            if (this.delay > 0f)
            {
                return;
            }
            this.delayOver = true;
            this.Begin();
        }
        this.elapsed += dt;
        float f = this.time > 0f ? Mathf.Clamp01(this.elapsed / this.time) : 1f;
        this.Apply(this.backwards ? 1f - f : f);
        if (f < 1f)
        {
            return;
        }
        if (this.loopType == "loop")
        {
            this.elapsed = 0f;
        }
        else if (this.loopType == "pingpong")
        {
            this.elapsed = 0f;
            this.backwards = !this.backwards;
        }
        else
        {
            this.enabled = false;
            Destroy(this);
            this.Complete();
        }
    }

    /// <summary>
    /// The start values are taken when the delay is over.
    /// </summary>
    private void Begin()
    {
        Transform t = this.transform;
        switch (this.kind)
        {
            case Kind.MoveTo:
                this.fromVector = t.position;
                this.toVector = (Vector3)Get(this.args, "position");
                break;
            case Kind.MoveBy:
                this.fromVector = t.position;
                this.fromRotation = t.rotation;
                this.toVector = this.Axes();
                break;
            case Kind.RotateBy:
                this.fromRotation = t.localRotation;
                this.toVector = this.Axes() * 360f;
                break;
            case Kind.ScaleTo:
                this.fromVector = t.localScale;
                this.toVector = (Vector3)Get(this.args, "scale");
                break;
            case Kind.FadeTo:
                this.renderers = this.GetComponentsInChildren<Renderer>();
                this.fromAlpha = new float[this.renderers.Length];
                for (int i = 0; i < this.renderers.Length; i++)
                {
                    this.fromAlpha[i] = this.renderers[i].material.color.a;
                }
                this.toAlpha = Number(this.args, "alpha", 0f);
                break;
            case Kind.PunchRotation:
                this.toVector = (Vector3)Get(this.args, "amount");
                break;
        }
    }

    private void Apply(float f)
    {
        Transform t = this.transform;
        switch (this.kind)
        {
            case Kind.MoveTo:
                t.position = Vector3.Lerp(this.fromVector, this.toVector, f);
                break;
            case Kind.MoveBy:
                t.position = this.fromVector + this.fromRotation * (this.toVector * f);
                break;
            case Kind.RotateBy:
                t.localRotation = this.fromRotation * Quaternion.Euler(this.toVector * f);
                break;
            case Kind.ScaleTo:
                t.localScale = Vector3.Lerp(this.fromVector, this.toVector, f);
                break;
            case Kind.FadeTo:
                for (int i = 0; i < this.renderers.Length; i++)
                {
                    if (this.renderers[i] != null)
                    {
                        Color c = this.renderers[i].material.color;
                        c.a = Mathf.Lerp(this.fromAlpha[i], this.toAlpha, f);
                        this.renderers[i].material.color = c;
                    }
                }
                break;
            case Kind.PunchRotation:
                // Two swings that die away and end at zero, applied as the change since last frame so
                // that other rotations of the object in the meantime are kept.
                Vector3 offset = this.toVector * (Mathf.Sin(f * Mathf.PI * 4f) * (1f - f));
                t.Rotate(offset - this.punched);
                this.punched = offset;
                break;
        }
    }

    private void Complete()
    {
        string method = Get(this.args, "oncomplete") as string;
        if (string.IsNullOrEmpty(method))
        {
            return;
        }
        GameObject receiver = Get(this.args, "oncompletetarget") as GameObject;
        if (receiver == null)
        {
            receiver = this.gameObject;
        }
        object parameters = Get(this.args, "oncompleteparams");
        if (parameters != null)
        {
            receiver.SendMessage(method, parameters, SendMessageOptions.DontRequireReceiver);
        }
        else
        {
            receiver.SendMessage(method, SendMessageOptions.DontRequireReceiver);
        }
    }
}
