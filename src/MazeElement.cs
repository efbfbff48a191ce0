/*
 * Models one maze cell: its prefab id, world position, facing index, entry sides and carried
 * objects. Cells come from the constructor or from Clone, which rotates a template about the
 * origin and shifts it. ConnectWithOtherMazeElements then links each cell to its nearest neighbour
 * on every open side. InitElement first runs CheckForGate, which may turn the cell into a final
 * gate hall. It then spawns a pooled prefab, configures its children, registers the cell in
 * GenMaze.MazeInitElements and loads its objects one per frame, and DeInitElement reverses this.
 * Static fields share the cached player, last initialised cell, ladder flag and final hall id
 * across all cells.
 */
using System;
using System.Collections;
using System.Globalization;
using System.Collections.Generic;
using UnityEngine;

/// <summary> Класс - Ячейка лабиринта </summary>

public class MazeElement
{
	/// <summary>Типы ячееk обычный</summary>
	public const int MAZE_ELEMENT_NORMAL = 0;
	/// <summary>Типы ячееk огонь</summary>
	public const int MAZE_ELEMENT_FIRE = 1;
	/// <summary>Типы ячееk слот сохранения</summary>
	public const int MAZE_ELEMENT_SAVE = 2;

	public int ConstructIndex = -1;
	public int PrefabId;    //quads id
	/// <summary>
	/// An index from 0 to 3 that GetVectorDirection reads as yaw 90°, 270°, 0° and 180°
	/// respectively.
	/// </summary>
	public int Direction;   //direction quad (0=Right,1=Left,2=Forward,3=Back)
	public Vector3 Position;   //position quad

	public int MazeElementType = -1; /// <summary> Тип ячейки </summary>
	/// <summary> Тип ячейки (строковый) </summary>
	public string MazeElementTypeString;
	/// <summary> Имя ячейки </summary>
	public string MazeElementName;

	/// <summary> Блок фонов </summary>
	public GameObject go;
	public int ElementSize;

	public MazePart mazePart;
	public MazeGenerator GenMaze;

	/// <summary> Активен </summary>
	public bool Enabled;

	/// <summary> Уровень </summary>
	public int Level;

	/// <summary>проверен</summary>
	public bool isChecked;

	/// <summary> Номер настройки </summary>
	public int SettingId;

	/// <summary> Радиус инициализации </summary>
	public int InitRadius = 0;

	public BoundHallBox NormalBoundHallBox;

	// Связанные части лабиринта (Кванды)
	public List<Directions> AvailableDirections;
	/// <summary>
	/// ConnectWithOtherMazeElements fills slots 0 to 3 from potentialNearMazeElements. It copies
	/// slots 4 and 5 over but never chooses a cell for them.
	/// </summary>
	public MazeElement[] NearMazeElements = new MazeElement[6];   //связанные элементы (Right,Left,Front,Back = 0,1,2,3)
	/// <summary>
	/// Per-side candidates that persist across calls and are never cleared, so a repeated
	/// ConnectWithOtherMazeElements only swaps a slot for a strictly closer cell.
	/// </summary>
	private MazeElement[] potentialNearMazeElements = new MazeElement[6];
	/// <summary> Список объектов в блоке </summary>
	public List<MazeObj> ObjList = new List<MazeObj>();

	/// <summary> Запрещённое направление входа </summary>
	public int BlockedDirection = 0;

	/// <summary> ID ключа к ячейке </summary>
	public int KeyID;

	/// <summary> Открыть однократный доступ </summary>
	public bool OpenOnce = false;

	/// <summary> Открыть однократный вход </summary>
	public bool EnterOnce = false;

	/// <summary> Боковой вид </summary>
	public bool SideView = false;

	/// <summary> Фон Неба </summary>
	public int SkyBox = 0;

	/// <summary> Объект на миникарте </summary>
	public GameObject MinimapObj;

	public MazeOctreeElement mazeOctreeElement;

	/// <summary>
	/// Cinematic names for the prefab children TrickLeft, TrickCenter and TrickRight, in that
	/// order. A null entry leaves that child's CinematicManager as it is, and Clone does not copy
	/// these names.
	/// </summary>
	public string[] Tricks = new string[3];

	/// <summary>
	/// Damage range written into every ClimbUpFromFireHall2 in the spawned prefab; Clone copies
	/// both values.
	/// </summary>
	public int ElementMinDamage = 25;
	public int ElementMaxDamage = 75;

	/// <summary>
	/// Инициализация ячейки лабиринта
	/// </summary>
	/// <param name='?'>
	/// Вход
	/// </param>
	public MazeElement(MazeElement iMazeElementParent,
		string iMazeElementTypeString,
		MazeGenerator iMazeGenerator,
		Vector3 iPosition,
		int iDirectionDegree,
		int iInitRadius,
		int iElementSize)
	{
		MazeElementTypeString = iMazeElementTypeString;
		Position = iPosition;
		ElementSize = iElementSize;
		InitRadius = iInitRadius;
		// Maps degrees to the facing index: 0→0, 90→3, 180→1 and 270→2. Any other value matches no
		// case and leaves Direction at its default of 0.
		switch (iDirectionDegree)
		{
		case 0:
			Direction = 0;
			break;
		case 90:
			Direction = 3;
			break;
		case 180:
			Direction = 1;
			break;
		case 270:
			Direction = 2;
			break;
		}  // switch

		GenMaze = iMazeGenerator;
		Enabled = false;

		// Adds one entry per quarter turn, with angles 0, 90, 180 and 270 in the cell's own frame;
		// ConnectWithOtherMazeElements rotates them by the cell's yaw.
		AvailableDirections = new List<Directions>();
		for (int i = 0;i <= 270;i += 90)
		{
			Directions dir = new Directions();
			dir.Angle = i;
			AvailableDirections.Add(dir);
		}
	}

	/// <summary>
	/// Связь с окрестными элементами
	/// </summary>
	public void ConnectWithOtherMazeElements()
	{
		// Scans every generator cell once. The open-side table below depends only on this cell,
		// yet it is rebuilt for each candidate.
		for (int i = 0;i < GenMaze.MazeElements.Count;i++)
		{
			MazeElement me = GenMaze.MazeElements[i];

			if (me == this)
				continue;

			//Определяем какие стороны свободны
			bool[] FreeDir = new bool[4];
			for (int j = 0;j < AvailableDirections.Count;j++)
			{
				// Turns a side's local angle into a world angle by adding the cell's yaw. Both
				// values are below 360, so one subtraction wraps the sum. Example: Direction 0
				// gives yaw 90, so angle 270 becomes 0 and opens FreeDir[3].
				int ii = AvailableDirections[j].Angle + (int)GetVectorDirection(Direction).y;
				if (ii >= 360)
					ii -= 360;
				if (AvailableDirections[j].EnableEnter)
				{
					if (ii == 0)
						FreeDir[3] = true;
					else
					if (ii == 90)
						FreeDir[1] = true;
					else
					if (ii == 180)
						FreeDir[2] = true;
					else
					if (ii == 270)
						FreeDir[0] = true;
				}
			}

			float xx = me.Position.x - Position.x;
			float yy = me.Position.y - Position.y;
			float zz = me.Position.z - Position.z;
			// Manhattan distance to the candidate, used to keep the closest one on each side.
			float olen = Mathf.Abs(xx) + Mathf.Abs(yy) + Mathf.Abs(zz);

			//Определяем является ли текущий элемент соседом
			float range = (me.ElementSize + ElementSize) * 4 + 4;
			if (
				Mathf.Abs(xx) <= range &&
				Mathf.Abs(yy) <= range &&
				Mathf.Abs(zz) <= range
			)
			{
				//Определяем направление и вставляем
				int direction = 0;
				// Picks the slot from the sign of the offset, testing x before z, and only if that
				// world side is open. A diagonal offset with xx < 0 and zz > 0 goes to slot 2 when
				// that side is open, otherwise to slot 0. A candidate with no matching open side
				// is skipped.
				if (xx < 0 && FreeDir[2])
					direction = 2;
				else
				if (xx > 0 && FreeDir[3])
					direction = 3;
				else
				if (zz > 0 && FreeDir[0])
					direction = 0;
				else
				if (zz < 0 && FreeDir[1])
					direction = 1;
				else
					continue;

				// An empty slot takes the first candidate. Later candidates replace it only when
				// strictly closer, so on a tie the earlier cell in MazeElements order is kept.
				if (potentialNearMazeElements[direction] == null)  //Если ленивая инициализация
					potentialNearMazeElements[direction] = me;
				else
				{
					xx = potentialNearMazeElements[direction].Position.x - Position.x;
					yy = potentialNearMazeElements[direction].Position.y - Position.y;
					zz = potentialNearMazeElements[direction].Position.z - Position.z;
					float prevlen = Mathf.Abs(xx) + Mathf.Abs(yy) + Mathf.Abs(zz);
					if (prevlen > olen)
					{
						potentialNearMazeElements[direction] = me;
					}
				}

			}  // if range


		}

		// Publishes the candidates only after the whole scan has finished.
		for (int i = 0;i < potentialNearMazeElements.Length;i++)
		{
			NearMazeElements[i] = potentialNearMazeElements[i];
		}  // for i
	}  // func ConnectWithOtherMazeElements

	/// <summary>
	/// True when all missions are complete and MazeGenerator.isGatePlaced is still false.
	/// </summary>
	private bool CheckNeedPlaceFinalGate()
	{
		return(
			MissionsManager.instance.IsMissionsComplete() &&
			!MazeGenerator.isGatePlaced
		);
	}

	/// <summary>
	/// True when HallName contains none of "Ladder", "pitfall" or "Bridge". The match is
	/// case-sensitive, and HallName must not be null.
	/// </summary>
	private bool CheckHallName()
	{
		return(
			!HallName.Contains("Ladder") &&
			!HallName.Contains("pitfall") &&
			!HallName.Contains("Bridge")
		);
	}

	private bool IsDecoration()
	{
		// Substring match on the type string, so any type containing "Decorat" counts as
		// decoration.
		return MazeElementTypeString.Contains("Decorat");
	}

	private bool IsPitfall()
	{
		return SubGroupId == 3;
	}

	private bool IsBridge()
	{
		return SubGroupId == 7;
	}

	private bool IsLadder()
	{
		// Also stores this result in the static isLastLadderInit, so the cell checked right after
		// a ladder is still reported as a ladder. Each call shifts that state, so the result
		// depends on call order.
		bool currenIsLadder = SubGroupId == 4;
		bool isLadder = (currenIsLadder || isLastLadderInit);
		isLastLadderInit = currenIsLadder;
		return isLadder;
	}

	private bool IsCrossInInits()
	{
		// True if any initialised cell's prefab name contains "Bridge", or if its first Turning
		// component has more than two collider directions; cells without an instance are skipped.
		// CheckForGate refuses a gate while such a cell is loaded.
		for (int i = 0; i < GenMaze.MazeInitElements.Count; ++i)
		{
			MazeElement element = GenMaze.MazeInitElements[i];
			if (element.go != null)
			{
				if (element.go.name.Contains("Bridge"))
					return true;

				Turning turning = element.go.GetComponentInChildren<Turning>();

				if (turning != null && turning.ColliderDirections.Count > 2)
					return true;
			}
		}
		return false;
	}

	private IEnumerator BuildFinalHall(PrefabData prefabData)
	{
		// Waits one frame at a time until ReadyForGatePlace becomes true; CheckForGate clears it
		// just before starting this coroutine.
		while (!ReadyForGatePlace)
			yield return null;

		Vector3 dir = new Vector3(0, 0, 8.0f);
		// Sets an 8-unit step along the cell's yaw: yaw 0 steps -x, 90 steps +z, 180 steps +x and
		// 270 steps -z. Example: Direction 0 gives yaw 90, so clone i goes to Position +
		// (0,0,8·i).
		switch ((int)GetVectorDirection(Direction).y)
		{
			case 0:
				dir = new Vector3(-8.0f, 0, 0);
				break;
			case 90:
				dir = new Vector3(0, 0,  8.0f);
				break;
			case 180:
				dir = new Vector3( 8.0f, 0, 0);
				break;
			case 270:
				dir = new Vector3(0, 0, -8.0f);
				break;
		}

		// Builds nine clones placed 8 to 72 units ahead. The first two appear in the same frame,
		// then one more per frame.
		for (int i = 1; i < 10; i++)
		{
			// Clones with no rotation and zero offset; the position is then overwritten with the
			// stepped position.
			MazeElement mazeElement = Clone(mazePart, Vector3.zero, 0, ConstructIndex);
			mazeElement.Position = Position + dir * i;
			// The fourth clone, 32 units ahead, also receives the gate object at zero offset,
			// added after its copied objects.
			if (i == 4 && prefabData != null)
			{
				MazeObj finalhall = new MazeObj(
					this,
					prefabData.Title,
					new Vector3(0, 0, 0) * 4,
					1);
				finalhall.PrefabId = prefabData.Id;
				finalhall.SideScale = 1;
				finalhall.VOffset = 0;
				finalhall.HOffset = 0;
				finalhall.Value = 0;
				finalhall.Probability = 1;
				mazeElement.ObjList.Add(finalhall);
			}

			MazeOctree.ConnectMazeElement(mazeElement);

			if (i > 1)
				yield return null;
		}

		// Cleared only after all nine clones exist; InitElementEnumerator reads this flag.
		_isBuilFinalGateInProcess = false;
	}

	public int HallGroupId = 0;
	public string HallName;
	public int SubGroupId = 0;
	public float DistToPlayer;
	public bool ReadyForGatePlace = false;
	private static GameObject _player;
	private static PlayerMotor _playerMotor;
	public static bool isLastLadderInit = false;
	private static MazeElement _lastInitMazeElement;
	private bool _isBuilFinalGateInProcess = false;
	public static int FinalHallPrefabId = 0;

	private bool checkDirectionForGate()
	{
		if (_player == null)
			return false;

		// Only a yaw that rounds to an exact quarter turn counts. For example, 89.6 rounds to 90
		// and compares z, and 359.6 rounds to 360 and wraps to 0, while 45 returns false. Until
		// AsyncLoadObjects caches the player, this method returns false.
		switch (Mathf.RoundToInt(_player.transform.eulerAngles.y) % 360)
		{
			case 90: // move forward
				return Position.z > _player.transform.position.z;
			case 270: // move back
				return Position.z < _player.transform.position.z;
			case 0: // move left.
				return Position.x < _player.transform.position.x;
			case 180: // move right.
				return Position.x > _player.transform.position.x;
			default:
				return false;
		}
	}

	private void CheckForGate()
	{
		// A gate needs an unlimited level, no active rage, all missions done, no gate placed yet
		// and no bridge or junction among the initialised cells; the cell must also lie ahead of
		// the player.
		if (
			!GenMaze.isUnlimLevel ||
			player.PlayerLevelInfo.Get.IsRageActive ||
			!MissionsManager.instance.IsMissionsComplete() ||
			MazeGenerator.isGatePlaced ||
			IsCrossInInits()
		)
			return;

		if (!checkDirectionForGate())
			return;

		// Looks up the gate prefab through this cell's setting before the decoration test, so the
		// lookup also runs for decoration cells.
		PrefabData prefabFinalGatePrefabData = PrefabStorage.Get.GetPrefabById(SettingListStorage.Get.GetSettingListData(SettingId).FinalgatePrefabId);

		if (!IsDecoration())
		{
			HallGroupsData noBaseGroup = HallGroupsStorage.Get.SearchItem(0, HallGroupId);

			// Seeds the ladder flag from the previously initialised cell, so some cell must have
			// been initialised before this point.
			if (!isLastLadderInit)
				isLastLadderInit = (_lastInitMazeElement.SubGroupId == 4);

			// Short-circuit order matters: IsLadder, which updates the static ladder flag, runs
			// only for cells that are neither pitfall nor bridge. Only a cell whose hall group is
			// titled "Normal2x1" can take the gate.
			if (
				!IsPitfall() &&
				!IsBridge() &&
				!IsLadder() &&
				noBaseGroup != null && //not lvl 0
				noBaseGroup.Title == "Normal2x1"     //need exit
			)
			{
				// The i++, i-- pair keeps i at 0, so each pass looks at the first object. A gate
				// object ends the method; anything else is removed, so the list empties from the
				// front unless a gate object is found.
				for (int i = 0; i < ObjList.Count; i++, i--)
				{
					if (ObjList[i].PrefabId == prefabFinalGatePrefabData.Id)
					{
						// If the gate object is already in the list, this cell is the final hall: the
						// gate is marked placed and no other hall is built.
						FinalHallPrefabId = PrefabId;
						MazeGenerator.isGatePlaced = true;
						return;
					}
					ObjList.RemoveAt(i);
				}
				MazeGenerator.GatePlacedCount++;
			}
			else
			{
				// An unsuitable cell resets the count and is otherwise left unchanged.
				MazeGenerator.GatePlacedCount = 0;
				return;
			}

			// Clears ReadyForGatePlace so BuildFinalHall waits, and sets the in-progress flag
			// before either coroutine starts.
			ReadyForGatePlace = false;
			_isBuilFinalGateInProcess = true;
			GenMaze.StartCoroutine(mazeOctreeElement.ClearAllUnInitElemets(this));
			// Swaps the prefab for the first one in group 6 of this setting and records it as
			// FinalHallPrefabId, so InitElement's check lets this cell through.
			PrefabId = HallGroupsStorage.Get.GetPrefabIdList(SettingId,6)[0];

			FinalHallPrefabId = PrefabId;

			// Because this is set during InitElement, from now on InitElement spawns only cells
			// whose PrefabId equals FinalHallPrefabId.
			MazeGenerator.isGatePlaced = true;
			MazeGenerator.PrefabIdFinalGate = prefabFinalGatePrefabData.Id;
			GenMaze.StartCoroutine(BuildFinalHall(prefabFinalGatePrefabData));
		}

	}

	/// <summary>
	/// Инициализация ячейки лабиринта
	/// </summary>
	/// <param name='iLevel'>
	/// Уровень лабиринта
	/// </param>
	public void InitElement(int iLevel)
	{
		// Must run first, because it can replace PrefabId and set the gate flags read on the
		// following lines.
		CheckForGate();

		Level = iLevel;

		if (MazeGenerator.isGatePlaced && PrefabId != FinalHallPrefabId)
			return;

		// Looks up the pool by the prefab id written as invariant-culture text.
		go = LevelResourcePool.GetPrefabByType(PrefabId.ToString(CultureInfo.InvariantCulture), null);

		if (go == null)
		{
			Debug.LogError("Block not found in specification file: " + PrefabId.ToString(CultureInfo.InvariantCulture) + "  " +
				MazeElementName);
			return;
		}

		// Rotation and position are set before parenting; Unity keeps the world pose when the
		// parent changes.
		go.transform.eulerAngles = GetVectorDirection(Direction);
		go.transform.position = Position;

		go.transform.parent = MazeGenerator.PrefabRootNode.transform;
		go.SetActive(true);
		// Adds a tracker when the prefab lacks one, since the object-loading coroutine and
		// DeInitElement both run through it.
		MazeElementTracker mt = go.GetComponent<MazeElementTracker>();
		if (mt != null)
			mt.MElement = this;
		else
			go.AddComponent<MazeElementTracker>().MElement = this;
		LevelResourcePool.ActivateMessage(go);
		// Установка урона в холлах
		ClimbUpFromFireHall2[] cuffh2 = go.GetComponentsInChildren<ClimbUpFromFireHall2>();
		if (cuffh2.Length > 0)
		{
			for (int i = 0;i < cuffh2.Length;i++)
			{
				cuffh2[i].DamageValueMin =ElementMinDamage;
				cuffh2[i].DamageValueMax = ElementMaxDamage;
			}
		}
		/// Коррекция частей InitMaze
		InitMaze[] iMaze = go.GetComponentsInChildren<InitMaze>();
		if (iMaze != null)
		{
			for (int i = 0;i < iMaze.Length;i++)
			{
				//Radius
				iMaze[i].InitRadius = InitRadius;

				//Sides
				switch (Direction)
				{
				case 0:
					iMaze[i].InitForward = NormalBoundHallBox.InitForward;
					iMaze[i].InitBackward = NormalBoundHallBox.InitBackward;
					iMaze[i].InitLeft = NormalBoundHallBox.InitLeft;
					iMaze[i].InitRight = NormalBoundHallBox.InitRight;
					break;
				case 3:
					iMaze[i].InitForward = NormalBoundHallBox.InitLeft;
					iMaze[i].InitBackward = NormalBoundHallBox.InitRight;
					iMaze[i].InitLeft = NormalBoundHallBox.InitBackward;
					iMaze[i].InitRight = NormalBoundHallBox.InitForward;
					break;
				case 1:
					iMaze[i].InitForward = NormalBoundHallBox.InitBackward;
					iMaze[i].InitBackward = NormalBoundHallBox.InitForward;
					iMaze[i].InitLeft = NormalBoundHallBox.InitRight;
					iMaze[i].InitRight = NormalBoundHallBox.InitLeft;
					break;
				case 2:
					iMaze[i].InitForward = NormalBoundHallBox.InitRight;
					iMaze[i].InitBackward = NormalBoundHallBox.InitLeft;
					iMaze[i].InitLeft = NormalBoundHallBox.InitForward;
					iMaze[i].InitRight = NormalBoundHallBox.InitBackward;
					break;
				}
			}
		}
		/// Установка названий катсцен
		if (Tricks[0] != null || Tricks[1] != null || Tricks[2] != null)
		{
			Transform TrickGO = go.transform.Find("Tricks");
			if (TrickGO != null)
			{
				for (int i = 0;i < TrickGO.childCount;i++)
				{
					Transform tgo = TrickGO.transform.GetChild(i);
					if (Tricks[0] != null && tgo.name == "TrickLeft")
					{
						CinematicManager cm = tgo.GetComponent<CinematicManager>();
						if (cm != null)
							cm.CinematicName = Tricks[0];
					}
					else if (Tricks[1] != null && tgo.name == "TrickCenter")
					{
						CinematicManager cm = tgo.GetComponent<CinematicManager>();
						if (cm != null)
							cm.CinematicName = Tricks[1];
					}
					else if (Tricks[2] != null && tgo.name == "TrickRight")
					{
						CinematicManager cm = tgo.GetComponent<CinematicManager>();
						if (cm != null)
							cm.CinematicName = Tricks[2];
					}
				}
			}
		}
		if (go == null)
			return;
		//Добавляем в инициализированную часть
		GenMaze.MazeInitElements.Add(this);
		Enabled = true;
		// Инициализация объектов в данном блоке
		go.GetComponent<MazeElementTracker>().StartCoroutine(AsyncLoadObjects(ObjList));
		// The next cell's CheckForGate reads this to seed the ladder flag.
		_lastInitMazeElement = this;
	}

	private IEnumerator InitElementEnumerator()
	{
		// If a final hall build is under way, the coroutine ends at once instead of waiting.
		// Otherwise it repeats InitElement's work without the gate check or setting Level.
		while (_isBuilFinalGateInProcess)
			yield break;

		go = LevelResourcePool.GetPrefabByType(PrefabId.ToString(CultureInfo.InvariantCulture), null);

		if (go == null)
		{
			Debug.LogError("Block not found in specification file: " + PrefabId.ToString(CultureInfo.InvariantCulture) + "  " +
				MazeElementName);
			yield break;
		}

		go.transform.eulerAngles = GetVectorDirection(Direction);
		go.transform.position = Position;

		go.transform.parent = MazeGenerator.PrefabRootNode.transform;
		go.SetActive(true);
		MazeElementTracker mt = go.GetComponent<MazeElementTracker>();
		if (mt != null)
			mt.MElement = this;
		else
			go.AddComponent<MazeElementTracker>().MElement = this;
		LevelResourcePool.ActivateMessage(go);
		// Установка урона в холлах
		ClimbUpFromFireHall2[] cuffh2 = go.GetComponentsInChildren<ClimbUpFromFireHall2>();
		if (cuffh2.Length > 0)
		{
			for (int i = 0; i < cuffh2.Length; i++)
			{
				cuffh2[i].DamageValueMin = ElementMinDamage;
				cuffh2[i].DamageValueMax = ElementMaxDamage;
			}
		}

		InitMaze[] iMaze = go.GetComponentsInChildren<InitMaze>();
		if (iMaze != null)
		{
			for (int i = 0; i < iMaze.Length; i++)
			{
				//Radius
				iMaze[i].InitRadius = InitRadius;

				//Sides
				switch (Direction)
				{
					case 0:
						iMaze[i].InitForward = NormalBoundHallBox.InitForward;
						iMaze[i].InitBackward = NormalBoundHallBox.InitBackward;
						iMaze[i].InitLeft = NormalBoundHallBox.InitLeft;
						iMaze[i].InitRight = NormalBoundHallBox.InitRight;
						break;
					case 3:
						iMaze[i].InitForward = NormalBoundHallBox.InitLeft;
						iMaze[i].InitBackward = NormalBoundHallBox.InitRight;
						iMaze[i].InitLeft = NormalBoundHallBox.InitBackward;
						iMaze[i].InitRight = NormalBoundHallBox.InitForward;
						break;
					case 1:
						iMaze[i].InitForward = NormalBoundHallBox.InitBackward;
						iMaze[i].InitBackward = NormalBoundHallBox.InitForward;
						iMaze[i].InitLeft = NormalBoundHallBox.InitRight;
						iMaze[i].InitRight = NormalBoundHallBox.InitLeft;
						break;
					case 2:
						iMaze[i].InitForward = NormalBoundHallBox.InitRight;
						iMaze[i].InitBackward = NormalBoundHallBox.InitLeft;
						iMaze[i].InitLeft = NormalBoundHallBox.InitForward;
						iMaze[i].InitRight = NormalBoundHallBox.InitBackward;
						break;
					default:
						break;
				}
			}
		}

		if (Tricks[0] != null || Tricks[1] != null || Tricks[2] != null)
		{
			Transform TrickGO = go.transform.Find("Tricks");
			if (TrickGO != null)
			{
				for (int i = 0; i < TrickGO.childCount; i++)
				{
					Transform tgo = TrickGO.transform.GetChild(i);
					if (Tricks[0] != null && tgo.name == "TrickLeft")
					{
						CinematicManager cm = tgo.GetComponent<CinematicManager>();
						if (cm != null)
							cm.CinematicName = Tricks[0];
					}
					else if (Tricks[1] != null && tgo.name == "TrickCenter")
					{
						CinematicManager cm = tgo.GetComponent<CinematicManager>();
						if (cm != null)
							cm.CinematicName = Tricks[1];
					}
					else if (Tricks[2] != null && tgo.name == "TrickRight")
					{
						CinematicManager cm = tgo.GetComponent<CinematicManager>();
						if (cm != null)
							cm.CinematicName = Tricks[2];
					}
				}
			}
		}

		if (go == null)
			yield break;


		//Добавляем в инициализированную часть
		GenMaze.MazeInitElements.Add(this);
		Enabled = true;
		// Инициализация объектов в данном блоке
		go.GetComponent<MazeElementTracker>().StartCoroutine(AsyncLoadObjects(ObjList));

		_lastInitMazeElement = this;
	}

	IEnumerator AsyncLoadObjects(List<MazeObj> elements)
	{
		// Polls for the player once per frame and caches it in a static field shared by every
		// cell.
		while (_player == null)
		{
			_player = PlayerMotor.Get;

			yield return null;
		}

		_playerMotor = _player.GetComponent<PlayerMotor>();

		// Then waits three more frames, and until the player is active, before creating any
		// objects.
		if (_player != null)
		{
			yield return null;
			yield return null;
			yield return null;
		}

		while(!_player.activeInHierarchy)
			yield return null;

		// Initialises only objects that are not yet enabled, one per frame, setting the parent
		// cell first.
		for (int i = 0; i < elements.Count; ++i)
		{
			var tmp = elements[i];
			if (!tmp.Enabled)
			{
				tmp.ParentMazeElement = this;
				tmp.InitObj();
			}

			yield return null;
		}
	}

	public void DeInitElement(bool isForce = false)
	{
		// Forced removal completes in the same frame: every object is deinitialised, the instance
		// goes back to the pool and the cell is unregistered.
		if (isForce )
		{
			for (int i = 0; i < this.ObjList.Count; i++)
			{
				MazeObj mo = this.ObjList[i];
				mo.DeInitObj(isForce);
			}
			GameObject tmpgo = go;
			go = null;
			LevelResourcePool.HidePrefab(tmpgo);
			
			Enabled = false;
			GenMaze.MazeInitElements.Remove(this);
			return;
		}

		if (isForce || go == null)
			return;

		// Otherwise, when an instance exists, stops the tracker's coroutines, including any object
		// loading, and unloads over later frames.
		MazeElementTracker tracker = go.GetComponent<MazeElementTracker>();
		tracker.StopAllCoroutines();
		tracker.StartCoroutine(AsyncUnloadObjects(ObjList));
	}

	IEnumerator AsyncUnloadObjects(List<MazeObj> elements)
	{
		// Waits seven frames, then removes objects that still have an instance, one per frame,
		// before pooling the cell's prefab.
		for (int i = 0; i < 7;++i)
			yield return null;

		for (int i = 0; i < elements.Count; ++i)
		{
			var tmp = elements[i];
			if(tmp != null && tmp.go != null)
				tmp.DeInitObj(false);

			yield return null;
		}

		// Clears go before hiding the instance, so the cell no longer refers to it.
		GameObject tmpgo = go;
		go = null;
		LevelResourcePool.HidePrefab(tmpgo);


		Enabled = false;
		GenMaze.MazeInitElements.Remove(this);
	}

	/// <summary>
	/// Функция получения вектора по направлению
	/// </summary>
	/// <returns>
	/// The rotation. Вектор
	/// </returns>
	/// <param name='?'>
	/// Направление
	/// </param>
	public static Vector3 GetVectorDirection(int iDirection)
	{
		// Returns Euler angles holding the yaw for each facing index; callers also read .y
		// directly as the yaw in degrees. Indices 4 and 5, and any other value, give zero
		// rotation.
		switch (iDirection)
		{
		case 0:
			return new Vector3(0.0f,90.0f,0.0f);
		case 1:
			return new Vector3(0.0f,270.0f,0.0f);
		case 2:
			return new Vector3(0.0f,0.0f,0.0f);
		case 3:
			return new Vector3(0.0f,180.0f,0.0f);
		case 4:
			return new Vector3(0.0f,0.0f,0.0f);
		case 5:
			return new Vector3(0.0f,0.0f,0.0f);
		default:
			return Vector3.zero;
		}
	}

	/// <summary>
	/// Copies this cell, turns it by iDirection degrees about the world origin and shifts it by
	/// iPosition. Example: position (4,0,8) with facing 0 and iDirection 90 gives (8,0,-4) with
	/// facing 3, and then iPosition is added. SubGroupId, Tricks, KeyID, neighbours and Enabled are
	/// not copied.
	/// </summary>
	public MazeElement Clone(MazePart mazePart, Vector3 iPosition, int iDirection, int iConstructIndex)
	{
		MazeElement maze = new MazeElement(null,
			this.MazeElementTypeString,
			this.GenMaze,
			this.Position,
			this.Direction,
			this.InitRadius,
			this.ElementSize);
		if (this.AvailableDirections != null)
		{
			// Creates a new list holding the same Directions entries, so a change to an entry
			// shows in both cells.
			maze.AvailableDirections = new List<Directions>(this.AvailableDirections);
		}
		// Needed because the constructor received the facing index as if it were degrees, and only
		// an index of 0 matches its switch.
		maze.Direction = this.Direction;
		maze.SkyBox = this.SkyBox;
		maze.SideView = this.SideView;
		maze.MazeElementName = this.MazeElementName;
		maze.PrefabId = this.PrefabId;
		maze.NormalBoundHallBox = this.NormalBoundHallBox;
		maze.mazePart = mazePart;
		maze.SettingId = this.SettingId;
		maze.ElementMaxDamage = this.ElementMaxDamage;
		maze.ElementMinDamage = this.ElementMinDamage;
		maze.HallGroupId = HallGroupId;
		maze.HallName = HallName;
		//Копируем список объектов
		for (int i = 0;i < this.ObjList.Count;i++)
		{
			MazeObj tmp_mo = this.ObjList[i];
			MazeObj mo = tmp_mo.Clone();
			maze.ObjList.Add(mo);
		}
		//Задаём позицию и положение с учётом поворота
		switch (iDirection)
		{
		case 90:
			//Позиция
			maze.Position = new Vector3(
				maze.Position.z,
				maze.Position.y,
				-maze.Position.x);
			//Директива
			switch (maze.Direction)
			{
			case 0:
				maze.Direction = 3;break;
			case 3:
				maze.Direction = 1;break;
			case 1:
				maze.Direction = 2;break;
			case 2:
				maze.Direction = 0;break;
			}break;
		case 270:
			//Позиция
			maze.Position = new Vector3(
				-maze.Position.z,
				maze.Position.y,
				maze.Position.x);
			//Директива
			switch (maze.Direction)
			{
			case 0:
				maze.Direction = 2;break;
			case 3:
				maze.Direction = 0;break;
			case 1:
				maze.Direction = 3;break;
			case 2:
				maze.Direction = 1;break;
			}break;
		case 180:
			//Позиция
			maze.Position = new Vector3(
				-maze.Position.x,
				maze.Position.y,
				-maze.Position.z);
			//Директива
			switch (maze.Direction)
			{
			case 0:
				maze.Direction = 1;break;
			case 3:
				maze.Direction = 2;break;
			case 1:
				maze.Direction = 0;break;
			case 2:
				maze.Direction = 3;break;
			}break;
		}

		maze.Position = maze.Position + iPosition;

		maze.ConstructIndex = iConstructIndex;

		return maze;
	}

}


/// <summary>
/// A MonoBehaviour attached to each spawned cell prefab that links it back to its MazeElement and
/// runs that cell's load and unload coroutines.
/// </summary>
public class MazeElementTracker : MonoBehaviour
{
	public MazeElement MElement;
}
