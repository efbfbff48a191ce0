/*
 * Shows and collects the extra level drop chosen by AdditionalLevelDropController on a pooled
 * pickup. On pool activation it subscribes to LEVEL_ADD_DROP_CHANGED and builds its look: either a
 * pooled prefab placed beside it, or particles textured with the artikul icon. Change events for
 * the matching group rebuild that look. On pickup it records the artikul in the run bonus, shows a
 * collected counter and fires LEVEL_ADD_DROP_PLAYER_GET, then returns its prefab to the pool.
 */
using evbenia;
using UnityEngine;

public class AdditionalLevelDropItem : Item
{
	public ParticleSystem Partikles;
	public GameObject inWave;
	
	private ItemAdditionLevelDrop _dropItem;
	/// <summary>
	/// Guards AffectPlayer so the bonus, message and event happen only once per activation; it is
	/// reset in OnPoolActivate.
	/// </summary>
	private bool _dropSended = false;
	private GameObject _eventObject = null;
	/// <summary>
	/// Object id of the prefab now held in _eventObject, used to keep that prefab when the chosen
	/// drop has not changed.
	/// </summary>
	private int _lastPrefabId = 0;
	private EventData _eventData = new EventData();
	
	protected override void OnPoolActivate()
	{
		base.OnPoolActivate();
		_dropSended = false;
		EventManager.Get.AddListener(EngineEvent.LEVEL_ADD_DROP_CHANGED, OnResetDropItem);
		UpdateViewAdditionDrop();
	}
	
	void OnDestroy()
	{
		EventManager.Get.RemoveListener(EngineEvent.LEVEL_ADD_DROP_CHANGED, OnResetDropItem);
	}
	
	void OnPoolDeactivate()
	{
		EventManager.Get.RemoveListener(EngineEvent.LEVEL_ADD_DROP_CHANGED, OnResetDropItem);
		ReturnEventObjectInPool();
	}
	
	void OnResetDropItem(EngineEvent eventType, EventData eventParams)
	{
		if (_dropItem != null)
		{
			// The event payload is the group that changed, so drops of other groups keep their
			// current look.
			if (_dropItem.GroupType == (ItemAdditionDropGroupType)eventParams.Data)
			{
				UpdateViewAdditionDrop();
			}
		}
	}
	
	void ShowMessagePickUpElement()
	{
		if (ScreenManager.Get == null || ScreenManager.Get.runModeScreen == null)
		{
			return;
		}
		
		int countInBonus = RunModeBonusManager.Get.GetCountItemsInResultBonus(_dropItem.ArtikulId);
		// Example: 3 owned plus 1 in the run bonus, with CountCollected 10, gives "… 4/10".
		int count = _dropItem.UserItemCount + countInBonus;
		string submsg = string.Format("{0} {1}/{2}", LocalizationStorage.text("HolidayEvent.collected"), count, _dropItem.CountCollected);
		ScreenManager.Get.runModeScreen.ShowTrickText(submsg, 0, 1f, 0.5f);
	}
	
	protected override void AffectPlayer()
	{
		if (!_dropSended)
		{
			_dropSended = true;
			FreeMazeObject();
			
			
			// These are set before base.AffectPlayer, which hides the parent container in the
			// pool.
			Height = 0.7f;
			Speed = 20f;
			
			base.AffectPlayer();
			
			if (_dropItem != null)
			{
				RunModeBonusManager.Get.SaveArtikul(_dropItem.ArtikulId, 1);
				
				ShowMessagePickUpElement();
				_eventData.Data = _dropItem;
				EventManager.Get.FireEvent(EngineEvent.LEVEL_ADD_DROP_PLAYER_GET, _eventData);
				EventManager.Get.CommitSyncEvents();
			}
			
			_state = State.Complete;
		}
		
		// Runs even on repeat calls, so a leftover prefab is still handed back to the pool.
		ReturnEventObjectInPool();
	}
	
	void SetActiveDropObjectEffect(bool enable)
	{
		Partikles.gameObject.SetActive(enable);
		inWave.SetActive(enable);
	}
	
	void UpdateViewAdditionDrop()
	{
		// A null result means there is nothing to show, so the prefab is hidden and the effects
		// are turned off.
		_dropItem = AdditionalLevelDropController.Get.GetIdDropForGenerate();
		bool isItemForShow = (_dropItem != null);
		
		if (_eventObject != null)
		{
			_eventObject.SetActive(isItemForShow);
		}
		
		if (isItemForShow)
		{
			if (_dropItem.ObjectId != 0)
			{
				if (_eventObject != null)
				{
					// The same prefab is kept. A different id returns the old one here, and the
					// new prefab is fetched below, once _eventObject is null.
					if (_dropItem.ObjectId == _lastPrefabId)
					{
						return;
					}
					else
					{
						ReturnEventObjectInPool();
					}
				}
				if (_eventObject == null)
				{
					SetActiveDropObjectEffect(false);
					_eventObject = LevelResourcePool.GetItemPrefabByType(_dropItem.ObjectId.ToString());
					if (_eventObject == null)
					{
						return;
					}
					
					_eventObject.transform.parent = gameObject.transform.parent;
					_eventObject.transform.localPosition = Vector3.zero;
					_eventObject.transform.localEulerAngles = Vector3.zero;
					_eventObject.SetActive(true);
					LevelResourcePool.ActivateMessage(_eventObject);
					_lastPrefabId = _dropItem.ObjectId;
				}
			}
			else
			{
				// A zero ObjectId means the drop is drawn as particles using the artikul icon, so
				// any prefab from an earlier drop is returned first.
				ReturnEventObjectInPool();
				ArtikulData artikulData = ArtikulsStorage.Get.artikul(_dropItem.ArtikulId);
				if (artikulData != null)
				{
					Texture2D iconTexture = IconLoader.getTexture(ArtikulsStorage.DIRECTORY_ARTICUL_ICONS + artikulData.picture);
					// Uses renderer.material, so the texture goes on this renderer's own material
					// instance.
					Partikles.renderer.material.mainTexture = iconTexture;
					SetActiveDropObjectEffect(true);
				}
			}
		}
		else
		{
			SetActiveDropObjectEffect(false);
		}
	}
	
	void ReturnEventObjectInPool()
	{
		if (_eventObject == null)
		{
			return;
		}
		
		LevelResourcePool.HideItemPrefab(_eventObject);
		_eventObject = null;
	}
}
