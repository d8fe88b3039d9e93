/*
 * Cross-fades two objects over FadeTime seconds. Start switches the materials of Apear and
 * Disapear to the alpha shader, zeroes Apear's alpha and sets its height from GrowCurve at 0.
 * Pressing P activates Apear and starts the fade, and Update then calls Fadeing each frame.
 * Fadeing raises Apear's alpha, lowers Disapear's alpha, disables Disapear's colliders and
 * stretches Apear vertically along GrowCurve. When the counter reaches 255, Disapear is
 * deactivated.
 */
using UnityEngine;

public class AppearDisappearBounce : MonoBehaviour {
	
public GameObject Apear;
	public GameObject Disapear;
	
	public float FadeTime;
	
	public AnimationCurve GrowCurve;
	
	public string ButtonText = "Lay Pipes";
	public Shader AlphaShader;
	bool AllDone;
	bool Fadein;
	
	float FadeSpeed;
	float CurrentDifference;
	
	
	float CompleationTime;
	
	public int Suptask;
	
	public float Procent;
	
	float Timer = 0;
	
	
	// Use this for initialization
	void Awake(){
		// The shader is looked up by name, and Start repeats the lookup if it comes back null.
		AlphaShader = Shader.Find("DEVSHADER/Alpha Bumped Specular Ignore(A)");
	}
	
	void Start () {
		AllDone = false;
		CurrentDifference = 0;
		
		Apear.transform.localScale = new Vector3(1,GrowCurve.Evaluate(0),1);
		if(AlphaShader == null){
			AlphaShader = Shader.Find ("DEVSHADER/Alpha Bumped Specular Ignore(A)");
		}
		foreach(Renderer r in Apear.GetComponentsInChildren<Renderer>()){
			foreach(Material m in r.renderer.materials){
				m.shader = AlphaShader;
				Color c = m.color;
				c.a = 0;
				m.color = c;
			}
			// This runs inside the renderer loop, so Apear is only deactivated if it has at least
			// one renderer.
			Apear.SetActive(false);
			
		}
		if(Disapear != null){
		
			foreach(Renderer r in Disapear.GetComponentsInChildren<Renderer>()){
				foreach(Material m in r.materials){
					m.shader = AlphaShader;
				Color c = m.color;
				c.a = 255;
				m.color = c;
				}
			}
		}
		FadeSpeed = (255) / (FadeTime);
	}
	
	// Update is called once per frame
	void Update () {
		if(Fadein && !AllDone){
			Fadeing();
			// While less than FadeTime + 1 seconds have passed since StartFading, subtask
			// Suptask+1 is marked complete.
			if(CompleationTime + FadeTime + 1 > Time.time){
				Singleton<GameState>.Instance.is_task_complete[Suptask+1] = true;
			}
		}
		if(Input.GetKeyDown(KeyCode.P)){
			Apear.SetActive(true);
			StartFading();
		}
	}
		
	public void StartFading(){
		Fadein = true;
		CompleationTime = Time.time;
	}
		
		
	public void Fadeing(){
		
		CurrentDifference += FadeSpeed * Time.deltaTime;
		print (CurrentDifference);
		
		if(CurrentDifference > 255){
			
			CurrentDifference = 255;
			AllDone = true;
			
		}
			// FadeTime / FadeTime² equals 1 / FadeTime, so Timer goes from 0 to 1 over FadeTime
			// seconds. A FadeTime of 4 adds 0.25 per second, and the scale stays at its last value
			// once Timer passes 1.
			Timer += (FadeTime / (FadeTime * FadeTime)) * Time.deltaTime;
				if(Timer <= 1)
					Apear.transform.localScale = new Vector3(1,GrowCurve.Evaluate(Timer),1);
			
				foreach(Renderer r in Apear.GetComponentsInChildren<Renderer>()){
					foreach(Material m in r.renderer.materials){
						Color c = m.color;
						// Maps the counter range 0..255 onto the colour alpha range 0..1.
						c.a = (CurrentDifference) / 255;
						m.color = c;
					}
				}
			
			if(Disapear != null){
				foreach(Renderer r in Disapear.GetComponentsInChildren<Renderer>()){
					Collider c = r.gameObject.GetComponent<Collider>();
					if(c != null){
						c.enabled = false;
					}
					foreach(Material m in r.renderer.materials){
						Color col = m.color;
						col.a = (255-CurrentDifference) / 255;
						m.color = col;
						
					}
				}
			if(AllDone)
				Disapear.SetActive(false);
		}
	}
}
