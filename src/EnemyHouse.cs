/*
 * Holds a PvP opponent's house and turns it into the run settings for one of its rooms. The house
 * is made of card grades, room grades, gear ids and a rating, read from an AMF3 server response.
 * The static methods drive the flow: StartShowEnemyHomeWindow stores the target user in the static
 * _targetUserId, makes sure the player's own house is loaded, then asks the network for a random
 * opponent or a given user's floor before showing the enter window. RerollEnemy marks a reroll fee
 * as pending, and CheckRerollPay charges it. On an instance, parsing fills the maps, then
 * GetLevelData picks a room and sums that room's card skills into a PvPLoadInfo.
 */
using System;
using System.Linq;
using Amf;
using System.Collections.Generic;
using evbenia.network;
using player;
using UnityEngine;

public sealed class EnemyHouse
{
	/// <summary>
	/// Raw response kept by the data constructor; the tutorial constructor leaves it null.
	/// </summary>
	private Amf3Array _enemyRawData;

	/// <summary>
	/// Taken from the "timeout" key when present; the unboxing cast needs the value to be a boxed
	/// double.
	/// </summary>
	private double _expireTimeStamp;

	/// <summary>
	/// The nested "opponent" user record, set only in the attack-user branch; when it is null,
	/// GetLevel and GetHonor return fixed defaults.
	/// </summary>
	private IDictionary<string, object> _enemy;

	/// <summary>
	/// Card id to grade; a repeated card id overwrites the earlier grade.
	/// </summary>
	private Dictionary<int, int> _cards = new Dictionary<int, int>();

	/// <summary>
	/// Room id to grade; its keys are the rooms GetLevelData can pick from.
	/// </summary>
	private Dictionary<int, int> _floors = new Dictionary<int, int>();

	/// <summary>
	/// Distinct positive gear ids, kept in arrival order.
	/// </summary>
	private List<int> _gears = new List<int>();

	/// <summary>
	/// True only after the parameterless constructor; GetEnemyEquipedGearsList then returns a fixed
	/// gear, and the load info is flagged isTutorFake.
	/// </summary>
	private bool isTutorLevel;

	/// <summary>
	/// Static, so a fee set by RerollEnemy stays pending across instances until CheckRerollPay
	/// charges it or TurnOffRerollPayment drops it.
	/// </summary>
	private static bool _isNeedGetRerollCost = false;

    private bool _isAttackSelf;

    private string _nameEnemy;



    /// <summary>
    /// Stays -1 until parsed; TryParse turns a non-numeric "user_id" into 0, and a freshly served
    /// enemy takes _targetUserId instead.
    /// </summary>
    public int EnemyId = -1;

    public int BattleId = -1;

    

    /// <summary>
    /// Each parse replaces this with a new object, so a Rating reference taken earlier keeps the
    /// old values.
    /// </summary>
    private PlayerPVPRaiting _raiting = new PlayerPVPRaiting();



    /// <summary>
    /// 0 means no room has been chosen yet; GetLevelData picks one and reuses it, and every parse
    /// resets it to 0.
    /// </summary>
    private int _targetFloorId;



    /// <summary>
    /// 0 asks for a random opponent, any other value for that user; the network callbacks and the
    /// instance parse read it later, so it must be set first.
    /// </summary>
    private static int _targetUserId;



    public PlayerPVPRaiting Rating
	{
		get
		{
			return this._raiting;
		}
	}

	

	public int TargetFloorId
	{
		get
		{
			return this._targetFloorId;
		}
	}



	/// <summary>
	/// Tutorial opponent with no server data: only the default room and its default cards.
	/// </summary>
	public EnemyHouse()
	{
		this.isTutorLevel = true;
		this.FillBaseHouseData();
	}

	

	/// <summary>
	/// isAttackSelf is not used here except to pass it on into the PvPLoadInfo.
	/// </summary>
	public EnemyHouse(Amf3Array data, bool isAttackSelf = false)
	{
		this.isTutorLevel = false;
		this._enemyRawData = data;
        this._isAttackSelf = isAttackSelf;
		this.ProccessEnemyData(this._enemyRawData);
	}



	public static void TurnOffRerollPayment()
	{
		_isNeedGetRerollCost = false;
	}

	

	public static void CheckRerollPay()
	{
		// The flag is cleared after the deduction, so one RerollEnemy is charged at most once.
		if(_isNeedGetRerollCost)
		{
			int rerollCost = SettingsStorage.Get.getInt(SETTING.PVP_REROLL_COST);
			// The configured cost is negated, so AddRealMoney lowers the balance by it.
			PlayerMoney.Get.AddRealMoney(-rerollCost, false);
			_isNeedGetRerollCost = false;
		}
	}

	

	/// <summary>
	/// metod for start calculate cards bonuses and show window with defense teams
	/// </summary>
	/// <param name="userId"> 0 = get opponent; !0 = attack user with this id</param>
	/// <param name="battleId">generated on server attack, for anoalytik</param>
	public static void StartShowEnemyHomeWindow(int userId = 0, int battleId = 0)
	{
		// Stored before any request is made, because the callbacks below and the later parse read
		// it instead of taking a parameter.
		_targetUserId = userId;

		// If the player's own house is not loaded yet, it is loaded first and the flow continues
		// in the callback; otherwise the flow continues at once.
		if(PlayerHouseNetwork.Get.IsAtualUserHouse == false)	// если дома еще нету, грузим его, может пвп в тутор
		{
			PlayerHouseNetwork.Get.InitHouse( () =>
			{
				ProccessEnemyData(battleId);
			} );
		}
		else
		{
			ProccessEnemyData(battleId);
		}
	}

	private static void ProccessEnemyData(int battleId)
	{
		if(_targetUserId == 0)
		{
			PlayerHouseNetwork.Get.GetOpponent(() =>
			{
				ShowEnemyWindow(battleId);
			}, 0);
		}
		else
		{
			PlayerHouseNetwork.Get.GetEnemyFloor(_targetUserId, () =>
			{
				ShowEnemyWindow(battleId);
			});
		}
	}

	

	private static void ShowEnemyWindow(int battleId)
	{
		EnterPVPWindow.ShowWindow(battleId);
	}
	

	
	public static void RerollEnemy()
	{
		// Set before the request, so the next CheckRerollPay, including the one at the start of
		// ProccessEnemyData, takes the fee.
		_isNeedGetRerollCost = true;
		PlayerHouseNetwork.Get.GetOpponent(() =>
		{
			UpdateEnemyWindow();
		}, 1);
	}

	

	private static void UpdateEnemyWindow()
	{
		// The window is refreshed only if it is currently open.
		if(EnterPVPWindow.Get != null)
		{
			EnterPVPWindow.Get.OnShow(null);
		}
	}

	

	/// <summary>
	/// метод вызывается при получении Наград с награды рс
	/// </summary>
	public static void ReceivePVPReward()
	{
		// Gathers the location's money and experience plus any run-mode items into one result for
		// DropManager. Of these, only the run-mode part is applied here, after which the run-mode
		// timers are reset.
		CommandResult result = new CommandResult(0);
	
		CommandResult resultLocation = player.PlayerLocation.instance.ApplyMoneyAndExirienceForComplete();
		result.add(resultLocation);
		CommandResult resultRunMode = RunModeBonusManager.Get.GetAllGatheredItems(true);
		if(resultRunMode != null)
		{
			result.add(resultRunMode);
			resultRunMode.apply(CommandResult.defaultApplyParams);
		}

		DropManager.Get.addCommandResult(result);

		player.PlayerSkills.Get.ResetAllRunModeTimers();
	}
		

	/// <summary>
	/// Clears the previous cards, rooms, gear, picked room, rival, name and rating before parsing,
	/// so one instance can be refilled with a new rival.
	/// </summary>
	public void ProccessEnemyData(Amf3Array data)
	{
		this._cards.Clear();
		this._floors.Clear();
		this._gears.Clear();
		this._targetFloorId = 0;
		this._enemy = null;
		this._nameEnemy = null;
		this._raiting = new PlayerPVPRaiting();
		
		// Any pending reroll fee is charged before the new opponent is read.
		CheckRerollPay();

		IDictionary<string, object> dict = data.AssociativeArray;
		
		//таймаут существования энеми
		if (dict.ContainsKey("timeout"))
		{
			this._expireTimeStamp = (double)dict["timeout"];
		}
		
		//архив данных, если мы аттакуем юзера
		if (dict.ContainsKey("opponent"))
		{
			// Expected shape: opponent → { opponent: user record, floors: { cards, floors,
			// user_gears, user_pvp_rating } }. Each "as" cast yields null for a value that is not
			// an Amf3Array, and reading AssociativeArray on that null throws.
			IDictionary<string, object> opponentDict = (dict["opponent"] as Amf3Array).AssociativeArray;

			//если приходит с настоящим ид то что-то пошло не так или мы аттакуем юзера
			if (opponentDict.ContainsKey("opponent"))
			{
				this._enemy = (opponentDict["opponent"] as Amf3Array).AssociativeArray;

				if (this._enemy.ContainsKey("user_id"))
				{
					int tmpID = -1;
					
					// The (string) cast requires user_id to arrive as a string; an unparsable
					// value gives 0.
					Int32.TryParse((string)this._enemy["user_id"], out tmpID);
					
					this.EnemyId = tmpID;
				}

				if (this._enemy.ContainsKey("name"))
				{
					this._nameEnemy = (string)this._enemy["name"];
				}
			}

			if (opponentDict.ContainsKey("floors"))
			{
				IDictionary<string, object> floors = (opponentDict["floors"] as Amf3Array).AssociativeArray;

				if (floors.ContainsKey("cards"))
				{
					IDictionary<string, object> cardsDict = (floors["cards"] as Amf3Array).AssociativeArray;
					// The outer keys are ignored; each entry must hold int "card_id" and "grade".
					// ElementAt walks the keys on each pass, so the cost grows with the square of
					// the entry count.
					for (int i = 0; i < cardsDict.Keys.Count; i++)
					{
						IDictionary<string, object> card = (cardsDict[cardsDict.Keys.ElementAt(i)] as Amf3Array).AssociativeArray;
						int cardId = (int)card["card_id"];
						int cardGrade = (int)card["grade"];
						this._cards[cardId] = cardGrade;
					}
				}

				if (floors.ContainsKey("floors"))
				{
					IDictionary<string, object> floorsDict = (floors["floors"] as Amf3Array).AssociativeArray;
					for (int i = 0; i < floorsDict.Keys.Count; i++)
					{
						IDictionary<string, object> curr = (floorsDict[floorsDict.Keys.ElementAt(i)] as Amf3Array).AssociativeArray;
						int floorId = (int)curr["floor_id"];
						int floorGrade = (int)curr["grade"];
						this._floors[floorId] = floorGrade;
					}
				}

				if (floors.ContainsKey("user_gears"))
				{
					IDictionary<string, object> gearsDict = (floors["user_gears"] as Amf3Array).AssociativeArray;
					for (int i = 0; i < gearsDict.Keys.Count; i++)
					{
						IDictionary<string, object> gear = (gearsDict[gearsDict.Keys.ElementAt(i)] as Amf3Array).AssociativeArray;
						int gearId = (int)gear["gear_id"];
						// Zero or negative ids and repeated ids are skipped, so each gear appears
						// once.
						if((gearId > 0) && !this._gears.Contains(gearId)) // сервер может вернуть нуль гирки, пропускаем эти id
						{	// на случай дублей
							this._gears.Add(gearId);
						}
					}
				}

				if(floors.ContainsKey("user_pvp_rating"))
				{
					IDictionary<string, object> ratingDict = (floors["user_pvp_rating"] as Amf3Array).AssociativeArray;

					if(ratingDict.ContainsKey("honor"))
					{
						_raiting.honor = (int)ratingDict["honor"];
					}

					if(ratingDict.ContainsKey("honor_week"))
					{
						_raiting.honorWeek = (int)ratingDict["honor_week"];
					}

					if(ratingDict.ContainsKey("scores"))
					{
						_raiting.score = (int)ratingDict["scores"];
					}

					if(ratingDict.ContainsKey("scores_week"))
					{
						_raiting.scoreWeek = (int)ratingDict["scores_week"];
					}

				}

			}
			
		}
		else //если пришло новое энеми с сервера
		{
			// A freshly served enemy has no user record, so its id is the requested target, which
			// is 0 for a random opponent.
			this.EnemyId = _targetUserId;
			
			if (dict.ContainsKey("cards"))
			{
				IDictionary<string, object> cardsDict = (dict["cards"] as Amf3Array).AssociativeArray;
				for (int i = 0; i < cardsDict.Keys.Count; i++)
				{
					IDictionary<string, object> card = (cardsDict[cardsDict.Keys.ElementAt(i)] as Amf3Array).AssociativeArray;
					int cardId = (int)card["card_id"];
					int cardGrade = (int)card["grade"];
					this._cards[cardId] = cardGrade;
				}
			}
			
			if (dict.ContainsKey("name"))
			{
				this._nameEnemy = (string)dict["name"];
			}

            if (dict.ContainsKey("floors"))
			{
				IDictionary<string, object> floorsDict = (dict["floors"] as Amf3Array).AssociativeArray;
				for (int i = 0; i < floorsDict.Keys.Count; i++)
				{
					IDictionary<string, object> curr = (floorsDict[floorsDict.Keys.ElementAt(i)] as Amf3Array).AssociativeArray;
					int floorId = (int)curr["floor_id"];
					int floorGrade = (int)curr["grade"];
					this._floors[floorId] = floorGrade;
				}
			}

            if (dict.ContainsKey("user_gears"))
            {
                IDictionary<string, object> gearsDict = (dict["user_gears"] as Amf3Array).AssociativeArray;
                for (int i = 0; i < gearsDict.Keys.Count; i++)
                {
                    IDictionary<string, object> gear = (gearsDict[gearsDict.Keys.ElementAt(i)] as Amf3Array).AssociativeArray;
                    int gearId = (int)gear["gear_id"];
                    if((gearId > 0) && !this._gears.Contains(gearId)) // сервер может вернуть нуль гирки, пропускаем эти id
					{	// на случай дублей
                        this._gears.Add(gearId);
                    }
                }
            }

			if(dict.ContainsKey("user_pvp_rating"))
			{
				IDictionary<string, object> ratingDict = (dict["user_pvp_rating"] as Amf3Array).AssociativeArray;

				if(ratingDict.ContainsKey("honor"))
				{
					_raiting.honor = (int)ratingDict["honor"];
				}

				if(ratingDict.ContainsKey("honor_week"))
				{
					_raiting.honorWeek = (int)ratingDict["honor_week"];
				}

				if(ratingDict.ContainsKey("scores"))
				{
					_raiting.score = (int)ratingDict["scores"];
				}

				if(ratingDict.ContainsKey("scores_week"))
				{
					_raiting.scoreWeek = (int)ratingDict["scores_week"];
				}

			}

        }

        // страховка, если вдруг залез сюда без установленного дома дефолтным игроком 
        // (чаще для тестов в редакторе, но вроде ситуации когда у юзера не установленна хата невозможна)
        // метод обнуляет данные о харажтеристиках и устанавливает дефолтный дом со сгеннерированной стартовой комнатой 
        if (_floors.Count == 0 || _cards.Count == 0)
        {
            // Runs when either map is empty. It adds room 4 at grade 0 and that room's default
            // cards without clearing anything. For example, parsed cards with no rooms keep those
            // cards and gain room 4, and the parsed gears and rating stay.
            FillBaseHouseData();
        }
    }

	

	/// <summary>
	/// Получить уровень для загрузки
	/// </summary>
	public PvPLoadInfo GetLevelData()
	{
		int floorId;
		int grade;
		if (_targetFloorId == 0)
		{
			if( _floors != null && _floors.Count > 0)
			{
				// Random.Range with ints excludes its upper bound, so with 3 rooms the index is 0,
				// 1 or 2.
				int index = UnityEngine.Random.Range(0, _floors.Keys.Count);
				_targetFloorId = _floors.Keys.ElementAt(index);
				floorId = _targetFloorId;
				grade = _floors[_targetFloorId];
			}
			else //на случай если не прошли через проверку старта
			{
				// Same room id and grade that FillBaseHouseData uses as its default.
				_targetFloorId = 4;
				floorId = _targetFloorId;
				grade = 0;
			}
		}
		else
		{
			floorId = _targetFloorId;
			grade = _floors[floorId];
		}

		HouseFloorData floorData = HouseFloorStorage.Get.GetFloorById(floorId);
		

		HouseFloorGradeData gradeFloorData = null;
		// This lookup only checks that the room's storage data has the chosen grade. If it
		// doesn't, the method returns null with a warning; otherwise the info is built from the
		// cards alone.
		for( int i=0; i<floorData.grades.Count; i++ )
		{
			if( floorData.grades[i].grade == grade )
			{
				gradeFloorData = floorData.grades[i];
				break;
			}
		}

		if( gradeFloorData == null )
		{
			UnityEngine.Debug.LogWarning( "Not have grade = " + grade + " for floor = " + floorId );
			return null;
		}
		
		return this.GetInfoByFloorId(floorId);
	}

	public List<int> GetEnemyEquipedGearsList()
	{
		if(isTutorLevel == true)
		{
			this._gears.Clear();
			// Each call replaces the whole list with the single gear 40.
			this._gears.Add(40);
		}
		return this._gears;
	}

	

	public string GetName()
	{
		if( string.IsNullOrEmpty(_nameEnemy) )
		{
			return "Shadow";
		}
		return this._nameEnemy;
	}

		

	public int GetLevel()
	{
		if(this._enemy != null && this._enemy.ContainsKey("level"))
		{
			int result = 0;
			// ToString followed by TryParse accepts any boxed type; an unparsable level gives 0,
			// and a missing record gives 10.
			int.TryParse(this._enemy["level"].ToString(), out result);
			return result;
		}
		else
			return 10;
	}

	public int GetHonor()
	{
		if(this._enemy != null && this._enemy.ContainsKey("honor"))
		{
			int result = 0;
			// Same parsing as GetLevel, but a missing record gives 123.
			int.TryParse(this._enemy["honor"].ToString(), out result);
			return result;
		}
		else
			return 123;
	}

	public int GetHouseSafety()
	{
		// Sums this skill over all cards, whatever room they belong to.
		return this.GetHouseSkill(this._cards, "PVP_INFO_HOUSE_SAFETY");
	}


	

	private PvPLoadInfo GetInfoByFloorId(int floorId)
	{
		PvPLoadInfo info = new PvPLoadInfo();
		info.TargetFloor = floorId;

		Dictionary<string, int> skills = this.CalcFloorSkills(this._cards, floorId);

		// Any skill that no card supplies falls back to a default: distance 100, start speed 8,
		// max speed 12, increment 0, increment distance 20, damage 50, time 15; EnemyID is left
		// unset.
		if(skills.ContainsKey("PVP_LEVEL_LENGHT"))
			info.Distance = skills["PVP_LEVEL_LENGHT"];
		else
			info.Distance = 100;

		if(skills.ContainsKey("PVP_PLAYER_SPEED_START"))
			info.SpeedStart = skills["PVP_PLAYER_SPEED_START"];
		else
			info.SpeedStart = 8;

		if(skills.ContainsKey("PVP_PLAYER_SPEED_MAX"))
			info.SpeedMax = skills["PVP_PLAYER_SPEED_MAX"];
		else
			info.SpeedMax = 12;

		if(skills.ContainsKey("PVP_PLAYER_SPEED_INCREMENT"))
			info.SpeedIncrement = (float)skills["PVP_PLAYER_SPEED_INCREMENT"]/100f;
		else
			info.SpeedIncrement = 0;

		if(skills.ContainsKey("PVP_PLAYER_SPEED_INCREMENT_DISTANCE"))
			info.SpeedIncrementDistance = skills["PVP_PLAYER_SPEED_INCREMENT_DISTANCE"];
		else
			info.SpeedIncrementDistance = 20;

		if(skills.ContainsKey("PVP_PERSEQUTOR"))
			info.EnemyID = skills["PVP_PERSEQUTOR"];

		if(skills.ContainsKey("PVP_PERSEQUTOR_DAMAGE"))
			info.PersecutorDamage = skills["PVP_PERSEQUTOR_DAMAGE"];
		else
			info.PersecutorDamage = 50;

		if(skills.ContainsKey("PVP_PERSEQUTOR_TIME"))
			info.PersecutorTime = skills["PVP_PERSEQUTOR_TIME"];
		else
			info.PersecutorTime = 15;

		info.pvpSkills = skills;
		info.isTutorFake = this.isTutorLevel;
		info.isAttackSelf = this._isAttackSelf;

		return info;
	}




	#region Constructor Helpers

	private Dictionary<string, int> CalcFloorSkills(Dictionary<int, int> cards, int floorId)
	{
		Dictionary<string, int> tmpDict = new Dictionary<string, int>();
		for (int i = 0; i < cards.Keys.Count; i++)
		{
			int tmpCardId = cards.Keys.ElementAt(i);
			int tmpCardGrade = cards[tmpCardId];
			HouseCardData tmpCardData = HouseCardStorage.Get.GetCardById(tmpCardId);

			for (int j = 0; j < tmpCardData.skills.Count; j++)
			{
				HouseCardSkillData tmpSkill = tmpCardData.skills[j];
				// Only skill entries at the card's current grade count, and only for cards in the
				// chosen room; equal skill ids add up. For example, two room-4 cards at grade 1
				// giving PVP_LEVEL_LENGHT 30 and 50 produce 80.
				if (tmpSkill.grade == tmpCardGrade && tmpCardData.floorId == floorId)
				{
					if( !tmpDict.ContainsKey(tmpSkill.skillId) )
						tmpDict[tmpSkill.skillId] = 0;
				
					tmpDict[tmpSkill.skillId] += tmpSkill.value;
				}
			}			
		}

		return tmpDict;
	}

	private int GetHouseSkill(Dictionary<int, int> cards, string skillId)
	{
		int result = 0;
		for (int i = 0; i < cards.Keys.Count; i++)
		{
			int tmpCardId = cards.Keys.ElementAt(i);
			int tmpCardGrade = cards[tmpCardId];
			HouseCardData tmpCardData = HouseCardStorage.Get.GetCardById(tmpCardId);

			for (int j = 0; j < tmpCardData.skills.Count; j++)
			{
				HouseCardSkillData tmpSkill = tmpCardData.skills[j];
				// The break means each card adds at most one matching entry; the room is not
				// checked here.
				if (tmpSkill.grade == tmpCardGrade && tmpSkill.skillId == skillId)
				{
					result += tmpSkill.value;
					break;
				}
			}			
		}
		return result;
	}

	/// <summary>
	/// Заполяем базовые данные если нету информации о комнатах юзера
	/// </summary>
	private void FillBaseHouseData()
	{
		int defaultFloorId = 4;
		List<HouseCardData> cardList = HouseCardStorage.Get.GetCardsByFloorId(defaultFloorId);
			
		_floors[defaultFloorId] = 0;
			
		for (int i = 0; i < cardList.Count; i++)
		{
			HouseCardData card = cardList[i];
			// Only cards marked isDefault are added, each at grade 0.
			if(card.isDefault == 0)
				continue;
								
			_cards[card.id] = 0;
		}
				
	}
	#endregion
}
