using System.Collections;
using System.Collections.Generic;
using evbenia;
using evbenia.plugins;
using player;
using UnityEngine;

/// <summary>
/// Entry screen for a location. State flows from NONE to one of LOCKED_LOCATION, LOCKED_MISSION,
/// LOCKED_BY_TIME or OPEN, then to LOAD and LOAD_END once loading is started and done.
/// </summary>
public class EnterLocationHUD : BaseWindow2
{
	// Элемент, содержащий содержит фоновую картинку.
	public UIWidget backgroundImage;

	// НПСшник.
	public NPCEnterLocation NPCEnterLocation;

	// Экран с NPC.
	public EnterLocationShutters enterLocationShutters;

	// Заголовок.
	public EnterLocationHeader enterLocationHeader;

	// Кнопки взаимодействия с локацией: перейти и выйти.
	public EnterLocationEnterExitButtons enterLocationEnterExitButtons;

	// Показ заблокированного ивента.
	public EnterLocationLocked enterLocationLocked;

	// Показ открытого ивента.
	public EnterLocationOpened enterLocationOpened;

	// Окно пррогресса загрузки.
	public EnterLocationProgressBar enterLocationProgressBar;

	// Показ рекомендательного ивента.
	public EnterLocationRecommend enterLocationRecommended;

	// "Нажмите, чтобы продолжить"
	public UILabel ContinueLabel;

	// Спрайт на группе, при клике на который отображается состояние квеста.
	public UISprite CompliteButton;

	// Анимация, которая играется перед изменением содержимого экрана.
	public UIWidget animationNode;

	// Раскрывающаяся анимация.
	public UIPlayTween spritePlayAnimation;

	// Белая плашка.
	public UIPlayTween whitePlayAnimation;

	// Анимация приближения чара при переходе в комнату.
	public Animation equipmentAnimation;

	public UILabel equipmentAnimationLabel;

	// Стрелка-указатель.
	public UIWidget arrowPanel;

	// Нажатие на область подложки.
	public EnterLocationBackgroundTouchCatcher backgroundTouchCatcher;

	// Id квеста. По нему определяется кого отображать на экране.
	private int _questId;

	// Id локации. По нему определяется для какой локации высвечивать информацию о локации и за какую локацию заходить.
	private int _locationId;

	// Id уровня. По нему определяется какой уровень и за какую локацию пробовать зайти.
	private int _levelId;

	// Состояние экрана.
	private EnterLocationStates _state;

	// Состояния, при которых экран может находиться.
	public enum EnterLocationStates
	{
		NONE = 0,					// Состояние по умолчанию. Используется для проверки, находится ли экран на таком состоянии.
		LOCKED_LOCATION = 1,		// Состояние, при котором ивент под лочкой. По этому видны только NPC и кнопка для выхода из локации.
		LOCKED_MISSION = 2,			// Состояние, при котором ивент под лочкой. По этому видны только NPC и кнопка для выхода из локации.
		OPEN = 3,					// Состояние, при котором экран полноценно отображает свой контент, по этому видны абсолютно все панели.
		LOAD = 4,					// Состояние, при котором началась и идет загрузка ивента перед его проигрыванием.
		LOAD_END = 5,				// Состояние, при котором загрузка завершилась и можно переходить к запуску ивента.
		LOCKED_BY_TIME = 6,			// Состояние, при котором ивент под лочкой. По этому видны только NPC и кнопка для выхода из локации.
	}

	private bool _npcReplicShown;            // Что отображен текст от NPC.
	private bool _loadingStarted;            // Началась загрузка.
	private bool _isAnimating;               // Идет анимация фона.
	private bool _isSwitchForward = true;    // Переход вперед
	private bool _isTrickBuyShown;           // Нужно ли показывать покупку пробной покупки в этом окне

	// Условия, которые необходимо выполнить для перехода в локацию.
	private List<QuestConditionData> _actualConditions;

	// Структура с данными, необходимыми для отображения окна.
	private struct EnterLcationData
	{
		public int questId;										// Id квеста. По нему определяется кого отображать на экране.
		public int locationId;									// Id локации. По нему определяется для какой локации высвечивать информацию о локации и за какую локацию заходить.
		public int levelId;										// Id уровня. По нему определяется какой уровень и за какую локацию пробовать зайти.
		public List<QuestConditionData> locationConditions;		// Условия, которые необходимо выполнить для перехода в локацию.
	}

	// Экземпляр этого класса.
	private static EnterLocationHUD _instance;

	public bool IsBlockAutoScrollByTutor { get; set; }

	// Свойства
	public EnterLocationStates State
	{
		get { return _state; }
	}

	private static bool _windowFirstOpen = true;
	public static bool windowFirstOpen
	{
		get { return _windowFirstOpen; }
	}

	public static EnterLocationHUD Get
	{
		get { return EnterLocationHUD._instance; }
	}

	// Показать окно.
	public static void Show(int questId, int locationId, int levelId, List<QuestConditionData> locationConditions)
	{
		// Если окно уже существует, то выходим.
		if (_instance != null)
		{
			return;
		}

		// Собираем данные, необходимые для окна.
		EnterLcationData data = new EnterLcationData();

		data.questId = questId;
		data.locationId = locationId;
		data.levelId = levelId;
		data.locationConditions = locationConditions;

		// Загружаем окно.
		var narrowWindow = LoadUI("EnterLocation") as EnterLocationHUD;
		narrowWindow.windowParams.layer = 1;
		narrowWindow.windowParams.wholeScreen = true;

		// Показываем окно.
		narrowWindow.Show(data);
	}

	// Показать окно.
	public override void OnShow(object userData)
	{
		base.OnShow(userData);
		_instance = this;

		EnterLcationData data = (EnterLcationData)userData;

		IsBlockAutoScrollByTutor = PlayerQuest.Instance.IsQuestComplete(72);

		// Показ окна захода на уровень в зависимости от квеста.
		ShowEnterLocation(data.questId, data.locationId, data.levelId, data.locationConditions);

		// Если блокировка по таймеру - сразу переходим к экрану со списком предметов
		if (_state == EnterLocationStates.LOCKED_BY_TIME)
		{
			NPCEnterLocation.Visible = false;
			SwitchScreenState();
		}

		// Если фраза заблокированного ивента пустая, если данная локация это ивент и если он заблокирован, то сразу открываем окно со списком предметов, которых необходимо докупить.
		if (LocalizationStorage.IsEmptyLocalizedText(EnterLocationScreenController.instance.GetQuestStartLockedReplic(_questId)) && _state == EnterLocationStates.LOCKED_MISSION)
		{
			NPCEnterLocation.Visible = false;
			SwitchScreenState();
		}
	}

	/// <summary>
	/// Loads the quest and level again from the forcing-quest data, then rebuilds every panel. It
	/// shows the content screen without the NPC animation and does not register the listeners
	/// again.
	/// </summary>
	public void ReloadWindow()
	{
		// если квест свернулся - перегружаем данные о квесте
		Pair<int,int> foringQuestData = PlayerQuest.Instance.GetForcingQuestData(_locationId);
		List<QuestConditionData> locationConditions = PlayerLocation.instance.GetConditionForOpenLocation(_locationId);

		// The pair is laid out as First = level id and Second = quest id.
		_questId = foringQuestData.Second;
		_levelId = foringQuestData.First;

		// Проверка на состояния.
		CheckConditions(_questId, locationConditions);

		UpdateBackgroundImage(_questId);
		enterLocationHeader.UpdateHeader(_questId, _locationId, _levelId);
		UpdateRecommend();

		enterLocationShutters.Visible = false;

		// При необходимости открываем db-блоки локации.
		if (_state == EnterLocationStates.LOCKED_LOCATION)
		{
			enterLocationLocked.UpdateLocationLocked(_actualConditions, _questId, true);
		}
		else if (_state == EnterLocationStates.LOCKED_MISSION)
		{
			enterLocationLocked.UpdateLocationLocked(_actualConditions, _questId, false);
		}
		else if (_state == EnterLocationStates.LOCKED_BY_TIME)
		{
			enterLocationLocked.SetStateLockedByTime();
		}
		else
		{
			enterLocationOpened.UpdateLocationOpened(_questId, _locationId);
		}

		enterLocationEnterExitButtons.UpdateButtons();

		// Скрытие всех панелей кроме npc.
		HideAllExceptNPC();

		NPCEnterLocation.Visible = false;
		HideNPC(false);

		if (GlobalMap.Get != null)
			GlobalMap.Get.UpdateStateLocationButton(_locationId);
	}

	// Скрыть окно.
	public override void OnHide()
	{
		base.OnHide();
		_instance = null;

		EventManager.Get.RemoveListener(EngineEvent.UPGRADE_SKILL_UPDATE, OnEvent);
		EventManager.Get.RemoveListener(EngineEvent.UNLOCK_ARTIKUL, OnEvent);
		EventManager.Get.RemoveListener(EngineEvent.ADD_ARTIKUL, OnEvent);
		EventManager.Get.RemoveListener(EngineEvent.UPDATE_HOLIDAY_INFO, OnEvent);
		EventManager.Get.RemoveListener(EngineEvent.ADD_ITEM_TO_INVENTORY, continueLoadingByEvent);
		EventManager.Get.RemoveListener(EngineEvent.USER_DATA_UPDATED, OnEvent);
		EventManager.Get.RemoveListener(EngineEvent.DROP_ARTIKUL, OnEvent);
		EventManager.Get.RemoveListener(EngineEvent.UPDATE_DYANAMIC_OFFER_EVENT, OnEvent);


		Release();

		// Cleared after the first hide, so windowFirstOpen is true only during the first showing
		// of a session.
		_windowFirstOpen = false;

		if (GlobalMap.Get != null)
			GlobalMap.Get.UpdateAnchorsButtons();
	}

	public int GetQuestId()
	{
		return _questId;
	}

	public int GetLocationId()
	{
		return _locationId;
	}

	public int GetLevelId()
	{
		return _levelId;
	}

	// Показ окна захода на уровень.
	private void ShowEnterLocation(int questId, int locationId, int levelId, List<QuestConditionData> locationConditions)
	{
		// Получаем данные для отображения.
		_questId = questId;
		_locationId = locationId;
		_levelId = levelId;
		ContinueLabel.text = LocalizationStorage.text("enter_location_window.please_tap");

		// Проверяем на состояния.
		CheckConditions(questId, locationConditions);

		UpdateBackgroundImage(questId);
		enterLocationHeader.UpdateHeader(questId, locationId, levelId);
		UpdateRecommend();

		enterLocationShutters.Visible = false;

		// При необходимости открываем db-блоки локации.
		if (_state == EnterLocationStates.LOCKED_LOCATION)
		{
			enterLocationLocked.UpdateLocationLocked(_actualConditions, _questId, true);
		}
		else if (_state == EnterLocationStates.LOCKED_MISSION)
		{
			enterLocationLocked.UpdateLocationLocked(_actualConditions, _questId, false);
		}
		else if (_state == EnterLocationStates.LOCKED_BY_TIME)
		{
			enterLocationLocked.SetStateLockedByTime();
		}
		else
		{
			enterLocationOpened.UpdateLocationOpened(questId, locationId);
		}

		enterLocationEnterExitButtons.UpdateButtons();

		// Скрытие всех панелей кроме npc.
		HideAllExceptNPC();

		EnableCompliteButton(false);

		// Подписываемся на нажатие на предмет в обменнике.
		EventManager.Get.AddListener(EngineEvent.UPGRADE_SKILL_UPDATE, OnEvent);
		EventManager.Get.AddListener(EngineEvent.UNLOCK_ARTIKUL, OnEvent);
		EventManager.Get.AddListener(EngineEvent.ADD_ARTIKUL, OnEvent);
		EventManager.Get.AddListener(EngineEvent.UPDATE_HOLIDAY_INFO, OnEvent);
		EventManager.Get.AddListener(EngineEvent.USER_DATA_UPDATED, OnEvent);
		EventManager.Get.AddListener(EngineEvent.DROP_ARTIKUL, OnEvent);
		EventManager.Get.AddListener(EngineEvent.UPDATE_DYANAMIC_OFFER_EVENT, OnEvent);
	}

	// Проверка на состояния.
	private void CheckConditions(int questId, List<QuestConditionData> locationConditions)
	{
		// Если уровень заблокирован по таймеру
		if (PlayerLocation.instance.IsLocationLockedByTime(_locationId))
		{
			_state = EnterLocationStates.LOCKED_BY_TIME;
			return;
		}

		// Модифицируем условия так, как необходимо, эти условия необходимо выполнить.
		_actualConditions = SelectActualConditions(locationConditions, questId);

		// Если условия локации не выполнены, то локация заблокирована.
		if (_actualConditions != null)
		{
			_state = EnterLocationStates.LOCKED_LOCATION;
			return;
		}

		// Проверяем условия квеста.
		QuestData questData = QuestsStorage.Get.getQuest(GetQuestId());
		_actualConditions = SelectActualConditions(questData.conditionsList, questId);

		// Если квестовые условия не выполнены, то задаем состояние и выходим.
		if (_actualConditions != null)
		{
			_state = EnterLocationStates.LOCKED_MISSION;
			return;
		}

		// Значит все выполнено и ничего покупать не надо. Открываем дверь.
		_state = EnterLocationStates.OPEN;
	}

	/// <summary>
	/// Проверяет не было ли в XLSX альтернативного (по грейду комнат) подмешивания в список в список покупки
	/// </summary>
	/// <param name="targetElement">Элемент из XLSX</param>
	/// <returns>Возвращает если есть подмешиываемый UI-элемент</returns>
	private QuestConditionData GetAlternativeBuyElement(QuestConditionData targetElement)
	{
		Pair<int, int> alternativeArtifact = PlayerEquipment.Get.GetEquipmentIdNearByGradeValue(targetElement.value1,
			targetElement.value3);
		ArtikulData artData = ArtikulsStorage.Get.artikul(alternativeArtifact.First);
		return artData == null
			? null
			: new QuestConditionData
			{
				questId = targetElement.questId,
				conditionType = targetElement.conditionType,
				value1 = alternativeArtifact.First,
				value3 = alternativeArtifact.Second,
				isAlternativeBuy = true
			};
	}

	// Проверка на выполнение условий класса, переданный в качестве параметра.
	private List<QuestConditionData> SelectActualConditions(List<QuestConditionData> conditions, int questId)
	{
		// Проверка на наличие условий.
		if (conditions == null)
		{
			return null;
		}

		List<QuestConditionData> actualConditions = new List<QuestConditionData>();

		// Уже проверенные условия необходимо убрать из списка условий для покупки, если их количество не достаточно для перехода в локацию.
		for (int i = 0; i < conditions.Count; i++)
		{
			QuestConditionData activeElement = conditions[i];

			switch (activeElement.conditionType)
			{
				case (int)QuestConditionResourceId.QUEST_CONDITION_ARTIKUL:
				{
						ArtikulData artikulByCondition = ArtikulsStorage.Get.artikul(activeElement.value1);

						// Подменяем артефакты на лучшие по грейду если такое разрешено в настройках комнаты
						bool isArtifactAltWay;
						if (player.PlayerInventory.Get.IsNeedBlockArtikulByGradeValue(activeElement.value1,
							activeElement.value3, out isArtifactAltWay))
						{
							// Если игрок разрешил встать в очередь на покупку новых - добавляем
							if ((artikulByCondition.flags &
								 ArtikulData.ARTIFACT_NOT_SHOW_IN_STORE_FLAG) == 0)
							{
								actualConditions.Add(activeElement);
							}

							QuestConditionData alternativeBuyElement =
								this.GetAlternativeBuyElement(activeElement);
							if (alternativeBuyElement != null)
							{
								ArtikulData artAlternativeData =
									ArtikulsStorage.Get.artikul(alternativeBuyElement.value1);
								// Если игрок разрешил встать в очередь на покупку новых - добавляем
								if ((artAlternativeData.flags &
									 ArtikulData.ARTIFACT_NOT_SHOW_IN_STORE_FLAG) == 0)
								{
									actualConditions.Add(alternativeBuyElement);
								}
							}
						}
						else
						{
							// Если это режим замены артефактов начиная с определенного грейда - просто скипаем всё
							if (isArtifactAltWay)
							{
								break;
							}

							// Условие по покупке артефактов учитывалось по общему количеству купленных артикулов
							UserArtikulData artikul = UserArtikulsStorage.Get.GetArtikul(activeElement.value1);
							// Есть в списках
							if (artikul == null)
							{
								// Нет такого типа артикула.
								actualConditions.Add(activeElement);
							}
							else if (artikul.cnt < activeElement.value2)
							{
								// Есть такой артикул, но его недостаточно.
								actualConditions.Add(activeElement);
							}
						}

						break;
				}
				case (int)QuestConditionResourceId.QUEST_CONDITION_SET:
				{
					int artikulId = SetStorage.Get.getSet(activeElement.value1).artikulId;
					UserArtikulData artikul = UserArtikulsStorage.Get.GetArtikul(artikulId);
					// Есть в списках
					if (artikul == null)
					{
						// Нет такого типа артикула.
						actualConditions.Add(activeElement);
					}
					else if (artikul.cnt < activeElement.value2)
					{
						// Есть такой артикул, но его недостаточно.
						actualConditions.Add(activeElement);
					}
					break;
				}
				case (int)QuestConditionResourceId.QUEST_CONDITION_GRADE:
				{
					EquipmentData equipment = EquipmentStorage.Get.GetObjectByArtikulId(activeElement.value1);
					UserEquipmentData userEquipment = UserEquipmentStorage.Get.GetObjectByEquipmentId(equipment.Id);
					// Нет экипировки.
					if (userEquipment == null)
					{
						actualConditions.Add(activeElement);
					}
					// Нет нужного грейда.
					else if (PlayerEquipment.Get.GetGrade(userEquipment.LinkedArtikulID) < activeElement.value2)
					{
						actualConditions.Add(activeElement);
					}
					break;
				}
				case (int)QuestConditionResourceId.QUEST_CONDITION_USER_LEVEL:
				{
					// Узнаем текущий уровень игрока.
					int playerLevel = Player.Get.playerData.userLevel;

					// Необходимый уровень 0 - достигнуть столько. Любой не 0 - ниже столько.
					if (activeElement.value2 != 0)
					{
						// Проверка на наличие уровня у игрока.
						if (activeElement.value1 > playerLevel)
						{
							actualConditions.Add(activeElement);
						}
					}
					else
					{
						if (activeElement.value1 < playerLevel)
						{
							actualConditions.Add(activeElement);
						}
					}
					break;
				}
				case (int)QuestConditionResourceId.QUEST_CONDITION_QUEST:
				{
					UserQuestData userQuestData = UserQuestStorage.Get.getUserQuest(activeElement.value1);
					// Если нет квеста у игрока, то добавляем, если есть, то проверяем выполнен ли квест.
					if (userQuestData == null)
					{
						actualConditions.Add(activeElement);
					}
					else if (userQuestData.counter == 0)
					{
						actualConditions.Add(activeElement);
					}
					break;
				}
				case (int)QuestConditionResourceId.QUEST_CONDITION_INGREDIENT:
				{
					ArtikulData artikul = player.PlayerInventory.Get.GetArtikulByTrickId(activeElement.value1);
					UserArtikulData userArticul = artikul == null ? null : UserArtikulsStorage.Get.GetArtikul(artikul.id);

					// When no artikul maps to the trick id, the condition is skipped and treated
					// as met.
					if (artikul != null && userArticul == null)
					{
						// Нет такого типа артикула.
						actualConditions.Add(activeElement);
					}

					break;
				}
				case (int)QuestConditionResourceId.QUEST_CONDITION_CONTRACT:
				{
					// Если контракт не выполнен, добавляем в список проверки
					if (!PlayerQuest.Instance.IsContractCompleteForQuest(questId, activeElement))
					{
						actualConditions.Add(activeElement);
					}

					break;
				}
				case (int)QuestConditionResourceId.QUEST_CONDITION_PLAYER_HOUSE_TUTORIAL:
				{
					// Если туториал доустройства комнаты не пройден, проверяем эту часть квеста
					if (UserSettingsStorage.Get.getInt(USER_SETTING.PLAYER_HOUSE_TUTORIAL_COMPLETE) == 0)
					{
						actualConditions.Add(activeElement);
					}

					break;
				}
				// Unknown condition types are logged and treated as met, so they never block
				// entry.
				default:
				{
					Debug.LogError("Wrong conditions");
					break;
				}
			}
		}

		// An empty list is turned into null because CheckConditions reads any non-null result as
		// still locked.
		return (actualConditions.Count == 0) ? null : actualConditions;
	}

	// Обновить изображение NPC.
	private void UpdateNpcElement()
	{
		if (_state == EnterLocationStates.LOCKED_LOCATION)
		{
			NPCEnterLocation.UpdateNpcByLocation(_locationId);
		}
		else
		{
			NPCEnterLocation.UpdateNpcByQuest(_questId);
		}
	}

	// Обновить текст NPC.
	private void UpdateNpcReplic()
	{
		// Проверяем состояние для вывода нужного текста.
		switch (_state)
		{
			case EnterLocationStates.LOCKED_LOCATION:
				{
					string text = PlayerLocation.instance.GetNpcReplic(_locationId);
					NPCEnterLocation.SetNPCReplic(text);
					break;
				}
			case EnterLocationStates.LOCKED_MISSION:
				{
					string text = EnterLocationScreenController.instance.GetQuestStartLockedReplic(_questId);
					NPCEnterLocation.SetNPCReplic(text);
					break;
				}
			default:
				{
					string text = EnterLocationScreenController.instance.GetQuestStartReplic(_questId);
					NPCEnterLocation.SetNPCReplic(text);
					break;
				}
		}
	}

	// Обновить текстуру фона.
	private void UpdateBackgroundImage(int questId)
	{
		// Устанавливаем фон.
		backgroundImage.mainTexture = MissionBackground.instance.GetBackgroundImage(questId);

		// Подгоняем по ширину.
		SplashScreenData splashScreen = MissionBackground.instance.GetBackgroundPart(MissionBackgroundPart.BACKGROUND, questId);
		// The width follows the anchor height at the splash aspect ratio. For example, a 2048x1024
		// splash with a height of 768 gives a width of 1536.
		float k = (float)splashScreen.width / splashScreen.height;
		int h = backgroundImage.bottomAnchor.target.GetComponent<UIWidget>().height;
		backgroundImage.width = (int)(h * k);

		UpdateNpcElement();
		UpdateNpcReplic();
	}

	// Скрыть окно загрузки.
	private void HideLoadingProgress()
	{
		enterLocationProgressBar.Visible = false;
	}

	// Скрыть панели.
	private void HideLocationInfo()
	{
		enterLocationHeader.Visible = false;
		enterLocationRecommended.Visible = false;
		enterLocationEnterExitButtons.Visible = false;
		enterLocationLocked.Visible = false;
		enterLocationOpened.Visible = false;
		enterLocationShutters.HideAnimated();
		enterLocationShutters.Visible = false;
		NPCEnterLocation.Visible = true;
		enterLocationProgressBar.Visible = true;
	}

	// Скрыть панели.
	private void HideAllExceptNPC()
	{
		enterLocationShutters.HideAnimated();
		enterLocationHeader.Visible = false;
		enterLocationRecommended.Visible = false;
		enterLocationEnterExitButtons.Visible = false;
		enterLocationLocked.Visible = false;
		enterLocationOpened.Visible = false;
		enterLocationProgressBar.Visible = false;
		NPCEnterLocation.Visible = true;

		RSNGUITools.SetActive(ContinueLabel.gameObject, true);

		// Отключим отображение рамочки выделения; иначе игра вылетает при смене состояния окна из открытого в заблокированное и обратно.
		RSNGUITools.SetActive(ScreenManager.Get.selectionFrame.gameObject, false);
	}

	// Происходит ли сейчас отображение НПСа. Узнаем через кнопку "нажмите чтобы продоолжить".
	public bool NpcIsShown()
	{
		return ContinueLabel.gameObject.activeSelf;
	}

	// Скрыть НПС, показать экран с содержимым.
	private void HideNPC(bool needPlayNpcAnimate)
	{
		// Проигрываем звук.
		AudioManager.Play("InterfaceAudioEnterLocationWindowOpen");

		// Проигрываем анимацию.
		if (needPlayNpcAnimate)
		{
			NPCEnterLocation.HideAnimated();
		}

		// Скрываем панели, кроме ивента.
		RSNGUITools.SetActive(ContinueLabel.gameObject, false);
		enterLocationShutters.Visible = true;
		enterLocationHeader.Visible = true;
		enterLocationRecommended.Visible = true;
		enterLocationEnterExitButtons.Visible = true;
		RSNGUITools.SetActive(enterLocationEnterExitButtons.btnPlay.gameObject, false);
		RSNGUITools.SetActive(enterLocationEnterExitButtons.btnOpen.gameObject, false);

		// Проверяем состояния локации.
		if (_state == EnterLocationStates.LOCKED_LOCATION)
		{
			// Открываем панели.
			enterLocationLocked.Visible = true;

			// Кнопка блокировки.
			// Получаем закрывающий предмет в зависимости от состояния.
			enterLocationEnterExitButtons.ShowOpenButton(GetCondition(_actualConditions, 1), GetCondition(_actualConditions, 3), GetLocationId());
		}
		else if (_state == EnterLocationStates.LOCKED_MISSION)
		{
			// Открываем панели.
			enterLocationLocked.Visible = true;

			// Показать туториал на открытие холодильника
			StartCoroutine(CheckShowTutorialCollection());
		}
		else if (_state == EnterLocationStates.LOCKED_BY_TIME)
		{
			// Открываем панели.
			enterLocationLocked.Visible = true;

			// Панель временно закрыта
			enterLocationEnterExitButtons.ShowOpenButton(null, null, 0);
		}
		else
		{
			RSNGUITools.SetActive(enterLocationEnterExitButtons.btnPlay.gameObject, true);

			// Открываем панели.
			enterLocationOpened.Visible = true;

			// Проверка показа туториала квеста входа в ресторан
			StartCoroutine(CheckShowTutorialEnterWindow());
		}

		RSNGUITools.SetActive(enterLocationEnterExitButtons.btnBack.gameObject, true);

		enterLocationOpened.ResetScrollers(); // меняется видимость скроллеров при переходе между экранами
		HelperArrow.ReanimateArrowByName("lockarrow");

		ResetFrameSelection();
	}

	private void ResetFrameSelection()
	{
		if (DeviceInfo.Get.IsAndroidTV)
		{
			RSNGUITools.SetActive(ScreenManager.Get.selectionFrame.gameObject, true);

			if (enterLocationEnterExitButtons.btnPlay.gameObject.activeSelf)
			{
				StartSelectedObject = enterLocationEnterExitButtons.btnPlay.transform.FindChild("Button").gameObject;
			}
			else
			{
				StartSelectedObject = enterLocationEnterExitButtons.btnBack.transform.FindChild("Button").gameObject;
			}

			UICamera.selectedObject = StartSelectedObject;
		}
	}

	private IEnumerator CheckShowTutorialCollection()
	{
		yield return null;

		// Если это не Android TV, проигрываем туториал.
		if (!ScreenManager.Get.tutorial.IsShow() && !DeviceInfo.Get.IsAndroidTV)
		{
			PlayerTutorials.Instance.CheckStartTutorialMetaGame(TutorialNumber.FIRST_COLLECTION_CHARGE, false);
		}
	}

	// Проверить показ туториалов при входе в открытую локацию
	private IEnumerator CheckShowTutorialEnterWindow()
	{
		yield return null;
		PlayerTutorials.Instance.CheckLocationTutorWithAndroidTv();

		PlayerTutorials.Instance.CheckNeedShowTutorialFarm();

		if (PlayerTutorials.Instance.IsShowTutorCollectItemStart())
		{
			IsBlockAutoScrollByTutor = true;
			SwitchScreenStateForward();
		}
	}

	public void UpdateScreenStates(ArtikulData data)
	{
		ResetScreenState();
	}

	private void ResetScreenState()
	{
		EnterLocationStates lastState = _state;

		ResetFrameSelection();

		// Проверка состояния.
		if (_state == EnterLocationStates.LOCKED_LOCATION)
		{
			// A location lock is rechecked against its remaining unmet list, and a mission lock is
			// rechecked with null location conditions. Either way, conditions that were already
			// met are never looked at again.
			CheckConditions(_questId, _actualConditions);
		}
		else if (_state == EnterLocationStates.LOCKED_MISSION)
		{
			CheckConditions(_questId, null);
		}
		else if (_state == EnterLocationStates.LOCKED_BY_TIME)
		{
			CheckConditions(_questId, PlayerLocation.instance.GetConditionForOpenLocation(_locationId));
		}

		// Если локация заблокирована по таймеру, ничего не обновляем.
		if (_state == EnterLocationStates.LOCKED_BY_TIME)
		{
			return;
		}

		// При необходимости открываем db-блоки локации.
		if (_state == EnterLocationStates.LOCKED_LOCATION)
		{
			enterLocationLocked.UpdateLocationLocked(_actualConditions, _questId, true);
		}
		else if (_state == EnterLocationStates.LOCKED_MISSION)
		{
			enterLocationLocked.UpdateLocationLocked(_actualConditions, _questId, false);
		}
		else
		{
			enterLocationLocked.Visible = false;
			enterLocationOpened.UpdateLocationOpened(_questId, _locationId);
		}

		// Проверяем состояния локации.
		if (_state == EnterLocationStates.LOCKED_LOCATION)
		{
			// Кнопка блокировки.
			// Если состояние локация, включаем кнопку и меняем текст формы. Иначе отключаем кнопку.
			enterLocationLocked.Visible = true;
			enterLocationEnterExitButtons.ShowOpenButton(GetCondition(_actualConditions, 1), GetCondition(_actualConditions, 3), GetLocationId());
		}
		else if (_state == EnterLocationStates.LOCKED_MISSION)
		{
			enterLocationLocked.Visible = true;
		}

		UpdateNpcElement();
		UpdateNpcReplic();

		// При смене грейда мебели обновляется рекомендация
		UpdateRecommend();

		RSNGUITools.SetActive(enterLocationEnterExitButtons.btnBack.gameObject, true);

		// The content screen opens by itself only when an item or event has just unlocked an OPEN
		// state.
		if (lastState != _state)
		{
			if (_state == EnterLocationStates.OPEN)
			{
				HideNPC(true);
			}
		}

		// если не произошел полный пересчет страницы, настроить позиционирование скроллера для итемов
		if (lastState != EnterLocationStates.LOCKED_BY_TIME && lastState != _state)
		{
			enterLocationLocked.itemsScroller.RepositionScrollViewByWidth();
		}

		HelperArrow.ReanimateArrowByName("lockarrow");
	}

	/// <summary>
	/// Runs only once per NPC showing; the flag is reset by OnQuestButtonClick.
	/// </summary>
	public void SwitchScreenState()
	{
		// Если экран НПС, то проигрываем анимацию и далаем его неактивным, а основной вывод активным.
		if (!_npcReplicShown)
		{
			HideNPC(true);
			_npcReplicShown = true;
			return;
		}
	}

	public void SwitchScreenStateForward()
	{
		SwitchScreenState(true);
	}

	public void SwitchScreenStateBackward()
	{
		SwitchScreenState(false);
	}

	public void SwitchScreenState(bool switchForward)
	{
		// Если экран НПС, то проигрываем анимацию и далаем его неактивным, а основной вывод активным.
		if (_npcReplicShown && _state == EnterLocationStates.OPEN && !_isAnimating)
		{
			AudioManager.Play("InterfaceAudioEnterLocationWindowScroll");

			_isAnimating = true;

			enterLocationOpened.HideScroll(switchForward);

			RSNGUITools.SetActive(animationNode.gameObject, true);
			whitePlayAnimation.gameObject.GetComponent<UISprite>().alpha = 0f;
			spritePlayAnimation.Play(true);
			whitePlayAnimation.Play(true);

			_isSwitchForward = switchForward;
		}
	}

	public void SwitchCentralPanelByTap()
	{
	}

	// Скрыть панели и запустить загрузку уровня.
	public IEnumerator SetLoadLevelState()
	{
		HideLocationInfo();
		yield return new WaitForSeconds(0.4f);
		enterLocationProgressBar.StartWaitingLoadingEnd();
		ScreenManager.Get.HideActiveScreen();
		yield return null;
		yield return null;
		Resources.UnloadUnusedAssets();
		yield return null;
		bool start = PlayerLocation.instance.StartLocation(GetLocationId(), GetLevelId(), 0, enterLocationOpened.roomAbilities, _questId);
		if (start)
		{
			PlayerQuest.Instance.PickUpNeedMana(_questId, _locationId);
			PlayerLocation.instance.PickUpEnterLocationNeeds(_locationId);
		}
	}

	// Уровень загрузился.
	public void SetLoadingLevelState()
	{
		if (_state == EnterLocationStates.LOAD)
		{
			_state = EnterLocationStates.LOAD_END;
			HideLoadingProgress();
			StartCoroutine(CloseAfterLoad());
		}
	}

	// Кликнули на кнопку Open.
	public void StartLoad()
	{
		RSNGUITools.SetActive(ScreenManager.Get.selectionFrame.gameObject, false);

		// Если по ивенту ограничение в 1 попытку и первая уже сыграна, то не грузим эту локацию и позволяем играть то что сейчас
		if (!PlayerLocation.instance.CheckStartLocation(GetLocationId(), false))
		{
			EventManager.Get.RemoveListener(EngineEvent.ADD_ITEM_TO_INVENTORY, continueLoadingByEvent);
			EventManager.Get.AddListener(EngineEvent.ADD_ITEM_TO_INVENTORY, continueLoadingByEvent);
			return;
		}

		if (!PlayerQuest.Instance.CheckNeedMana(_questId, _locationId))
		{
			ShopInventoryWindow.Show(4, 527, false);
			return;
		}

		ArtikulData trickArtikul = enterLocationOpened.GetLockedTrick();
		// The trick offer is shown once per window. Buying or failing calls StartLoad again, and
		// that call then falls through to ContinueLoading.
		if (!_isTrickBuyShown && trickArtikul != null)
		{
			_isTrickBuyShown = true;
			ArtikulBuyCommand buyCmd = new ArtikulBuyCommand(trickArtikul.id, 1, BuyPolicy.NeedPolicy(), (BuyCommand cmd) =>
				{
					StartLoad();
				}, (BuyCommand cmd) =>
				{
					StartLoad();
				});

			// Показать кнопку "Играть"
			InfoWindowParameters.roomTrickBuyPlayParameters.buyCommand = buyCmd;
			InfoWindowParameters.roomTrickBuyPlayParameters.value2 = 1;
			InfoWindowParameters.roomTrickBuyPlayParameters.callBack = OnPlayWithoutPay;

			InfoWindow.Show(InfoWindowParameters.roomTrickBuyPlayParameters);
		}
		else
		{
			ContinueLoading();
		}
	}

	private void OnPlayWithoutPay(object obj)
	{
		WindowManager.Get.activeWindow.Hide();

		ContinueLoading();
	}

	private void continueLoadingByEvent(EngineEvent eventType, EventData eventParams)
	{
		// если всё ещё не достаточно, отбой
		if (enterLocationOpened.UpdateNeeds())
		{
			return;
		}

		ContinueLoading();
	}

	// Проверка можно ли включать уровень, возможно не хватает сраз для открытия
	private bool CheckEnableStarsForEnter()
	{
		if (enterLocationOpened.NeedStarsForEnter == 0)
		{
			return false;
		}

		if (player.PlayerSkills.Get.CurrentStars < enterLocationOpened.NeedStarsForEnter)
		{
			InfoWindow.Show(InfoWindowParameters.FindStarsInLocation);
			return true;
		}
		
		player.PlayerSkills.Get.CurrentStars -= enterLocationOpened.NeedStarsForEnter;
		
		return false;
	}

	private void ContinueLoading()
	{
		// Если это не то окно, ничего не делаем.
		if (!(WindowManager.Get.activeWindow is EnterLocationHUD))
		{
			return;
		}

		// Stars are taken before the load guard below, so every call that reaches this point
		// deducts again.
		if (CheckEnableStarsForEnter())
		{
			return;
		}

		// Включаем глобальную блокировку
		IntegrationEventSetLock.Get.isLock = true;
		IntegrationsManager.Get.SendEvent(IntegrationEventSetLock.Get);

		PlayerHolidayEvents.Get.ResetStatisticInfo();

		// Продолжаем загрузку.
		if (!_loadingStarted)
		{
			_loadingStarted = true;
			_state = EnterLocationStates.LOAD;
			StartCoroutine(SetLoadLevelState());
		}
	}

	// Закрыть экран выбора уровня.
	private IEnumerator CloseAfterLoad()
	{
		yield return null;
		yield return null;
		yield return null;

		// Настройка окон для игрового процесса
		MazeGenerator mazeGenerator = MazeGenerator.Get;
		mazeGenerator.ShowInterface();

		NPCEnterLocation.HideAnimated();
		RSNGUITools.SetActive(ContinueLabel.gameObject, false);

		// Levels 401 and 408 skip the pre-run purchase window. For every other level, closing
		// waits until that window is gone.
		if (mazeGenerator.GetLastLevelId != 401 && mazeGenerator.GetLastLevelId != 408)
		{
			RunWndPauseBuy.Show(true, false, false, true);

			yield return null;
			yield return null;

			while (RunWndPauseBuy.Get != null)
			{
				yield return null;
			}
		}

		yield return new WaitForSeconds(0.3f);

		// Закрытие окна
		Hide();
		// Runs on GameManager because this window is about to be destroyed, which would stop its
		// own coroutines.
		GameManager.Get.StartCoroutine(UnloadUnusedAssets());
	}

	static IEnumerator UnloadUnusedAssets()
	{
		yield return null;
		Resources.UnloadUnusedAssets();
	}

	// Получить условие у списка _actualConditions по типу conditionType.
	private QuestConditionData GetCondition(List<QuestConditionData> conditions, int conditionType)
	{
		if (conditions == null)
		{
			return null;
		}

		QuestConditionData element = null;
		for (int i = 0; i < conditions.Count; i++)
		{
			if (conditions[i].conditionType == conditionType)
			{
				element = conditions[i];
				break;
			}
		}
		return element;
	}

	// Получить артикул из условий для покупки.
	private QuestConditionData GetArtikulCondition(List<QuestConditionData> conditions)
	{
		if (conditions == null)
		{
			return null;
		}

		QuestConditionData element = null;
		for (int i = 0; i < conditions.Count; i++)
		{
			if (conditions[i].conditionType == 1)
			{
				element = conditions[i];
				break;
			}
		}

		return element;
	}

	private void EnableCompliteButton(bool enable)
	{
		RSNGUITools.SetActive(CompliteButton.gameObject, enable);
	}

	public void OnQuestButtonClick()
	{
		// Going back to the NPC screen is refused here because its line would be empty.
		if (LocalizationStorage.IsEmptyLocalizedText(EnterLocationScreenController.instance.GetQuestStartLockedReplic(_questId)) && _state == EnterLocationStates.LOCKED_MISSION)
		{
			return;
		}

		HideAllExceptNPC();
		_npcReplicShown = false;
		backgroundTouchCatcher.ResetToFirstClick();
	}

	// Прослушка событий о покуке предмета в обменнике и события заполнения блоков.
	void OnEvent(EngineEvent eventType, EventData eventParams)
	{
		if (eventType == EngineEvent.UNLOCK_ARTIKUL || eventType == EngineEvent.ADD_ARTIKUL || eventType == EngineEvent.UPGRADE_SKILL_UPDATE || eventType == EngineEvent.USER_DATA_UPDATED || eventType == EngineEvent.UPDATE_DYANAMIC_OFFER_EVENT)
		{
			ResetScreenState();
			return;
		}

		if (eventType == EngineEvent.UPDATE_HOLIDAY_INFO)
		{
			UpdateRecommend();
		}
		// еда или мебель?
		else if (eventType == EngineEvent.DROP_ARTIKUL)
		{
			if (_state == EnterLocationStates.OPEN)
			{
				UpdateNeed((int)eventParams.Data);
				enterLocationOpened.ResetScrollers(); // меняется видимость скроллеров при переходе между экранами
			}
			else
			{
				ArtikulData artiklu = ArtikulsStorage.Get.artikul((int)eventParams.Data);
				// Outside OPEN, only dropped artikuls of type 30 recompute the state.
				if (artiklu != null && artiklu.typeID == 30)
				{
					ResetScreenState();
				}
			}
		}

		// Обновить событие-блоки нужно независимо от состояния.
		if (_state == EnterLocationStates.OPEN)
		{
			// если всё ещё не достаточно, отбой
			if (enterLocationOpened.UpdateNeeds())
			{
				return;
			}

			ContinueLoading();
		}
	}

	// Проигрывание анимации завершилось.
	public void EndSwipeAnimation()
	{
		_isAnimating = false;
		RSNGUITools.SetActive(animationNode.gameObject, false);
		enterLocationOpened.SwitchScroll(_isSwitchForward);

		// Время обратного отсчета подложки для проигрывания тутора сброщено, начинаем отчет
		backgroundTouchCatcher.ResetWaitTime();

		// переделано где вызывается туториал первого сбора продуктов
		if (IsBlockAutoScrollByTutor && !DeviceInfo.Get.IsAndroidTV)
		{
			PlayerTutorials.Instance.CheckStartTutorialMetaGame(TutorialNumber.COLLECT_ITEM_START, false);
		}
	}

	// Проигрывает анимацию приближения к холодильнику и скейла его и чара.
	public void PlayAnimationFromEquipment(int artikulId)
	{
		ArtikulData artikul = ArtikulsStorage.Get.artikul(artikulId);
		if (artikul == null)
		{
			return;
		}

		RSNGUITools.SetActive(equipmentAnimation.gameObject, true);
		string description = PlayerEquipmentGrades.GetUpgradeDiffDescription(artikul);
		equipmentAnimationLabel.text = description;
		ActiveAnimation.Play(equipmentAnimation, "HeroUpgradeAnimation", AnimationOrTween.Direction.Forward, AnimationOrTween.EnableCondition.DoNothing);
	}

	private void UpdateRecommend()
	{
		enterLocationRecommended.UpdateContent();
	}

	// Вызывается по событию покупки в обменнике.
	private void UpdateNeed(int artikulId)
	{
		enterLocationOpened.ChangeItemInInventory(artikulId);
	}

	// При закрытии окна.
	private void OnDestroy()
	{
		if (_state == EnterLocationStates.LOAD_END)
		{
			// Отчищаем кэш-пулл окон с информацией о локациях.
			EnterLocationOpened.RemoveElementFromCache(_levelId);
		}
	}
}
