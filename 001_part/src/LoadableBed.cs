/*
 * Links a part to its vehicle's MeshDepositor and forwards loads to it. The getters return zero
 * when no depositor is linked.
 */
using UnityEngine;

public class LoadableBed : MonoBehaviour {

    public MeshDepositor bed;

    // Use this for initialization
    void Start () {

        if(!bed) {

            GameObject go = gameObject;

            // Keeps a bed assigned in the inspector. Otherwise it walks up the parents, takes the
            // first Vehicle-tagged ancestor that has a MeshDepositor, and stops at the root.
            while(go!=null) {

                if(go.tag=="Vehicle") {

                    bed = go.GetComponent<MeshDepositor>();

                    if(bed)
                        break;
                }

                if(go.transform.parent) {
                    go = go.transform.parent.gameObject;
                }
                else {
                    break;
                }
            }
        }
	}

    public void AddLoad(float load, float heightInLoad) {

        if(bed) {

            bed.AddLoad(load,heightInLoad);
        }

    }

    public float GetCurrentLoad() {

        if(bed) {
            return bed.GetLoadedAmount();
        }
        return 0;
    }

    public float GetCapacity() {

        if(bed) {
            return bed.bedCapacity;
        }

        return 0;
    }
}
