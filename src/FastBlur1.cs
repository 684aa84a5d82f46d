/*
 * Component that turns itself off at Start when the system lacks image-effect support.
 */
using UnityEngine;

public class FastBlur1 : MonoBehaviour {
	// Use this for initialization
	void Start () {		
		if (!SystemInfo.supportsImageEffects) {
			enabled = false;
			return;
		}
	}
	
	void OnRenderImage (RenderTexture source, RenderTexture destination) {
		
	}
}
