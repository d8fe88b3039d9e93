/*
 * Simulates falling earth with pooled physics pieces and shared particle effects.
 * EarthDropController, while its drop is active, emits rubble pieces and soil particles at random
 * points inside an emit cube, ramping up over the first second; pieces that keep touching
 * something split into two smaller pieces from the next pool level, through three levels, and then
 * disappear. EarthFallingPiece supplies the counter that drives those splits: it counts
 * collision-stay callbacks and forces the count high on a hard impact or a fall below y -10.
 * EarthParticleCollideHandler adds dust where its particles hit something while moving mostly
 * downward.
 */
using System.Collections.Generic;
using UnityEngine;

public class EarthDropController : MonoBehaviour{ 
	public EarthFallingPiece[] grubbleOriginals; //this is set via code

	private List<EarthFallingPiece> grubbleLevel0, grubbleLevel1, grubbleLevel2;
	private Transform grubbleroot;
    
	public Transform emitAreaCube;
	private bool grubblesActive =  false;
	
	public float propelFactor; //speed applied to the soil particles along the emit area's up direction
	public float dropTime = 0f;  //seconds past from when it was dropped, starts at 0 and counts up with each update call
	private bool dropActive = false;  

	/// <summary>
	/// Emission budgets carried across frames: elapsed time weighted by the ramp is added, and each
	/// spawn subtracts its cost, so the rates do not depend on frame rate.
	/// </summary>
	private float grubbleEmitAccum = 0f;
	private float partEmitAccum = 0f;
	public float grubbleScaleFactor = 1;
	public float dirtParticleScaleFactor = 1f;
	public float dirtParticleAmountFactor = 1f;
	// Use this for initialization
	void Start () {
		if (emitAreaCube != null) {
			emitAreaCube.gameObject.renderer.enabled = false;
		}

		grubbleroot = new GameObject ("_FallingGrubbleRoot").transform;
		
		InitGrubbleBuffers ();
	}

	//
	// The two colors are grabbed from EarthSharedParticles.rubbleColorA and rubbleColorB
	//
	public void RefreshGrubbleColors(){
		// With no originals assigned, four prefabs are loaded from Resources.
		if(grubbleOriginals.Length==0){
			List<EarthFallingPiece> orgrub = new List<EarthFallingPiece>();
			orgrub.Add(((GameObject)Resources.Load("Particles/Smush_01")).GetComponent<EarthFallingPiece>());
			orgrub.Add(((GameObject)Resources.Load("Particles/Smush_02")).GetComponent<EarthFallingPiece>());
			orgrub.Add(((GameObject)Resources.Load("Particles/Smush_03")).GetComponent<EarthFallingPiece>());
			orgrub.Add(((GameObject)Resources.Load("Particles/Smush_04")).GetComponent<EarthFallingPiece>());
			grubbleOriginals = orgrub.ToArray();
		}
		
		foreach(EarthFallingPiece grub in grubbleOriginals){
			var colA = EarthSharedParticles.instance.rubbleColorA; 
			var colB = EarthSharedParticles.instance.rubbleColorB;
		
			if(grub.renderer.sharedMaterial){
				// The color goes onto the shared material, so every pooled copy using that
				// material changes along with its original.
				grub.renderer.sharedMaterial.color = Color.Lerp(colA, colB, Random.Range(0f, 1f));
			}else{
				Debug.Log("No shared material on EarthFallingPiece");
			}
		}
	}

	private void InitGrubbleBuffers(){

		RefreshGrubbleColors();
		
		grubbleLevel0 = new List<EarthFallingPiece>();
		// Level pools hold 30, 50 and 100 pieces; each split draws two pieces from the next level,
		// so the deeper levels get more room.
		FillGrubbleBuffer(grubbleLevel0, 30, 1f, "lvl0");
		grubbleLevel1 = new List<EarthFallingPiece>();
		FillGrubbleBuffer(grubbleLevel1, 50, 1f, "lvl1");
		grubbleLevel2 = new List<EarthFallingPiece>();
		FillGrubbleBuffer(grubbleLevel2, 100, 1f, "lvl2");
	}

	public void RefreshGrubbleMaterialColors(){
		//done in the refreshgrubble method above now !
	}


	private void FillGrubbleBuffer(List<EarthFallingPiece> list, int amount, float scale, string _name){
		for(int i = 0; i < amount; i++){
			int which = Random.Range(0, grubbleOriginals.Length);
			GameObject grubble = (GameObject)Instantiate(grubbleOriginals[which].gameObject);
			list.Add(grubble.GetComponent<EarthFallingPiece>());
			grubble.transform.parent = grubbleroot;
			// Random size from half to one and a half times scale.
			grubble.transform.localScale = Vector3.one * (scale + ( scale * Random.Range(-.5f, .5f) ));
			grubble.name = _name;
			grubble.SetActive (false);
		}
	}
	
	public void SetSandDropActive(bool act){
		// Only a switch from inactive to active restarts the ramp; repeated true calls keep the
		// current dropTime.
		if(dropActive==false && act==true){
			dropTime = 0f; //starts the accumulate
		}
		dropActive = act;
	}

	public void SetSandDropEmissionRate(float emitRate){
	}

	private EarthFallingPiece SpawnGrubble(List<EarthFallingPiece> fromarray, Vector3 atPos, Vector3 vel, Vector3 scl){
		//shared color check, so rubble colors follow the shared settings
		if(EarthSharedParticles.instance.refreshGrubCols){ 
			// A flag on EarthSharedParticles lets other code request one recolor, which the next
			// spawn performs and then clears.
			RefreshGrubbleColors();
			EarthSharedParticles.instance.refreshGrubCols = false; //set the global refresher switch off again, so we dont keep resetting
		}

		
		// Takes the first inactive piece in list order and returns null when all are in use, so
		// that spawn is skipped.
		for(int i = 0; i < fromarray.Count; i++){			
			if(!fromarray[i].gameObject.activeSelf){
				EarthFallingPiece fp = fromarray[i];
				
				fp.gameObject.SetActive(true);
				fp.transform.position = atPos;
				fp.transform.localScale = scl;
				// Resetting the counter and angular velocity keeps a reused piece from splitting
				// at once or spinning from its previous use.
				fp.collideStayCount = 0;
				
				fp.rigidbody.velocity = vel;
				fp.rigidbody.angularVelocity = Vector3.zero;
				grubblesActive = true;
				return fp;
			}
		
		}
		return null;
	}


	// Update is called once per frame
	void Update () {
	if(grubblesActive){ 
			UpdateGrubble();
		}

		if(dropActive==false) return;
		
		dropTime += Time.deltaTime;
		// The ramp factor grows linearly from 0 to 1 over the first second of a drop.
		float pwr = Mathf.Min(1f, dropTime);

		//now lets spawn some rubble and grass at the dig areas for next sample update
		grubbleEmitAccum += Time.deltaTime * pwr;
		int spawned = 0;
		
		while(grubbleEmitAccum>0 && spawned<1000 ){
			Vector3 particlePos = Vector3.zero;
			particlePos.x = Random.Range(-.5f, .5f);
			particlePos.y = Random.Range(-.5f, .5f);
			particlePos.z = Random.Range(-.5f, .5f);
			particlePos = emitAreaCube.transform.TransformPoint(particlePos);
			
			//dump one
			float scaleMod = .4f;
			Vector3 sizeModS = new Vector3( Random.Range(1f-scaleMod, 1f+scaleMod) , Random.Range(1f-scaleMod, 1f+scaleMod), Random.Range(1f-scaleMod, 1f+scaleMod));

			SpawnGrubble(grubbleLevel0, particlePos, Vector3.zero, sizeModS * EarthSharedParticles.instance.rubbleScaleFactor);
			// Each rubble spawn costs 0.02 times rubbleAmountFactor, e.g. 50 pieces per second at
			// full ramp with factor 1; a factor of zero would never drain the budget, and the
			// 1000-per-frame cap bounds the loop in that case.
			grubbleEmitAccum -= 0.02f * EarthSharedParticles.instance.rubbleAmountFactor;
			spawned++;
		}
		if(spawned >= 1000){ 
			Debug.LogWarning("EarthDropController rubbleAmountFactor is way to small -* might even be zero"); 
		}

		

		//and then a few particles
		partEmitAccum += Time.deltaTime * pwr;
		spawned = 0;
		
		while(partEmitAccum>0 && spawned<1000){
			Vector3 particlePos = Vector3.zero;
			particlePos.x = Random.Range(-.5f, .5f);
			particlePos.y = Random.Range(-.5f, .5f);
			particlePos.z = Random.Range(-.5f, .5f);			
			particlePos = emitAreaCube.transform.TransformPoint(particlePos);

			// Soil particles are pushed along the emit cube's up axis at propelFactor speed.
			Vector3 propelVelocity = emitAreaCube.transform.TransformDirection(Vector3.up).normalized * propelFactor;
			
			float szMod = 1f;
			EarthSharedParticles.instance.SpawnParticle( "Soil", particlePos	,	2f * szMod * dirtParticleScaleFactor * EarthSharedParticles.instance.soilParticleScaleFactor, 	4f * szMod * dirtParticleScaleFactor * EarthSharedParticles.instance.soilParticleScaleFactor,	propelVelocity);
			
			// A cost of 1/(100 × soilParticleAmountFactor) gives 100 particles per second with
			// factor 1 at full ramp.
			partEmitAccum -= 1f/(100f * EarthSharedParticles.instance.soilParticleAmountFactor);
			spawned++;
		}
		if(spawned >= 1000){ 
			Debug.LogWarning("EarthDropController soilparticleamountfactyor is way to small -* might even be zero");  
		}
	}




	private void UpdateGrubble(){
			
		//lvl 0
		foreach(EarthFallingPiece grubble in grubbleLevel0){
			if(!grubble.gameObject.activeSelf ){ continue; }
			
			// Five counted contacts, or a forced high count, split a level 0 piece into two level
			// 1 pieces at 75% scale close to its position.
			if(grubble.collideStayCount >= 5){
			
				// Child velocity averages the parent velocity with a random direction of the same
				// magnitude, so the children keep some momentum but spread apart.
				Vector3 vel = (grubble.rigidbody.velocity + (Random.onUnitSphere * grubble.rigidbody.velocity.magnitude) )*.5f;

				Vector3 scl = grubble.transform.localScale*.75f ;
				SpawnGrubble(grubbleLevel1, grubble.transform.position + Random.insideUnitSphere*.2f, vel, scl);
				
				vel = ( grubble.rigidbody.velocity+  (Random.onUnitSphere * grubble.rigidbody.velocity.magnitude) )*.5f;
				SpawnGrubble(grubbleLevel1, grubble.transform.position + Random.insideUnitSphere*.1f, vel, scl);
				
				grubble.gameObject.SetActive(false);
				// Only the first split level also releases two dark dust particles.
				EarthSharedParticles.instance.SpawnParticles("DustDark", 2, grubble.transform.position, .2f, .25f*grubbleScaleFactor, 1f*grubbleScaleFactor);
				
			}
		}
		
		//lvl 1
		foreach(EarthFallingPiece grubble in grubbleLevel1){
			if(!grubble.gameObject.activeSelf ){ continue; }
			
			// Level 1 needs 15 counted contacts and splits into level 2; level 2 pieces just
			// disappear after 25.
			if(grubble.collideStayCount >= 15){
				
				Vector3 vel = (grubble.rigidbody.velocity + (Random.onUnitSphere * grubble.rigidbody.velocity.magnitude) )*.5f;

				Vector3 scl = grubble.transform.localScale*.75f ;
				SpawnGrubble(grubbleLevel2, grubble.transform.position + Random.insideUnitSphere*.1f, vel, scl);
				
				vel = ( grubble.rigidbody.velocity+  (Random.onUnitSphere * grubble.rigidbody.velocity.magnitude) )*.5f;
				SpawnGrubble(grubbleLevel2, grubble.transform.position + Random.insideUnitSphere*.1f, vel, scl);
				
				grubble.gameObject.SetActive(false);
				
			}
		}
		
		//lvl 2
		foreach(EarthFallingPiece grubble in grubbleLevel2){
			if(!grubble.gameObject.activeSelf ){ continue; }
			
			if(grubble.collideStayCount >= 25){
				grubble.gameObject.SetActive(false);
			}
		}
		
	}
} //END
public class EarthFallingPiece : MonoBehaviour{
	public int collideStayCount = 0;
	private float spawntime;

	void Start () {
	}
	void OnEnable(){
		spawntime = Time.realtimeSinceStartup;
	}
	// Update is called once per frame
	void Update () {
		// Below y -10 the count is forced to 100, past every threshold, so the controller recycles
		// the piece on its next update.
		if(transform.position.y < -10f){
			collideStayCount = 100;
		}


		//put some particles on if we are moving at a speed
		if(rigidbody.velocity.magnitude < .2f){ return; }

		// Each check passes with probability deltaTime/2, about half a particle per second of each
		// kind at any frame rate.
		if(Time.deltaTime > Random.Range(0f, 2f) ){
			EarthSharedParticles.instance.SpawnParticle("DustDark", transform.position);
		}
		if(Time.deltaTime > Random.Range(0f, 2f) ){
			EarthSharedParticles.instance.SpawnParticle("Soil", transform.position);
		}
	}

	void OnCollisionEnter(Collision collisionInfo){
		if(collisionInfo.collider.gameObject.layer == LayerMask.NameToLayer("GrabCollisionDirt")){
			return;
		}

		if(collisionInfo.collider.gameObject.layer == LayerMask.NameToLayer("NoCollisionWithDigArea")){
			return;
		}
		// Contacts with FallThroughTerrain do not count during the first second after the piece is
		// enabled.
		if(Time.realtimeSinceStartup-spawntime < 1f && collisionInfo.collider.gameObject.layer == LayerMask.NameToLayer("FallThroughTerrain")){
			return;
		}

		// 1000 exceeds every level threshold, so the controller acts on the piece at its next
		// update.
		if(rigidbody.velocity.magnitude > 1f){
			collideStayCount = 1000; //die immediately if we hit the ground with too much speed
		}
	}
		
	void OnCollisionStay(Collision collisionInfo){
		if(collisionInfo.collider.gameObject.layer == LayerMask.NameToLayer("GrabCollisionDirt")){
			return;
		}
		if(collisionInfo.collider.gameObject.layer == LayerMask.NameToLayer("NoCollisionWithDigArea")){
			return;
		}
		if(Time.realtimeSinceStartup-spawntime < 1f && collisionInfo.collider.gameObject.layer == LayerMask.NameToLayer("FallThroughTerrain")){
			return;
		}

		// Incremented once per stay callback for each collider touched, and set back to zero by
		// any collision exit.
		collideStayCount++;
	}

	void OnCollisionExit(Collision collisionInfo){
		collideStayCount = 0;
	}
} //END class

public class EarthParticleCollideHandler : MonoBehaviour {
	private ParticleSystem.CollisionEvent[]         collisionEvents = new ParticleSystem.CollisionEvent[16];
	
	void Start () {
	
	}
	

	void OnParticleCollision(GameObject other){
		if(other.layer == LayerMask.NameToLayer("GrabCollisionDirt")){
			return;
		}
		
		// The event buffer grows to particleSystem.safeCollisionEventSize, so GetCollisionEvents
		// has room for every event.
		int safeLength = particleSystem.safeCollisionEventSize;
		if (collisionEvents.Length < safeLength){
			collisionEvents = new ParticleSystem.CollisionEvent[safeLength];
		}
		int numCollisionEvents = particleSystem.GetCollisionEvents(other, collisionEvents);
		int i = 0;

		int grabLayer = LayerMask.NameToLayer("GrabCollisionDirt");
		while (i < numCollisionEvents) {
			if(collisionEvents[i].collider.gameObject.layer != grabLayer){
				//see if we are above the ground - then spawn, grab the dotproduct of the normalized gravity and the parts velocity then
				Vector3 vel = collisionEvents[i].velocity;
				float dot = Vector3.Dot(Physics.gravity.normalized, vel.normalized);
				// A dot product above 0.5 means the particle moves within 60 degrees of the
				// gravity direction; then ten dark dust particles spawn at the contact point.
				if(dot >.5f){
					EarthSharedParticles.instance.SpawnParticles("DustDark", 10, collisionEvents[i].intersection, .2f, .4f*EarthSharedParticles.instance.dustParticleScaleFactor, 1.2f*EarthSharedParticles.instance.dustParticleScaleFactor);
				}
			}
			
			
			i++;
		}
	}
}
