/*
 * Pickup that shows what the current collect mission needs: particles with the artikul icon for
 * COLLECT_ITEM, or a pooled prefab placed beside it for COLLECT_QUEST_OBJECT. The mission is
 * queried again on every UpdateItem, so the look follows mission changes. On pickup the mission's
 * state is advanced, a sound plays and the prefab goes back to the pool.
 */
using evbenia;
using UnityEngine;

public class QuestObjectItem : Item
{
	public GameObject inWave;
	
	private int _objectId;
	private bool _dropSended = false;
	private MissionCollectObject _currentMission;
	
	private MissionCollectObject _missionCollect;
	private GameObject _questObject = null;
	private int _lastPrefabId = 0;
	public ParticleSystem Partikles;
	
	protected override void OnPoolActivate()
	{
		base.OnPoolActivate();
		_dropSended = false;
		_missionCollect = null;
	}
		
	void SetActiveQuestObjectEffect(bool enable)
	{
		Partikles.gameObject.SetActive(enable);
		inWave.SetActive(enable);
	}
	
	void CheckQuestObjectNeed()
	{
		_missionCollect = MissionsManager.instance.GetMissionCollectQuestObject();
		bool isObjectForShow = (_missionCollect != null);
		
		if (_questObject != null)
		{
			_questObject.SetActive(isObjectForShow);
		}
		
		if (isObjectForShow)
		{
			if (_missionCollect.getType() == MissionType.COLLECT_ITEM)
			{
				
				ArtikulData artikulData = ArtikulsStorage.Get.artikul(_missionCollect.getObjectId());
				if (artikulData != null)
				{
					Texture2D iconTexture = IconLoader.getTexture(ArtikulsStorage.DIRECTORY_ARTICUL_ICONS + artikulData.picture);
					SetActiveQuestObjectEffect(true);
					// Sets the texture on the shared material, so every renderer using that
					// material shows this icon.
					Partikles.renderer.sharedMaterial.mainTexture = iconTexture;
				}
			}
			else if (_missionCollect.getType() == MissionType.COLLECT_QUEST_OBJECT)
			{
				if (_questObject != null)
				{
					if (_missionCollect.getObjectId() == _lastPrefabId)
					{
						return;
					}
					else
					{
						// The prefab is only returned here. The new one is fetched on the next
						// UpdateItem, once _questObject is null.
						ReturnQuestObjectInPool();
					}
				}
				else
				{
					SetActiveQuestObjectEffect(false);
					_questObject = LevelResourcePool.GetItemPrefabByType(_missionCollect.getObjectId().ToString());
					if (_questObject == null)
					{
						return;
					}
					
					_questObject.transform.parent = gameObject.transform.parent;
					_questObject.transform.localPosition = Vector3.zero;
					_questObject.transform.localEulerAngles = Vector3.zero;
					_questObject.SetActive(true);
					LevelResourcePool.ActivateMessage(_questObject);
					
					_lastPrefabId = _missionCollect.getObjectId();
				}
			}
		}
		else
		{
			SetActiveQuestObjectEffect(false);
		}
	}
	
	protected override void AffectPlayer()
	{
		if (!_dropSended)
		{
			_dropSended = true;
			FreeMazeObject();
					
			Height = 0.7f;
			Speed = 20f;
			
			base.AffectPlayer();
			
			if (_missionCollect != null)
			{
				// This is null when no collect mission was found on the last update; in that case
				// only the base pickup runs.
				_missionCollect.ChangeState();
			}
			
			_state = State.Complete;
			
			AudioManager.Play("CameraBonusGet");
		}
				
		ReturnQuestObjectInPool();
	}
	
	void ReturnQuestObjectInPool()
	{
		if (_questObject == null)
		{
			return;
		}
		
		LevelResourcePool.HideItemPrefab(_questObject);
		_questObject = null;
	}
	
	protected override void UpdateItem()
	{
		base.UpdateItem();
		// Runs after base.UpdateItem, which may already have collected the item this frame.
		CheckQuestObjectNeed();
	}
	
	void OnPoolDeactivate()
	{
		ReturnQuestObjectInPool();
	}
}
