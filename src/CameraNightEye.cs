using UnityEngine;

/// <summary>
/// Runs in the editor too, so Start and OnRenderImage also fire outside play mode.
/// </summary>
[ExecuteInEditMode]
public class CameraNightEye : MonoBehaviour {
	public float NoiseAmount = 0.5f;
	public float NoiseScale = 2.0f;
	
	const int PASS_MAIN = 0;
	public Shader Shader;
	public float LuminanceThreshold = 0.0f;
	public Texture Noise = null;
	
	
	Camera mainCam;
	Material material;
	// Use this for initialization
	void Start () {
		mainCam = camera;
		// OR keeps any depth modes already turned on for this camera.
		mainCam.depthTextureMode |= DepthTextureMode.DepthNormals;
		material = new Material(Shader);
	}
	
	// Called by camera to apply image effect
	void OnRenderImage (RenderTexture source, RenderTexture destination) {
		// Set material properties
		material.SetFloat("_LuminanceThreshold", LuminanceThreshold);
		material.SetFloat("_BlurDistance", 0.01f);
		material.SetFloat("_CamDepth", mainCam.farClipPlane);
		material.SetTexture("_NoiseTex", Noise);
		material.SetFloat("_Noise",NoiseAmount);
		material.SetFloat("_NoiseScale",NoiseScale);
		// A new random vector every frame keeps the noise pattern from standing still.
		material.SetVector("_Randomness",Random.insideUnitSphere);
		
		// Render the image using the material
		Graphics.Blit (source, destination, material, PASS_MAIN);
	}
	
}
