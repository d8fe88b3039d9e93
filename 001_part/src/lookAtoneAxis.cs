/*
 * Turns this object about its vertical axis toward a target, by default the main camera, and shows
 * or hides its optional lens flare and sprite depending on the distance to that target.
 */
using UnityEngine;

public class lookAtoneAxis : MonoBehaviour {

    public Transform targetObj;
    public bool Lookat = true;
    public bool DistanceDisapear = true;
    public float DistanceActivate;
    LensFlare flare;
    SpriteRenderer sprite;
    bool followMainCamera;

    void Start() {
        if(targetObj == null) {
            followMainCamera = true;
            targetObj = Camera.main != null ? Camera.main.transform : null;
        }
        // Either component may be absent; each use below checks for null.
        flare = this.GetComponent<LensFlare>();
        sprite = this.GetComponent<SpriteRenderer>();
    }

    void Update() {
        // Without a target set in the inspector, the main camera is read again every frame, as the
        // camera in use changes; with no main camera, nothing is done.
        if(followMainCamera) {
            targetObj = Camera.main != null ? Camera.main.transform : null;
        }
        if(targetObj != null) {
            if(Lookat) {
                // The target's height is replaced by this object's own, so LookAt only yaws.
                Vector3 targetPostition = new Vector3(targetObj.position.x, this.transform.position.y, targetObj.position.z);
                this.transform.LookAt(targetPostition);
            }
            if(DistanceDisapear) {
                // When DistanceDisapear is set, the effects hide beyond DistanceActivate and show
                // within it. At exactly that distance neither test passes, so the state stays
                // unchanged.
                if(Vector3.Distance(transform.position, targetObj.position) > DistanceActivate) {
                    if(flare != null) flare.enabled = false;
                    if(sprite != null) sprite.enabled = false;
                }
                if(Vector3.Distance(transform.position, targetObj.position) < DistanceActivate) {
                    if(flare != null) flare.enabled = true;
                    if(sprite != null) sprite.enabled = true;
                }
            } else {
                // When DistanceDisapear is not set, the logic is inverted: the effects hide when
                // the target comes closer than DistanceActivate.
                if(Vector3.Distance(transform.position, targetObj.position) < DistanceActivate) {
                    if(flare != null) flare.enabled = false;
                    if(sprite != null) sprite.enabled = false;
                }
                if(Vector3.Distance(transform.position, targetObj.position) > DistanceActivate) {
                    if(flare != null) flare.enabled = true;
                    if(sprite != null) sprite.enabled = true;
                }
            }
        }
    }
}
