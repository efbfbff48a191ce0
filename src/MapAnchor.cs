/*
 * Builds and manages the prefab effects shown on one location anchor of the global map. Setup
 * binds the anchor to a map button and its LocationData, and UpdateAnchor destroys old effects and
 * rebuilds them from the location's state. A locked location gets a lock marker, and a time-locked
 * location gets a white time light. Otherwise the quest's type and difficulty pick a coloured
 * light and its parent, and the quest's markerID picks the marker. If the location asks for a roll
 * animation, the anchor also creates appear versions of the marker and light and keeps the plain
 * ones hidden. Show and Hide toggle these effects while the map view changes.
 */
using UnityEngine;
using System.Collections.Generic;

public class MapAnchor : MonoBehaviour
{
	private const string NameMarkerHealth = "Health";
	private const string NameMarkerMana = "Mana";
	private const string NameMarkerRage = "Rage";

	public GameObject farm;
	public GameObject heroic;
	public GameObject locked;
	public GameObject coin;
	
	public Vector2 locationTitlePivot;
	public Vector2 btnEnterPivot;
	
	/// <summary>
	/// Only one marker and one light are kept per anchor, and every UpdateAnchor destroys and
	/// recreates them.
	/// </summary>
	GameObject _locationMarker;
	GameObject _locationLight;
	
	GameObject _markerAppearEffect;
	GameObject _lightAppearEffect;

	MapLocationButton _locationButton;
	LocationData _locationData;
	
	public MapLocationButton LocationButton
	{
		get { return _locationButton; }
	}
	
	public LocationData LocationData
	{
		get { return _locationData; }
	}
	
	public bool IsDisabled
	{
		// This is true before Setup and after Clear, and clicks are ignored while it holds.
		get { return _locationButton == null; }
	}
	
	public void Setup(MapLocationButton locationButton)
	{
		_locationButton = locationButton;
		_locationData = locationButton.LocationData;
		
		UpdateAnchor();
	}
	
	public void UpdateAnchor()
	{
		ClearEffects();
		
		SetupAnchorEffects();
		if(_locationMarker != null)
		{
			_locationMarker.name = "LocationEffect";
			_locationMarker.transform.localPosition = Vector3.zero;
			
			if(_locationLight != null)
			{
				_locationLight.transform.localPosition = Vector3.zero;
			}

			// The roll flag is consumed here, after SetupAnchorEffects has already made the appear
			// effects, so the animation plays only once per request.
			if(_locationData.needRollAnimation)
			{
				_locationData.needRollAnimation = false;

				if(_locationMarker != null)
				{
					_locationMarker.SetActive(false);
				}
				if(_locationLight != null)
				{
					_locationLight.SetActive(false);
				}

				PlayRollAnimation();
			}
		}
	}
	
	public void OnAnchorClick()
	{
		if(IsDisabled)
		{
			return;
		}
		_locationButton.SetVisible(true);
	}

	/// <summary>
	/// The plain marker and light stay hidden while an appear effect still exists or a roll is
	/// still pending.
	/// </summary>
	public void Show()
	{
		bool needRollAnimation = _locationData.needRollAnimation;

		if(_locationMarker != null && !needRollAnimation && _markerAppearEffect == null)
		{
			_locationMarker.SetActive(true);
		}

		if(_locationLight != null && !needRollAnimation && _lightAppearEffect == null)
		{
			_locationLight.SetActive(true);
		}
	}
	
	public void Hide()
	{
		if(_locationMarker != null)
		{
			_locationMarker.SetActive(false);
		}

		if(_locationLight != null)
		{
			_locationLight.SetActive(false);
		}

		if(_markerAppearEffect != null)
		{
			Destroy(_markerAppearEffect);
		}

		if(_lightAppearEffect != null)
		{
			Destroy(_lightAppearEffect);
		}
	}
	
	void ClearEffects()
	{
		if(_locationMarker != null)
		{
			Destroy(_locationMarker);
		}
		
		if(_locationLight != null)
		{
			Destroy(_locationLight);
		}

		if(_markerAppearEffect != null)
		{
			Destroy(_markerAppearEffect);
		}
		
		if(_lightAppearEffect != null)
		{
			Destroy(_lightAppearEffect);
		}
	}

	public void Clear()
	{
		_locationButton = null;
		_locationData = null;
		ClearEffects();
	}

	void PlayRollAnimation()
	{
		if(_markerAppearEffect != null)
		{
			_markerAppearEffect.transform.localPosition = Vector3.zero;
		}

		if(_lightAppearEffect != null)
		{
			_lightAppearEffect.transform.localPosition = Vector3.zero;
		}
	}
	
	private void SetupAnchorEffects()
	{
		if(_locationData.IsLocked())
		{
			// Locked locations get only this marker and no light.
			_locationMarker = CreateEffect("Locked", locked.transform);
			_locationMarker.transform.localPosition = Vector3.zero;
			_locationMarker.name = "LockedEffect";
			
			UpdateLockedEffect();
		}
		else if(player.PlayerLocation.instance.IsLocationLockedByTime(_locationData.id))
		{
			_locationMarker = CreateEffect("whiteTimeLight", coin.transform);
			_locationMarker.transform.localPosition = Vector3.zero;
			_locationMarker.name = "whiteTimeLight";
		}
		else
		{
			// With no quest bound to the button, the anchor gets no effects at all.
			var quest = _locationButton.QuestData;

			if(quest == null) 
			{
				return;
			}

			Transform parentTransform = null;
			
			bool isQuestBlocked = player.PlayerQuest.Instance.IsQuestBlokedEnterLocation(quest.id, _locationData.id);

			// Only quest types 1 and 2 create a light. For type 1, only difficulties 0 and 1 do.
			// In every other case parentTransform stays null, so the marker is created without a
			// parent.
			switch(quest.type)
			{
				case 1:
				{
					if (quest.difficulty == 0)
					{
						parentTransform = coin.transform;
						_locationLight = CreateEffect("BlueLight", parentTransform);
					}

					if (quest.difficulty == 1)
					{
						parentTransform = heroic.transform;
						_locationLight = CreateEffect("RedLight", parentTransform);
					}

					break;
				}
				case 2:
				{
					parentTransform = farm.transform;
					// A copy of the quest's list, so the opening conditions added below do not
					// pile up in the quest on every refresh.
					var condBuyEquipment = new List<QuestConditionData>(quest.conditionsList);
					
					// Opening conditions of the location are checked together with the quest's own
					// conditions.
					condBuyEquipment.AddRange(player.PlayerLocation.instance.GetConditionForOpenLocation(_locationData.id));
					
					int needGold = 0;
					int needDias = 0;
					
					bool hasMoney = true;
					
					for(int i = 0; i < condBuyEquipment.Count; i++) 
					{
						// Condition type 3 names an item by value1. Its price is always added. If
						// IsEquipment holds and a next grade exists, the next grade's price is
						// added as well. Money type 1 counts as gold and type 2 as the other
						// currency.
						if(condBuyEquipment[i].conditionType == 3) 
						{
							if(player.PlayerEquipment.Get.IsEquipment(condBuyEquipment[i].value1))
							{
								var reputationData = player.PlayerEquipmentGrades.GetNextGradeData(condBuyEquipment[i].value1);
								
								if(reputationData != null)
								{
									if (reputationData.moneyType == 2)
									{
										needDias += reputationData.money;
									}
									
									if(reputationData.moneyType == 1)
									{
										needGold += reputationData.money;
									}
								}
							}
							
							var artikulInfo = ArtikulsStorage.Get.artikul(condBuyEquipment[i].value1);
							
							if(artikulInfo.priceType == 2)
							{
								needDias += artikulInfo.price;
							}
							
							if(artikulInfo.priceType == 1)
							{
								needGold += artikulInfo.price;
							}
						}
					}
					
					if(player.PlayerMoney.Get.GetGameMoney() < needGold)
					{
						hasMoney = false;
					}
					
					if(player.PlayerMoney.Get.GetRealMoney() < needDias)
					{
						hasMoney = false;
					}

					// For example, if the items need 100 gold in total and the player has 50,
					// hasMoney is false. A blocked quest then gets the white light, and every
					// other case gets the yellow one.
					if(isQuestBlocked && !hasMoney) 
					{
						_locationLight = CreateEffect("WhiteLight", parentTransform);
					}
					else
					{
						_locationLight = CreateEffect("YellowLight", parentTransform);
					}

					break;
				}
			}
			
			// A blocked quest with a Health, Mana or Rage marker shows a WhiteBall instead.
			bool isMarkerChanged = this.IsMarkerPlayerResource(quest.markerID) && isQuestBlocked;
			string marker = string.Empty;

			if(!string.IsNullOrEmpty(quest.markerID) && quest.markerID != "0")
			{
				if(isMarkerChanged)
				{
					marker = "WhiteBall";
				}
				else
				{
					marker = quest.markerID;
				}
				
				_locationMarker = CreateEffect(marker, parentTransform);
				this.ChangeMaterialOnMarker(isQuestBlocked, _locationMarker);

				if(_locationData.needRollAnimation)
				{
					// Appear prefabs are looked up by the effect name plus "Appear", for example
					// "RedLightAppear".
					_markerAppearEffect = CreateEffect(marker + "Appear", parentTransform);
					ChangeMaterialOnMarker(isQuestBlocked, _markerAppearEffect);
					// Only a light created above gets its appear effect.
					if (_locationLight != null)
						_lightAppearEffect = CreateEffect(_locationLight.name + "Appear", parentTransform);
				}
			}
		}
	}
	
	private bool IsMarkerPlayerResource(string markerName)
	{
		switch(markerName)
		{
			case NameMarkerHealth:
			case NameMarkerMana:
			case NameMarkerRage:

			return true;
		}
		
		return false;
	}
	
	private void ChangeMaterialOnMarker(bool isQuestBlocked, GameObject marker)
	{
		// Пропускаем, если меняем шейдер на одном из ресурсов игрока.
		if(this.IsMarkerPlayerResource(marker.name))
		{
			return;
		}

		var meshRenderers = marker.GetComponentsInChildren<MeshRenderer>(true);

		if(meshRenderers == null)
		{
			return;
		}

		for(int i = 0; i < meshRenderers.Length; i++)
		{
			var markerSkin = meshRenderers[i].gameObject;
			// Reading .material gives each renderer its own material instance, so swapping the
			// shader affects only this marker.
			var curMaterial = markerSkin.renderer.material;
			
			if(isQuestBlocked)
			{
				curMaterial.shader = GlobalMap.Get.disableMarkerShader;
				continue;
			}
			
			curMaterial.shader = GlobalMap.Get.activeMarkerShader;
		}
	}

	private GameObject CreateEffect(string effectName, Transform parent)
	{
		// The name is a path under a Resources folder, so any name passed in must match a prefab
		// at Interfaces/Map/Prefabs.
		var effectSource = Resources.Load("Interfaces/Map/Prefabs/" + effectName) as GameObject;
		var effect = Instantiate(effectSource) as GameObject;
		effect.transform.parent = parent;
		// Renaming drops Unity's "(Clone)" suffix, which the marker name checks and the "Appear"
		// lookups rely on.
		effect.name = effectName;
		
		return effect;
	}

	public void UpdateLockedEffect()
	{
		if(!_locationData.IsLocked())
		{
			return;
		}

		// The lock marker is hidden while the map is zoomed onto this anchor.
		_locationMarker.SetActive(GlobalMap.Get.MapAnchorInZoom != this);
	}
}
