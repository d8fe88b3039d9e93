/*
 * Cross-fades this object in and its Replacement out. Start puts both on an alpha shader, this one
 * transparent and Replacement opaque. After StartFading, Update raises CurrentDifference on a
 * 0–255 scale over FadeTime seconds. It sets this alpha to d/255 and Replacement's to (255 −
 * d)/255. Shift+S starts the fade and Shift+R reruns Start.
 */
using UnityEngine;

public class PipeAppearing : MonoBehaviour {

    public GameObject Replacement;
    public Shader AlphaShader;
    public float FadeTime;

    private bool AllDone = false;
    private bool Fadein = false;
    private float FadeSpeed;
    private float CurrentDifference = 0;

	void Start () {
       AllDone = false;
       CurrentDifference = 0;

        if(AlphaShader == null)
            AlphaShader = Shader.Find("DEVSHADER/Alpha Bumped Specular Ignore(A)");

        renderer.material.shader = AlphaShader;
        Color color = renderer.material.color;
        color.a = 0;
        renderer.material.color = color;

        Replacement.renderer.material.shader = AlphaShader;
        color.a = 255;
        Replacement.renderer.material.color = color;

        // FadeTime 2 gives 127.5 per second, reaching 255 after two seconds.
        FadeSpeed = 255 / FadeTime;
	}
	
	void Update () {
        if(Fadein && !AllDone){

            CurrentDifference += FadeSpeed * Time.deltaTime;
            print(CurrentDifference);
            // Clamping to 255 ends the fade. Rerunning Start clears AllDone but leaves Fadein set,
            // so the fade starts again at once.
            if(CurrentDifference > 255){
                CurrentDifference = 255;
                AllDone = true;
            }

            Color temp = renderer.material.color;
            temp.a = CurrentDifference / 255;
            renderer.material.color = temp;

            temp = Replacement.renderer.material.color;
            temp.a = (255 - CurrentDifference) / 255;
            Replacement.renderer.material.color = temp;
        }

        if(Input.GetKey(KeyCode.LeftShift)){
            if(Input.GetKeyDown(KeyCode.S))
                StartFading();
            if(Input.GetKeyDown(KeyCode.R))
                Start();
        }
	}

    public void StartFading(){
        Fadein = true;
        print("I'm trying");
    }
}
