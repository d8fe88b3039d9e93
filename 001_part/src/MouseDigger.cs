/*
 * While the game handler enables it and the left button is held, casts a ray from the main camera
 * against the "DigArea" layer and passes the hit point to MeshDeformer.AddSoilJobRelative. The
 * third argument is -0.1 when down is set and 0.1 otherwise.
 */
using UnityEngine;

public class MouseDigger : Singleton<MouseDigger> {

	protected MouseDigger () {} // guarantee this will be always a singleton only - can't use the constructor!

	private Vector2 curScreenPos = new Vector2(0,0);
	public bool down = false;
	
	bool isDigging = false;

	void Update () {
		if (!Singleton<GameHandler>.Instance.useMouseDigger) return;
		Camera cam = Camera.main; if (!cam) return;
		if (Input.GetMouseButtonUp(0)) isDigging = false;
		if (Input.GetMouseButton(0)) {
			Vector3 mousePos = Input.mousePosition;
			// A still cursor over a hit adds nothing more. After a miss, isDigging is false, so
			// the ray is cast again every frame until it hits.
			if (curScreenPos.x != mousePos.x || curScreenPos.y != mousePos.y || !isDigging) {
				int layer_m=1<<LayerMask.NameToLayer("DigArea");
				Ray ray = cam.ScreenPointToRay(mousePos); RaycastHit hit;
				if (Physics.Raycast (ray, out hit, 1000.0f, layer_m)) {
					isDigging = true;
					Singleton<MeshDeformer>.Instance.AddSoilJobRelative (hit.point, 0.3f, down ? -0.1f : 0.1f, 0.3f ); }
				else {
					isDigging = false;
				}
			}
			curScreenPos = mousePos;
		}
	}
}
