/*
 * Each time the object is enabled, loads the current job's scene thumbnail from Resources into its
 * UITexture.
 */
using UnityEngine;
 
 public class SetLevelTexture : MonoBehaviour
 {
	 private void OnEnable()
	 {
                GetComponent<UITexture>().mainTexture = (Texture2D)Resources.Load("Interface/Thumbnails/img_" + Singleton<GameState>.Instance.current_job.scene, typeof(Texture2D));
	 }
 }
