using UnityEngine;

public class ParticleCollorChanger : MonoBehaviour {

    public void ChangeColor(Color col)
    {
        // Needs a ParticleSystem on this object; only new particles take the colour.
        this.gameObject.GetComponent<ParticleSystem>().startColor = col;
    }
}
