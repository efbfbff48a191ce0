/*
 * Shows pickup feedback during a run. Score events for six resource kinds pulse a shared counter
 * icon, which brightens and grows with each hit and then fades and shrinks frame by frame in
 * Update until its timer runs out. Item events take a pooled item sprite, reserve a slot index and
 * play a fly-in from a point beside the player. When that animation ends, the sprite's RunItemDrop
 * calls FinishAnimation to release the sprite and its slot. Awake must build the elements first,
 * because CountedDrop looks them up in _elementsMap.
 */
using evbenia;
using evbenia.plugins;

using UnityEngine;
using System.Collections.Generic;

public class RunElementsDrop : MonoBehaviour {
	/// <summary>
	/// _sprites is the pool of every item sprite created; _shownSprites is the subset now
	/// animating; _usedPositions holds the slot indexes those animations occupy.
	/// </summary>
	private List<RunItemDrop> _sprites;
	private List<RunItemDrop> _shownSprites;
	private List<int> _usedPositions;
	
	private RunElementDrop _energyElement;
	private RunElementDrop _coinsElement;
	private RunElementDrop _experienceElement;
	private RunElementDrop _manaElement;
	private RunElementDrop _rageElement;
	
	private RunElementDrop _heathElement;

	/// <summary>
	/// _elementsList sets the order in which timers are updated, _visibleElements the left-to-right
	/// layout order, _timeToHide the seconds left before an element hides, and _elementsMap finds
	/// an element by the int value of its ElementType.
	/// </summary>
	private List<RunElementDrop> _elementsList;
	private List<RunElementDrop> _visibleElements;
	private Dictionary<RunElementDrop, float> _timeToHide;

	private Dictionary<int, RunElementDrop> _elementsMap;
	
	private GameObject _player;

	/// <summary>
	/// On a hit, an element whose alpha is below _bottomLayerAlpha jumps to _baseAlpha; otherwise
	/// it gains _additionalAlpha.
	/// </summary>
	private float _baseAlpha = 0.7f;
	private float _bottomLayerAlpha = 0.5f;
	
	private float _additionalAlpha = 0.15f;
	private float _additionalScale = 0.075f;
	
	/// <summary>
	/// Alpha falls by _hideSpeed and text scale by _scaleSpeed per second while an element fades.
	/// </summary>
	private float _hideSpeed = 0.3f;
	private float _scaleSpeed = 0.15f;
	
	private float _maxScale = 1.25f;
	private float _minScale = 0.45f;

	public UIWidget elementsDropPot;
	public UIWidget elementExample;
	public UIWidget elementsHolder;
	
	public UIWidget itemsHolder;
	public UIWidget itemExample;

	private void Awake() {
		EventManager.Get.AddListener(EngineEvent.ARTIFACTS_DROP_ANIMATED, onEvent);
		EventManager.Get.AddListener(EngineEvent.ARTIFACTS_DROP_SCORE, onEvent);
	
		_player = PlayerMotor.Get;
		
		// The templates are activated so their clones start active; the element clones inherit the
		// zero alpha and stay invisible until shown.
		elementExample.gameObject.RSSetActive(true);
		elementExample.alpha = 0f;

		itemExample.gameObject.RSSetActive(true);
		
		InitElements();
		
		_sprites = new List<RunItemDrop>();
		_shownSprites = new List<RunItemDrop>();
		_usedPositions = new List<int>();
		
		// Four item sprites are made up front; ShowUniqueElement adds more when all are busy.
		InitSpriteList(4);
		
		UpdateElementsSize();
	}

	void OnDestroy() {
		EventManager.Get.RemoveListener(EngineEvent.ARTIFACTS_DROP_ANIMATED, onEvent);
		EventManager.Get.RemoveListener(EngineEvent.ARTIFACTS_DROP_SCORE, onEvent);
		
		_elementsList.Clear();
		_visibleElements.Clear();
		_timeToHide.Clear();
		_elementsMap.Clear();
		// _sprites is null-checked here, while the other collections are cleared unchecked.
		if (_sprites == null) {
			return;
		}
		_sprites.Clear();
	}

	/// <summary>
	/// The payload is cast with 'as', so a payload of another type reaches the handler as null.
	/// </summary>
	private void onEvent(EngineEvent eventsType, EventData parametrs) {
		if (eventsType == EngineEvent.ARTIFACTS_DROP_ANIMATED) {
			AnimatedDrop(parametrs.Data as ArtifactsDropEventAnimated);
		} else if (eventsType == EngineEvent.ARTIFACTS_DROP_SCORE) {
			CountedDrop(parametrs.Data as ArtifactsDropScoreEvent);
		}
	}

	private void InitElements() {
		if (_player == null) {
			_player = PlayerMotor.Get;
		}

		_energyElement = CreateElement(QuestIconStorage.ENERGY_ICON);
		_coinsElement = CreateElement(QuestIconStorage.GOLD_ICON);
		_experienceElement = CreateElement(QuestIconStorage.EXPERIENCE_ICON);
		_manaElement = CreateElement(QuestIconStorage.MANA_ICON);
		_rageElement = CreateElement(QuestIconStorage.RAGE_ICON);
		
		_heathElement = CreateElement(QuestIconStorage.HEALTH_ICON);
		
		// Item has no entry in this map, so CountedDrop sends Item events down a separate path.
		_elementsMap = new Dictionary<int, RunElementDrop>();
		_elementsMap.Add((int)ArtifactsDropScoreEvent.ElementType.Energy, _energyElement);
		_elementsMap.Add((int)ArtifactsDropScoreEvent.ElementType.Experience, _experienceElement);
		_elementsMap.Add((int)ArtifactsDropScoreEvent.ElementType.Health, _heathElement);
		_elementsMap.Add((int)ArtifactsDropScoreEvent.ElementType.Mana, _manaElement);
		_elementsMap.Add((int)ArtifactsDropScoreEvent.ElementType.Coins, _coinsElement);
		_elementsMap.Add((int)ArtifactsDropScoreEvent.ElementType.Rage, _rageElement);
		
		_elementsList = new List<RunElementDrop>();
		_elementsList.Add(_energyElement);
		_elementsList.Add(_coinsElement);
		_elementsList.Add(_experienceElement);
		_elementsList.Add(_manaElement);
		_elementsList.Add(_rageElement);
		
		_elementsList.Add(_heathElement);
		
		// Every timer starts at zero, so the first DissolveDrop frame takes it below zero and
		// hides the element.
		_timeToHide = new Dictionary<RunElementDrop, float>();
		_timeToHide.Add(_energyElement, 0f);
		_timeToHide.Add(_coinsElement, 0f);
		_timeToHide.Add(_experienceElement, 0f);
		_timeToHide.Add(_manaElement, 0f);
		_timeToHide.Add(_rageElement, 0f);
		_timeToHide.Add(_heathElement, 0f);
		
		_visibleElements = new List<RunElementDrop>();
	}

	private RunElementDrop CreateElement(int iconId) {
		// Clones the element template under elementsHolder and sets the icon texture for the given
		// icon id.
		GameObject go = NGUITools.AddChild(elementsHolder.gameObject, elementExample.gameObject);
		
		RunElementDrop trainingElement = go.GetComponent<RunElementDrop>();
		trainingElement.SetImage(QuestIconStorage.Get.getGeneralIcon(iconId).GetTexture());
		
		return trainingElement;
	}
	
	private void InitSpriteList(int count) {
		for (int i=0; i<count; i++) {
			AddSprite();
		}
	}
	
	/// <summary>
	/// Places a new clone at x 0, with a y that cancels the holder's own local y. Returns the new
	/// item's index in _sprites.
	/// </summary>
	private int AddSprite() {
		GameObject go = NGUITools.AddChild(itemsHolder.gameObject, itemExample.gameObject);
		go.transform.localPosition = new Vector3(0, -go.transform.parent.transform.localPosition.y, 0);
		RunItemDrop item = go.GetComponentInChildren<RunItemDrop>();
		item.self.alpha = 0f;
		
		_sprites.Add(item);
		
		return _sprites.Count - 1;
	}
	
	private void UpdateElementsSize() {
	}

	private void Update() {
		DissolveDrop();
	}

	public void ShowUniqueElement(ArtifactsDropScoreEvent elementParams) {
		// Only Item events are handled here; all other types return at once.
		if (elementParams.elementType != ArtifactsDropScoreEvent.ElementType.Item) {
			return;
		}
		
		if (_player == null) {
			_player = PlayerMotor.Get;
		}
		
		RunItemDrop item = null;
		
		// Reuses the first pooled sprite that is not animating. If none is free, the pool grows by
		// one.
		for (int i = 0; i < _sprites.Count; i++) {
			if (!_shownSprites.Contains(_sprites[i])) {
				item = _sprites[i];
				_shownSprites.Add(item);
				break;
			}
		}
		
		if (item == null) {
			int addedSpriteInd = AddSprite();
			item = _sprites[addedSpriteInd];
			_shownSprites.Add(item);
		}
	
		// The slot defaults to the number of shown sprites. If that slot is taken, the lowest free
		// slot from 1 upward is used. Example: items hold slots 1 and 2, and the one in slot 1
		// finishes. A new item makes the count 2 again, slot 2 is busy, and the scan picks 1.
		int positionIndex = _shownSprites.Count;
		
		if (_usedPositions.Contains(positionIndex)) {
			positionIndex = 1;
			while(_usedPositions.Contains(positionIndex)) {
				positionIndex++;
			}
		}
		
		_usedPositions.Add(positionIndex);
	
		int elementId = elementParams.artikulId;
		int elementCount = elementParams.count;
	
		// The start point is 1.5 units to the player's right and 0.5 up. It is projected to the
		// screen and shifted so the screen centre is the origin; only its x is passed on.
		Vector3 charPosition = _player.transform.position + _player.transform.right*1.5f + _player.transform.up*0.5f;
		charPosition = CameraController.Get.camera.WorldToScreenPoint(charPosition);
		charPosition -= new Vector3(Screen.width*0.5f, Screen.height*0.5f, 0);
		
		item.SetImage(ArtikulsStorage.Get.artikul(elementId).GetTexture());
		// The count label is hidden for single items.
		if (elementCount <= 1) {
			item.elementLabel.alpha = 0f;
		} else {
			item.elementLabel.alpha = 1f;
		}
		
		item.UpdateCount(elementCount);
		item.self.alpha = 1f;
		// The sprite's parent holder is reactivated if it was disabled.
		if (item.transform.parent.gameObject.activeSelf == false) {
			item.transform.parent.gameObject.RSSetActive(true);
		}
	
		item.PlayAnimation(charPosition.x, positionIndex);
	}

	private void ShowElement(RunElementDrop element) {
		// On first show, the element is made visible, added to the row, and the row is laid out
		// again.
		if (!_visibleElements.Contains(element)) {
			element.self.alpha = 1f;
			_visibleElements.Add(element);
			RecalculateActualPosition();
		}
		
		if (element.alpha < _bottomLayerAlpha) {
			element.alpha = _baseAlpha;
		} else {
			element.alpha = Mathf.Clamp(element.alpha + _additionalAlpha, 0f, 4f);
		}
		
		// Text scale grows by 0.075 per hit, never below 0.45 and never above 1.25.
		float newScale = element.txtScale + _additionalScale;
		newScale = Mathf.Max(newScale, _minScale);
		element.ScaleTxt(Mathf.Clamp(newScale, 0f, _maxScale));

		// The hold time is proportional to alpha. Example: alpha 0.7 gives about 2.33 seconds.
		_timeToHide[element] = element.alpha/_hideSpeed;
	}

	private void CountedDrop(ArtifactsDropScoreEvent eventParams) {
		switch (eventParams.elementType) {
			case ArtifactsDropScoreEvent.ElementType.Item: {
				ShowUniqueElement(eventParams);
				break;
			}
			default: {
				// Non-item types must have a map entry; a missing key throws KeyNotFoundException.
				RunElementDrop element = _elementsMap[(int)eventParams.elementType];
				element.UpdateCount(eventParams.count);
				ShowElement(element);
				break;
			}
		}
	}

	/// <summary>
	/// Centres the visible elements as a row one template width apart. Example: width 100 with 3
	/// visible gives initOffset -200, so x is -100, 0 and 100.
	/// </summary>
	private void RecalculateActualPosition() {
		int widgetSize = elementExample.width;
		
		int initOffset = widgetSize - widgetSize*_visibleElements.Count;
		
		for (int i = 0; i < _visibleElements.Count; i++) {
			_visibleElements[i].transform.localPosition = new Vector3(initOffset*0.5f + widgetSize*i, _visibleElements[i].transform.localPosition.y, _visibleElements[i].transform.localPosition.z);
		}
	}

	/// <summary>
	/// Counts down each element's timer. Expired timers are pinned to 0 and the element is hidden
	/// again every frame until it is next shown; live ones keep fading.
	/// </summary>
	private void DissolveDrop() {
		if (_timeToHide == null) {
			return;
		}
		
		for (int i = 0; i < _elementsList.Count; i++) {
			RunElementDrop element = _elementsList[i];
			
			if (!_timeToHide.ContainsKey(element)) {
				continue;
			}
			
			_timeToHide[element] = _timeToHide[element] - Time.deltaTime;
			if (_timeToHide[element] < 0) {
				_timeToHide[element] = 0f;
				HideElement(element);
			} else {
				DissolveElement(element);
			}
		}
	}

	private void HideElement(RunElementDrop element) {
		element.alpha = 0f;
		// The text scale is reset to 0.7, so the next hit starts from 0.775.
		element.ScaleTxt(0.7f);
		if (_visibleElements.Contains(element)) {
			_visibleElements.Remove(element);
			RecalculateActualPosition();
		}
		element.self.alpha = 0f;
	}

	private void DissolveElement(RunElementDrop element) {
		element.alpha -= _hideSpeed*Time.deltaTime;
		
		float newScale = element.txtScale - _scaleSpeed*Time.deltaTime;
		element.ScaleTxt(Mathf.Clamp(newScale, 0f, _maxScale));
	}
	
	/// <summary>
	/// Called back by RunItemDrop when its animation ends. It frees the sprite and its slot, and
	/// moves the holder back to x 0 while keeping its y.
	/// </summary>
	public void FinishAnimation(RunItemDrop item, int positionIndex) {
		_shownSprites.Remove(item);
		_usedPositions.Remove(positionIndex);
		
		item.transform.parent.transform.localPosition = new Vector3(0, item.transform.parent.transform.localPosition.y, 0);
		item.self.alpha = 0f;
	}

	private void AnimatedDrop(ArtifactsDropEventAnimated eventParams) {
	}
}
