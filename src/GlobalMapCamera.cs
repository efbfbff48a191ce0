using System;
using Holoville.HOTween;
using Holoville.HOTween.Core;
using player;
using UnityEngine;

// Token: 0x02000024 RID: 36
public class GlobalMapCamera : MonoBehaviour
{
	// Token: 0x06000180 RID: 384 RVA: 0x00009F30 File Offset: 0x00008130
	private void Awake()
	{
		this.mapCamera.transform.localPosition = new Vector3(0f, 0f, this.mapCamera.transform.localPosition.z);
		this._mapBlur = this.mapCamera.GetComponent<GlobalMapBlur>();
	}

	// Token: 0x06000181 RID: 385 RVA: 0x00009F70 File Offset: 0x00008170
	private void Start()
	{
		this.OnEnable();
	}

	// Token: 0x06000182 RID: 386 RVA: 0x00009F78 File Offset: 0x00008178
	private void OnEnable()
	{
		GlobalMapCamera._instance = this;
	}

	// Token: 0x06000183 RID: 387 RVA: 0x00009F80 File Offset: 0x00008180
	private void OnDisable()
	{
		// Get returns null while this component is disabled or destroyed.
		GlobalMapCamera._instance = null;
	}

	// Token: 0x06000184 RID: 388 RVA: 0x00009F8C File Offset: 0x0000818C
	private void OnDestroy()
	{
		this.OnDisable();
	}

	// Token: 0x06000185 RID: 389 RVA: 0x00009F94 File Offset: 0x00008194
	private void LateUpdate()
	{
		// Runs after Update so tweened moves and zoom-outs that widen the view are pulled back
		// inside the map every frame.
		this.ClampPosition();
		this.UpdateMapBlurCenter();
	}

	// Token: 0x06000188 RID: 392 RVA: 0x00009FB4 File Offset: 0x000081B4
	public void Setup(float offsetX, float offsetY)
	{
		// Caps maxSize so the visible width (2 × size × aspect) never exceeds 2960 units. At
		// aspect 16:9 the cap is 832.5, so 800 stays. At aspect 2 it is 740, which replaces 800.
		float num = 2960f / this.mapCamera.aspect * 0.5f;
		this.maxSize = Mathf.Min(this.maxSize, num);
		// Overwrites the inspector value with the midpoint. With 800 and 420 this gives 610.
		this.defaultSize = this.minSize + (this.maxSize - this.minSize) * 0.5f;
		// Starts at the closest zoom, matching the initial _zoomStep of 2.
		this.mapCamera.orthographicSize = this.minSize;
		// Index 0 is the widest view and index 2 the closest, so zooming in raises the index.
		this._zoomSteps = new float[3];
		this._zoomSteps[0] = this.maxSize;
		this._zoomSteps[1] = this.defaultSize;
		this._zoomSteps[2] = this.minSize;
		ScreenManager.Get.globalMapScreen.GetMapComponent().mapInputController.inZoom = (this.CurrentZoomStep == this.MaxZoomStep);
	}

	// Token: 0x06000189 RID: 393 RVA: 0x0000A080 File Offset: 0x00008280
	public void MoveTo(Vector3 mousePos, Vector3 cameraPos, Vector3 currentPointerPos)
	{
		Vector3 vector = this.mapCamera.ScreenToWorldPoint(currentPointerPos);
		vector = new Vector3(vector.x, vector.y, 0f);
		Vector3 vector2 = this.mapCamera.ScreenToWorldPoint(mousePos);
		vector2 = new Vector3(vector2.x, vector2.y, 0f);
		// The pointer's travel is converted to world units and applied in reverse, so the point
		// grabbed at mousePos stays under the pointer. z is zeroed so only x and y shift.
		this.mapCamera.transform.localPosition = cameraPos + (vector2 - vector);
		this.ClampPosition();
	}

	// Token: 0x0600018A RID: 394 RVA: 0x0000A0F8 File Offset: 0x000082F8
	private void ClampPosition()
	{
		float num = this.mapCamera.orthographicSize * this.mapCamera.aspect;
		float num2 = this.mapCamera.orthographicSize;
		float num3 = GlobalMapCamera.MAP_WIDTH * 0.5f;
		float num4 = GlobalMapCamera.MAP_HEIGHT * 0.5f;
		Transform transform = this.mapCamera.transform;
		Vector3 localPosition = transform.localPosition;
		// Keeps the view inside the map. At size 420 and aspect 16:9, x stays within ±1053.3 (1800
		// − 746.7). y runs from −1080 to 850, because topOffsetParam lowers the top limit by 230.
		transform.localPosition = new Vector3(Mathf.Clamp(localPosition.x, -num3 + num, num3 - num), Mathf.Clamp(localPosition.y, -num4 + num2, num4 - num2 + this.topOffsetParam), localPosition.z);
	}

	// Token: 0x0600018C RID: 396 RVA: 0x0000A1FC File Offset: 0x000083FC
	public void MoveToByTween(Vector3 newPos, float time = 1f, bool lockDoubleTweening = false, Action<object> callBack = null)
	{
		this._callBack = callBack;
		this._isMoving = true;
		this._isMoveLocked = lockDoubleTweening;
		// The blur mask follows the tween target rather than the moving camera.
		this._mapBlurCenter = newPos;
		// Keeps the camera's own depth so only x and y are tweened.
		newPos = new Vector3(newPos.x, newPos.y, this.mapCamera.transform.localPosition.z);
		HOTween.To(this.mapCamera.transform, time, new TweenParms().Prop("localPosition", newPos).OnComplete(new TweenDelegate.TweenCallback(this.OnCompleteMoving)).AutoKill(true));
	}

	// Token: 0x0600018D RID: 397 RVA: 0x0000A298 File Offset: 0x00008498
	private void OnCompleteMoving()
	{
		// Flags are cleared before listeners run, so they already see IsZooming as false.
		this._isMoving = false;
		this._isMoveLocked = false;
		this.ClampPosition();
		if (this.onZoom != null)
		{
			this.onZoom();
		}
		if (this._callBack != null)
		{
			this._callBack(null);
		}
		// The screen is unlocked only if it was locked.
		if (GlobalMap.Get != null && GlobalMap.Get.IsLockScreen)
		{
			GlobalMap.Get.IsLockScreen = false;
			ScreenManager.Get.BlockedMouseOfTouch(false);
		}
		PlayerTutorials.Instance.CheckShowTutorialOnMapScreen();
	}

	// Token: 0x06000190 RID: 400 RVA: 0x0000A3D0 File Offset: 0x000085D0
	private void UpdateMapBlurCenter()
	{
		if (!this._mapBlur.enabled)
		{
			return;
		}
		// Converts the point to a 0..1 screen fraction. For example, x 960 on a 1920-wide screen
		// gives 0.5.
		Vector3 vector = this.mapCamera.WorldToScreenPoint(this._mapBlurCenter);
		this._mapBlur.blurMaskCenter.x = vector.x / (float)Screen.width;
		this._mapBlur.blurMaskCenter.y = vector.y / (float)Screen.height;
	}

	// Token: 0x06000191 RID: 401 RVA: 0x0000A444 File Offset: 0x00008644
	public void ResetMapBlurCenter()
	{
		// 0.5, 0.5 is the screen centre.
		this._mapBlur.blurMaskCenter.x = 0.5f;
		this._mapBlur.blurMaskCenter.y = 0.5f;
	}

	// Token: 0x06000192 RID: 402 RVA: 0x0000A480 File Offset: 0x00008680
	public void EnableMapBlur(bool enable)
	{
	}

	// Token: 0x06000193 RID: 403 RVA: 0x0000A484 File Offset: 0x00008684
	private void OnBlurComplete()
	{
		this._mapBlur.enabled = false;
	}

	public int ZoomInByStep(int toStep = -1)
	{
		return this.ZoomToByStep(true, toStep);
	}

	public int ZoomOutByStep(int toStep = -1)
	{
		return this.ZoomToByStep(false, toStep);
	}

	// Token: 0x06000195 RID: 405 RVA: 0x0000A4A4 File Offset: 0x000086A4
	public int ZoomToByStep(bool zoomIn, int toStep = -1)
	{
		// Steps move by one and are held within 0..2.
		if (zoomIn)
		{
			this._zoomStep++;
		}
		else
		{
			this._zoomStep--;
		}
		if (this._zoomStep < 0)
		{
			this._zoomStep = 0;
		}
		if (this._zoomStep > this._zoomSteps.Length - 1)
		{
			this._zoomStep = this._zoomSteps.Length - 1;
		}
		// A given toStep replaces the stepped value. The direction then only picks the sound.
		if (toStep != -1)
		{
			this._zoomStep = toStep;
		}
		// With these reset, a call that lands on the current size leaves IsZooming false.
		this._isMoving = false;
		this._isMoveLocked = false;
		this._isStepZooming = false;
		// When the size already matches, no tween runs, no sound plays and onZoom is not raised.
		if (!Mathf.Approximately(this.mapCamera.orthographicSize, this.GetSizeByStep()))
		{
			this.CurrentZoomStep = this._zoomStep;
			GlobalMap.Get.SetVisibleLocationButtons(false);
			GlobalMap.Get.mapInputController.inZoom = (this.CurrentZoomStep == this.MaxZoomStep);
			if (this.CurrentZoomStep != this.MaxZoomStep)
			{
				// The anchor only applies at the closest step.
				GlobalMap.Get.MapAnchorInZoom = null;
			}
			this._isStepZooming = true;
			HOTween.To(this.mapCamera, this.zoomSpeed, new TweenParms().Prop("orthographicSize", this.GetSizeByStep()).OnComplete(new TweenDelegate.TweenCallback(this.OnCompleteStepZooming)).AutoKill(true));
			if (zoomIn)
			{
				AudioManager.Play("InterfaceAudioMapZoomIn");
			}
			else
			{
				AudioManager.Play("InterfaceAudioMapZoomOut");
			}
		}
		return this._zoomStep;
	}

	// Token: 0x06000196 RID: 406 RVA: 0x0000A624 File Offset: 0x00008824
	private void OnCompleteStepZooming()
	{
		this._isStepZooming = false;
		if (this.onZoom != null)
		{
			this.onZoom();
		}
	}

	// Token: 0x06000197 RID: 407 RVA: 0x0000A640 File Offset: 0x00008840
	private float GetSizeByStep()
	{
		// Any step outside 0..2 falls back to defaultSize.
		float num = this.defaultSize;
		if (this._zoomStep == 0)
		{
			num = this.maxSize;
		}
		if (this._zoomStep == 1)
		{
			num = this.defaultSize;
		}
		if (this._zoomStep == 2)
		{
			num = this.minSize;
		}
		return num;
	}

	// Token: 0x17000047 RID: 71
	// (get) Token: 0x06000198 RID: 408 RVA: 0x0000A6A0 File Offset: 0x000088A0
	// (set) Token: 0x06000199 RID: 409 RVA: 0x0000A6A8 File Offset: 0x000088A8
	public int CurrentZoomStep
	{
		get
		{
			return this._zoomStep;
		}
		set
		{
			this._zoomStep = value;
		}
	}

	// Token: 0x17000048 RID: 72
	// (get) Token: 0x0600019A RID: 410 RVA: 0x0000A6B4 File Offset: 0x000088B4
	public int MaxZoomStep
	{
		get
		{
			return this._zoomSteps.Length - 1;
		}
	}

	// Token: 0x17000046 RID: 70
	// (get) Token: 0x06000186 RID: 390 RVA: 0x0000A048 File Offset: 0x00008248
	public static GlobalMapCamera Get
	{
		get
		{
			return GlobalMapCamera._instance;
		}
	}

	// Token: 0x1700004C RID: 76
	// (get) Token: 0x0600019E RID: 414 RVA: 0x0000A6E8 File Offset: 0x000088E8
	public bool IsMaxZoom
	{
		get
		{
			return this.CurrentZoomStep == this.MaxZoomStep;
		}
	}

	// Token: 0x1700004A RID: 74
	// (get) Token: 0x0600019B RID: 411 RVA: 0x0000A6F8 File Offset: 0x000088F8
	public bool IsMoveLocked
	{
		get
		{
			return this._isMoveLocked;
		}
	}

	// Token: 0x1700004B RID: 75
	// (get) Token: 0x0600019C RID: 412 RVA: 0x0000A700 File Offset: 0x00008900
	public bool IsZooming
	{
		get
		{
			// This is also true during MoveToByTween, not only during step zooms.
			return this._isMoving || this._isStepZooming;
		}
	}

	// Token: 0x1700004D RID: 77
	// (get) Token: 0x0600019F RID: 415 RVA: 0x0000A718 File Offset: 0x00008918
	public bool IsMapBlurEnabled
	{
		get
		{
			return this._mapBlur.enabled;
		}
	}

	public event GlobalMapCamera.OnZoom onZoom;

	public const float MAP_WIDTH = 3600f;

	public const float MAP_HEIGHT = 3000f;

	// Token: 0x04000102 RID: 258
	public Camera mapCamera;

	// Token: 0x04000103 RID: 259
	public float maxSize = 800f;

	// Token: 0x04000104 RID: 260
	public float defaultSize = 600f;

	// Token: 0x04000105 RID: 261
	public float minSize = 420f;

	// Token: 0x04000106 RID: 262
	public float zoomSpeed = 0.4f;

	// Token: 0x04000107 RID: 263
	private static GlobalMapCamera _instance = null;

	// Token: 0x04000108 RID: 264
	private bool _isMoving;

	// Token: 0x04000109 RID: 265
	private bool _isMoveLocked;

	// Token: 0x0400010A RID: 266
	private bool _isStepZooming;

	// Token: 0x0400010B RID: 267
	private float[] _zoomSteps;

	// Token: 0x0400010C RID: 268
	private int _zoomStep = 2;

	// Token: 0x0400010D RID: 269
	private bool _zoomIn;

	// Token: 0x0400010E RID: 270
	private GlobalMapBlur _mapBlur;

	// Token: 0x0400010F RID: 271
	private Vector3 _mapBlurCenter;

	// Token: 0x04000110 RID: 272
	private Action<object> _callBack;

	// Token: 0x04000111 RID: 273
	private float topOffsetParam = -230f;

	public delegate void OnZoom();
}
