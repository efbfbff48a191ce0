/*
 * Holds settings and shaders for a blur effect on the global map. Setup runs from both Start and
 * OnEnable, and Shutdown runs on destroy, but both are currently empty.
 */
using UnityEngine;

public sealed class GlobalMapBlur : MonoBehaviour
{
    #region Private variables
    private static int _screenWidth;
    private static int _screenHeight;

    private RenderTexture _cameraRT;
    private Renderer _globalMapQuad;
    private Material _blurCompositorMaterial;
    #endregion

    public int blurIterations = 2;
    public float blurSpread = 0.3f;
    public Vector2 blurMaskCenter = new Vector2(0.5f, 0.5f);
    public float blurMaskScale = 1.5f;
    public float blurMaskAlpha = 1f;
    public Shader blurShader;
    public Shader blurCompositorShader;
    public Texture2D blurMaskTexture;

    private void Awake()
    {

    }

    private void Start()
    {
        Setup();
    }

    private void OnEnable()
    {
        // OnEnable also runs before the first Start, so Setup runs twice when the component first
        // becomes active.
        Setup();
    }

    private void OnDisable()
    {

    }

    private void OnDestroy()
    {
        Shutdown();
    }

    private void Setup()
    {

    }

    private void Shutdown()
    {

    }
}
