/*
 * Runs one directional prompt drawn on a textured quad. After a pooled activation resets the
 * shared static flags, Update counts ProcessTime down and checks input against the arrow's z
 * rotation: stick axes on Android TV, a single-touch swipe elsewhere. Once the input matches or
 * time runs out, HideArrow shows the success or fail material and then sets IsComplete, which
 * ArrowQTE polls.
 */
using UnityEngine;
using System.Collections;
using evbenia.plugins;

[ExecuteInEditMode]
public class ArrowQTEBehaviour : MonoBehaviour
{
	public Material StartMaterial;
	public Material SuccessMaterial;
	public Material FailMaterial;
	
	/// <summary>
	/// These flags are static, so every arrow instance and ArrowQTE share one set; only HideArrow
	/// sets IsComplete, and it does so after its delay.
	/// </summary>
	public static bool IsStopRecognize = false;
	public static bool IsOk = false;
	public static bool IsComplete = false;
	
	private Mesh _mesh;
	
	private Vector2 _beginPos;
	private Vector2 _endPos;
	
	public float ProcessTime = 0.0f;
	
	private float horizAxisValue;
	private float vertAxisValue;
	
	
	private float horizValueToCompare;
	private float vertValueToCompare;
	
	private float maxAxisVal = (float)0.1;
	
	public float DeltaAngle = 20.0f;
	
	private void Start()
	{
		renderer.sharedMaterial = StartMaterial;
		Init(new Vector2(renderer.sharedMaterial.mainTexture.width, renderer.sharedMaterial.mainTexture.height));
		IsStopRecognize = false;
	}
	
	/// <summary>
	/// Clears all three shared flags and restores the start material so a reused arrow starts
	/// undecided; Start clears only IsStopRecognize.
	/// </summary>
	void OnPoolActivate()
	{
		renderer.sharedMaterial = StartMaterial;
		IsStopRecognize = false;
		IsOk = false;
		IsComplete = false;
		transform.position = new Vector3(0, 0, 40.0f);
		
		if (DeviceInfo.Get.IsHiRes)
		{
			transform.localScale = Vector3.one;
		}
	}
	
	/// <summary>
	/// Builds a quad centred on the origin, sized in texture pixels; a 256x128 texture gives
	/// corners at (±128, ±64). Triangles 0-1-2 and 0-2-3 cover it with +z normals, and UVs run from
	/// (0,0) at bottom-left to (1,1) at top-right.
	/// </summary>
	private void Init(Vector2 iSize)
	{
		_mesh = GetComponent<MeshFilter>().sharedMesh;
        _mesh = new Mesh();
        Vector3[] vertices = new Vector3[4];
        vertices[0] = new Vector3(-(iSize.x * 0.5f), -(iSize.y * 0.5f), 0);
        vertices[1] = new Vector3(-(iSize.x * 0.5f), (iSize.y * 0.5f), 0);
        vertices[2] = new Vector3((iSize.x * 0.5f), (iSize.y * 0.5f), 0);
        vertices[3] = new Vector3((iSize.x * 0.5f), -(iSize.y * 0.5f), 0);

        int[] tri = new int[6];
        tri[0] = 0;
        tri[1] = 1;
        tri[2] = 2;
        tri[3] = 0;
        tri[4] = 2;
        tri[5] = 3;

        Vector3[] normals = new Vector3[4];
        for (int i = 0; i < normals.Length; i++)
		{
            normals[i] = new Vector3(0, 0, 1);
		}

        Vector2[] uv = new Vector2[4];
        uv[0] = new Vector2(0, 0);
        uv[1] = new Vector2(0, 1);
        uv[2] = new Vector2(1, 1);
        uv[3] = new Vector2(1, 0);
        _mesh.vertices = vertices;
        _mesh.triangles = tri;
        _mesh.normals = normals;
        _mesh.uv = uv;
        GetComponent<MeshFilter>().sharedMesh = _mesh;
	}
	

	void Update() 
	{
		if (IsStopRecognize)
			return;
		
		// ProcessTime counts down in scaled time; when it expires, recognition stops without IsOk
		// being set.
		ProcessTime -= Time.deltaTime;
		if (ProcessTime <= 0)
		{
			IsStopRecognize = true;
			
			StartCoroutine(HideArrow());
			return;
		}
		
		if (DeviceInfo.Get.IsAndroidTV)
		{
			horizAxisValue = Input.GetAxis("Horizontal");
			vertAxisValue = Input.GetAxis("Vertical");
			
			// Picks the stick direction to expect from the arrow's z rotation: 0 means up, 180
			// down, 90 left (negative horizontal) and 270 right. Other angles expect a diagonal:
			// 45 expects up-left, 135 down-left.
			int Angle = (int)transform.eulerAngles.z;
			
			switch(Angle)
			{
				case -360:
				case 360:
				case 0:
					vertValueToCompare = maxAxisVal;
					horizValueToCompare = 0;
					break;
				case -180:
				case 180:
					vertValueToCompare = -maxAxisVal;
					horizValueToCompare = 0;
					break;
				case 90:
				case -270:
					vertValueToCompare = 0;
					horizValueToCompare = -maxAxisVal;
					break;
				case 270:
				case -90:
					vertValueToCompare = 0f;
					horizValueToCompare = maxAxisVal;
					break;
				default:
					horizValueToCompare = Angle > 10 && Angle < 170 ? -maxAxisVal : maxAxisVal;
					vertValueToCompare = Angle > 100 && Angle < 280 ? -maxAxisVal : maxAxisVal;
					break;
			}
			
			bool horizContinue = false;
			bool vertContinue = false;
			
			// An axis whose target is 0 is not checked. Otherwise the stick must lean the same way
			// by at least 0.1: a target of -0.1 accepts -0.4 but not -0.05 or 0.05. A wrong
			// direction never fails the prompt; only the timeout does.
			if (horizValueToCompare == 0)
			{
				horizContinue = true;
			}
			else if (horizAxisValue > 0 && horizValueToCompare > 0)
			{
				horizContinue = horizAxisValue >= horizValueToCompare;
			}
			else if (horizAxisValue < 0 && horizValueToCompare < 0)
			{	
				horizContinue = horizAxisValue <= horizValueToCompare;
			}
		
			if (vertValueToCompare == 0)
			{
				vertContinue = true;
			}
			else if (vertAxisValue > 0 && vertValueToCompare > 0)
			{
				vertContinue = vertAxisValue >= vertValueToCompare;
			}
			else if (vertAxisValue < 0 && vertValueToCompare < 0)
			{	
				vertContinue = vertAxisValue <= vertValueToCompare;
			}
			
			if (horizContinue && vertContinue)
			{
				IsStopRecognize = true;
				IsOk = true;
				StartCoroutine(HideArrow());
			}
	        return;
		}
		
		
        if (Input.touchCount != 1) return;
        Touch touch = Input.touches[0];
        switch (touch.phase)
        {
            case TouchPhase.Began:
                _beginPos = Input.mousePosition;
                break;
            case TouchPhase.Ended:
                _endPos = touch.position;
                var deltaPos = _endPos - _beginPos;
                // Swipes of 10 units or less (squared length 100) are ignored and recognition
                // keeps running.
                if (deltaPos.sqrMagnitude > 100.0f)
                {
						
                    IsStopRecognize = true;
                    float Ang = Vector2.Angle(deltaPos, new Vector2(0, 1));
						
                    int Angle = (int)transform.eulerAngles.z;
                    // Vector2.Angle is unsigned (0 to 180 from up), so a tilted arrow uses the
                    // swipe's horizontal direction to tell the sides apart. Below 180 the swipe
                    // must go left, above it right, and the angle is folded: 270 becomes 90, so a
                    // rightward swipe near 90° matches within DeltaAngle.
                    if (Angle != 0 && Angle != 180)
                    {
                        bool resRight=false; 
                        if (Angle < 180)
                        {
                            if (_endPos.x < _beginPos.x)
                                resRight = true;
                        }
                        else
                        {
                            if (_endPos.x > _beginPos.x)
                                resRight = true;
                        }
                        if (Angle > 180)
                            Angle = 360 - Angle;
                        IsOk = Mathf.Abs(Ang - Angle) < DeltaAngle && resRight;
					} 
					else 
					{
                        IsOk =	Mathf.Abs(Ang - Angle) < DeltaAngle;
					}
					StartCoroutine(HideArrow());
				}
			break;
		}
	}
	
	/// <summary>
	/// Waits 0.25 × timeScale scaled seconds, about a quarter of a real second (0.125 at scale
	/// 0.5). Only then is IsComplete set, so the result is reported after the material has shown.
	/// </summary>
	private IEnumerator HideArrow()
	{
		renderer.sharedMaterial = IsOk ? SuccessMaterial: FailMaterial;
		
		yield return new WaitForSeconds(0.25F * Time.timeScale);
		IsComplete = true;
		
		LevelResourcePool.HideItemPrefab(gameObject);
	}
}
