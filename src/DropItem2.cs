/*
 * Animates a dropped item and its shadow flying from a drop point to a target along an arc, then
 * fading an effect copy and asking its Drop owner to remove it. SetDropData copies the chosen
 * texture to the shadow, so AddShadow must come first; SetTarget must also run before the flight
 * so the arc has a middle and an end. ShowDrop starts either a bouncing intro
 * (AdvanceDropAnimation) or the flight itself. The intro's end and mouse hovering both lead to
 * MoveToTarget, which the _flying flag lets start only once. OnFlyToTarget plays the sound and
 * calls the callback when the move ends, and OnFinishTween releases the object when the whole
 * sequence ends.
 */
using UnityEngine;
using Holoville.HOTween;
using Holoville.HOTween.Plugins.Core;
using Holoville.HOTween.Plugins;
using Holoville.HOTween.Core;
using Holoville.HOTween.Path;

public class DropItem2 : MonoBehaviour
{
	private const float BEGIN_BOUNCE_X_OFFSET = 0.0f;
	private const float BEGIN_BOUNCE_Y_OFFSET = 0.025f;
	private const float BOUNCE_STEP = 0.001f;
	
	public Drop drop;
	public UITexture itemTexture;
	public UITexture effectTexture;

	private Vector3 _targetPoint;
	private Vector3 _middlePoint;
	private Sequence _animation = null;
	private GameObject _shadow;
	private DropData _dropData;
	private System.Action<object> _callBack = null;
	/// <summary>
	/// Set by the first MoveToTarget call and not cleared in this class, so the flight starts at
	/// most once per item.
	/// </summary>
	private bool _flying = false;
	public DropData dropData {
		get {
			return _dropData;
		}
	}
	
	
	public void AddShadow(GameObject shadow)
	{
		_shadow = shadow;
	}
	
	public void SetDropData(DropData dropData)
	{
		_dropData = dropData;
		// Activated but fully transparent; OnFlyToTarget makes it opaque and the flight sequence
		// fades it back to 0.
		effectTexture.gameObject.SetActive(true);
		effectTexture.alpha = 0f;
		switch(_dropData.getType())
		{
			case DropDataType.MONEY:
				// Money id 1 picks the big capital icon and id 2 the big experience icon; any
				// other id keeps icon id 0.
				int iconId = 0;
				if (_dropData.getIntId() == 1)
				{
					iconId = (int)(SpriteId.BIG_CAPITAL_ID);
				} else if (_dropData.getIntId() == 2)
				{
					iconId = (int)(SpriteId.BIG_EXP_ID);
				}
				QuestIconData icon = QuestIconStorage.Get.getGeneralIcon(iconId);
			
				if (icon != null)
				{
					SetImage(icon.GetTexture());
				}
				
				break;
			
			case DropDataType.SKILL:
				iconId = 0;
				// Skill drops map the string ids ENERGY, EXP and CURRENT_STAR to icons; any other
				// string falls back to icon id 0.
				if (_dropData.getStringId() == "ENERGY")
				{
					iconId = (int)(SpriteId.ENERGY_ID);
				} else if (_dropData.getStringId() == "EXP")
				{
					iconId = (int)(SpriteId.EXPERIENCE_ID);
				} else if (_dropData.getStringId() == "CURRENT_STAR")
				{
					iconId = (int)(SpriteId.CURRENT_STAR_ID);
				}

				QuestIconData icon2 = QuestIconStorage.Get.getGeneralIcon(iconId);
				if (icon2 != null)
				{
					SetImage(icon2.GetTexture());
				}
				break;
			
			case DropDataType.ARTIKUL:
				ArtikulData artikul = ArtikulsStorage.Get.artikul(_dropData.getIntId());
				
				if (artikul != null)
				{
					SetImage(artikul.GetTexture());
				}
				break;
		}
		// Runs for every drop type, including ones with no case, so _shadow must already be set or
		// this fails.
		UITexture shadowTexture = _shadow.GetComponent<UITexture>();
		shadowTexture.mainTexture = itemTexture.mainTexture;
	}
	
	public void SetImage(Texture2D image)
	{
		itemTexture.mainTexture = image;
		effectTexture.mainTexture = image;
	}

	/// <summary>
	/// Reused buffers for the flight's position and scale paths, refilled on each MoveToTarget
	/// call.
	/// </summary>
	private Vector3[] pathMoveItemDrop = new Vector3[3];
	private Vector3[] pathScaleItemDrop = new Vector3[3];

	
	
	Vector3 _dropPoint = Vector3.zero;
	public void SetTarget(Vector3 targetPoint)
	{
		_targetPoint = targetPoint;
		// Setting: _middlePoint
		_middlePoint = new Vector3();
		
		Vector3 differ = _targetPoint - _dropPoint;
		// The arc rises by a random 20 to 50 percent of the vertical distance, kept positive: for
		// differ.y = 100, deltaY falls between 20 and 50.
		float deltaY = Mathf.Abs(UnityEngine.Random.Range(differ.y * 0.2f, differ.y * 0.5f));
		
		float midPointX = (_targetPoint.x + _dropPoint.y) / 2.0f;
		// Halfway in Y, then lifted by deltaY, so the linear path through this point has a peak.
		float midPointY = (_targetPoint.y + _dropPoint.y) / 2.0f + deltaY;
		
		_middlePoint.Set(midPointX, midPointY, 0.0f);
	}
	
	public void OnMouseOver()
	{
		MoveToTarget();
	}
	
	/// <summary>
	/// Resets the item to its parent's origin; with no params, or playAdvanceDrop false, the flight
	/// starts at once.
	/// </summary>
	public void ShowDrop(DropManager.DropParams dropParams = null, System.Action<object> callBack = null)
	{
		_callBack = callBack;
		RSNGUITools.SetActive(gameObject, true);
		RSNGUITools.SetActive(_shadow, true);
		gameObject.transform.localPosition = Vector3.zero;
		if(dropParams != null && dropParams.playAdvanceDrop)
		{
			AdvanceDropAnimation(dropParams.startPosition);
		}
		else
		{
			MoveToTarget();
		}
	}
	
	private delegate float GetDropY(float x);
	private void AdvanceDropAnimation(Vector3 startPos)
	{
		// The intro grows the item from 0.2 to 0.7, the scale MoveToTarget starts from.
		Vector3 initialScale = new Vector3(0.2f, 0.2f, 1);
		Vector3 finalScale = new Vector3(0.7f, 0.7f, 1);

		Vector3 beginOffset = new Vector3(UnityEngine.Random.Range(-0.2f, 0.2f),
		                                   UnityEngine.Random.Range(-0.05f, 0.05f));
		
		gameObject.transform.localScale = initialScale;
		
		
		gameObject.transform.position = startPos;
		                                
		float x0 = startPos.x;
		
		// Each X is a shrinking fraction of the offset start plus the offset, so points step
		// toward the offset: with x0 = 1 and offset 0 they are 0.5, 0.375, 0.25, 0.125 and 0.075.
		float xMid05 = (x0 + beginOffset.x) * 0.5f + beginOffset.x;
		float xMid0375 = (x0 + beginOffset.x) * 0.375f + beginOffset.x;
		float xMid025 = (x0 + beginOffset.x) * 0.25f + beginOffset.x;
		float xMid0125 = (x0 + beginOffset.x) * 0.125f + beginOffset.x;
		float xMid0075 = (x0 + beginOffset.x) * 0.075f + beginOffset.x;
		
		// The first peak is at least 0.3 high, even when the item starts lower.
		float yMax = Mathf.Max(startPos.y, 0.3f);
		
		GetDropY getYMax = delegate(float X) 
		{
			// yMax * e^(-0.2X) * X, made positive: with yMax = 0.3 and X = 0.25 this gives about
			// 0.3 * 0.951 * 0.25 ≈ 0.071.
			return Mathf.Abs(yMax * Mathf.Exp(-0.2f * X) * X);
		};

		Vector3 scalePos1 = new Vector3(startPos.x, startPos.y, 0.0f);
		Vector3 scalePos2 = new Vector3(xMid05, yMax, 0.0f);

		Vector3 pos1 = new Vector3(xMid0375, beginOffset.y, 0.0f);
		Vector3 pos2 = new Vector3(xMid025, getYMax(xMid025), 0.0f);
		Vector3 pos3 = new Vector3(xMid0125, beginOffset.y, 0.0f);
		Vector3 pos4 = new Vector3(xMid0075, getYMax(xMid0075), 0.0f);
		Vector3 pos5 = new Vector3(beginOffset.x, beginOffset.y, 0.0f);

		// Goes start, peak, landing, smaller peak, landing, smaller peak, then rest at the offset.
		Vector3[] path = new Vector3[]
		{
			scalePos1, 
			scalePos2, 
			pos1, 
			pos2, 
			pos3, 
			pos4, 
			pos5
		};
		
		// MoveToTarget is reached from both the tween and the sequence; only the first call starts
		// the flight.
		_animation = new Sequence(new SequenceParms().OnComplete(MoveToTarget)); 
		_animation.Append(HOTween.To(gameObject.transform, 1.5f, new TweenParms()
		                             .Prop("localScale", finalScale)
		                             .Prop("position", new PlugVector3Path(path, PathType.Linear))
		                             .Ease(EaseType.EaseOutCubic)
                                     .OnComplete(MoveToTarget)
		                             .AutoKill(true)));

		// The shadow takes a coarser path through the start, the second peak and the rest point
		// over the same 1.5 seconds.
		Vector3[] pathShadow = new Vector3[3];

		_shadow.transform.position = startPos;
		pathShadow[0] = path[0];
		pathShadow[1] = path[3];
		pathShadow[2] = path[6];
		_shadow.transform.localScale = initialScale;
		// Inserted at time 0 so the shadow moves alongside the item instead of after it.
		_animation.Insert(0, HOTween.To(_shadow.transform, 1.5f, new TweenParms()
		                                .Prop("position", new PlugVector3Path(pathShadow, PathType.Linear))
		                                .Prop("localScale", finalScale)
		                                .Ease(EaseType.EaseOutCubic)
		                                .AutoKill(true)));
		_animation.Play();
	}
	
	public void MoveToTarget()
	{
		// Later calls, such as repeated mouse-over events, stop here.
		if (_flying)
		{
			return;
		}
		_flying = true;
		if (_animation != null)
		{
			// Stops the intro if it is still running, so two sequences do not drive the same
			// transforms.
			_animation.Kill();
		}
		pathMoveItemDrop[0].Set(_dropPoint.x, _dropPoint.y, 0f);
		pathMoveItemDrop[1].Set(_middlePoint.x, _middlePoint.y, 0f);
		pathMoveItemDrop[2].Set(_targetPoint.x, _targetPoint.y, 0f);
		
		// Scale rises from 0.7 to 1 over the first half of the path, then holds at 1.
		pathScaleItemDrop [0].Set (0.7f, 0.7f, 1);
		pathScaleItemDrop [1].Set (1, 1, 1);
		pathScaleItemDrop [2].Set (1, 1, 1);

		gameObject.transform.localScale = pathScaleItemDrop [0];
		
		// Runs a 0.7 s move, then a 0.5 s fade of the effect to alpha 0, so OnFinishTween fires
		// about 1.2 s after the flight starts.
		_animation = new Sequence(new SequenceParms().OnComplete(OnFinishTween)); 
		_animation.Append(HOTween.To(gameObject.transform, 0.7f, new TweenParms().Prop("position", new PlugVector3Path(pathMoveItemDrop, PathType.Linear))
                             .OnComplete(OnFlyToTarget)
		                     .Prop("localScale", new PlugVector3Path(pathScaleItemDrop, PathType.Linear))
		                     .Ease(EaseType.EaseInOutCubic)
		                     .AutoKill(true)));
		
		_animation.Append(HOTween.To(effectTexture, 0.5f, new TweenParms().Prop("alpha", 0f)));

		// The shadow goes straight from the drop point to the target, not through the arc's middle
		// point.
		_shadow.transform.position = _dropPoint;
		_shadow.transform.localScale = pathScaleItemDrop [0];
		_animation.Insert(0, HOTween.To(_shadow.transform, 0.7f, new TweenParms().Prop("position", _targetPoint)
		                                .Prop("localScale", new PlugVector3Path(pathScaleItemDrop, PathType.Linear))
		                                .Ease(EaseType.EaseInCubic)
		                                .AutoKill(true)));
		_animation.Play();
	}
	
	/// <summary>
	/// Runs when the move tween ends: it hides the item and shadow and shows the effect copy, which
	/// the sequence's second step then fades out.
	/// </summary>
	private void OnFlyToTarget()
	{
        AudioManager.Play(_dropData.soundName);
		
		_shadow.gameObject.SetActive(false);
		itemTexture.alpha = 0.0f;
		effectTexture.alpha = 1.0f;
		// A 100 x 80 item gives a 120 x 96 effect.
		effectTexture.width = (int)(itemTexture.width * 1.2f);
		effectTexture.height = (int)(itemTexture.height * 1.2f);

		if(_callBack != null)
		{
			_callBack(null);
		}
	}
	
	private void OnFinishTween()
	{
		// Release runs only when the owning Drop reports that it removed this item.
		if (drop.RemoveItem(this))
		{			
			Release();
		}
	}
	
	/// <summary>
	/// Kills any running sequence before destroying the item and its shadow, so no tween keeps
	/// driving the destroyed transforms.
	/// </summary>
	public void Release()
	{		
		if(_animation != null)
		{
			_animation.Kill();
			_animation = null;
		}
		RSNGUITools.SetActive(gameObject, false);
		Destroy(gameObject);
		Destroy(_shadow);
	}
}
