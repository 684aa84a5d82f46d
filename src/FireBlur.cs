using UnityEngine;

public class FireBlur : MonoBehaviour {
	public Shader curShader;
	private Material curMaterial;
	public float grayScaleAmount = 1.0f;
	public float Brightness = 1.0f;
	public float Contrast;
	public Color color;
	public float LightNess = 1.0f;

	
	/// <summary>
	/// Created on first use from curShader. HideAndDontSave keeps it out of the scene and out of
	/// saves, so OnDisable has to destroy it.
	/// </summary>
	public Material material{
		get{
			if(curMaterial == null){
				curMaterial = new Material(curShader);
				curMaterial.hideFlags = HideFlags.HideAndDontSave;
			}
			return curMaterial;
		}
	}
	
	void Start () {
		if (!SystemInfo.supportsImageEffects) {
			enabled = false;
			return;
		}
		
		if (curShader != null){
			if (!curShader.isSupported) { // this will evaluate to false if fragment shaders and framebuffer objects aren't both available
				enabled = false;
			}
		}
	}
	
	//called by camera to apply shader post-processing
	void OnRenderImage (RenderTexture sourceTexture, RenderTexture destTexture) {
		if (curShader !=null) {	

			// These property names must match the ones declared in curShader.
			material.SetFloat("_Saturation", grayScaleAmount);
			
			material.SetFloat("_Brightness", Brightness);
			
			material.SetFloat("_Contrast",Contrast);
			
			material.SetColor("_avgCol",color);
			material.SetFloat("_Light", LightNess);
			
			Graphics.Blit (sourceTexture, destTexture, material);			
		} else {
			// Without a shader the frame is copied unchanged, so the image still reaches the
			// screen.
			Graphics.Blit (sourceTexture, destTexture);			
		}
	}
	// Update is called once per frame
	void Update () {
		
	}
	
	void OnDisable(){
		if(curMaterial != null){
			DestroyImmediate(curMaterial);
		}
	}

}
