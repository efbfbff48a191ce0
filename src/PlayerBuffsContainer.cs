/*
 * Keeps the list of active buffs on the player object and sums their speed changes into
 * ComplexBuffSpeedChanged. AddBuff either stacks a new buff into an existing buff of the same
 * runtime type or appends it, and every add or removal recomputes that speed total. Update
 * advances Cooldown buffs by frame time and Distance buffs by meters run, then cancels those
 * flagged NeedRemove. AddComplexBuffByArtikulId reads an artikul's BONUS actions and turns each
 * into level buffs that share the artikul id as GroupId, so CancelComplexBuff and
 * IsComplexBuffWork can treat them as one group.
 */
using UnityEngine;
using System;
using System.Collections.Generic;
using player;

public class PlayerBuffsContainer : MonoBehaviour
{
	static private PlayerBuffsContainer _playerBuffsContainer = null;

	/// <summary>
	/// Lazily caches the component found on the PlayerMotor.Get object; while that object is
	/// missing it returns null and tries again on the next call.
	/// </summary>
	static public PlayerBuffsContainer get
	{
		get
		{
			if (_playerBuffsContainer == null)
			{
				GameObject playerMotorGo = PlayerMotor.Get;
				if (playerMotorGo == null)
				{
					return null;
				}

				_playerBuffsContainer = playerMotorGo.GetComponent<PlayerBuffsContainer>();
			}

			return _playerBuffsContainer;
		}
	}

	public float ComplexBuffSpeedChanged
	{
		get;
		private set;
	}

	private AudioPointer audioPointer = null;

	/// <summary>
	/// Set by CheckFirstCheckBuff and read by IsNeedCheckBuffEagle; only CanceAllBuffs sets it back
	/// to false.
	/// </summary>
	private bool _isFirstCheckEagleBuff = false;

	public List<Buff> buffs = new List<Buff>();

	void Start()
	{
		audioPointer = GetComponent<AudioPointer>();
	}

	/// <summary>
	/// Every EagleBuff is force-cancelled and removed whatever ntype is; buffs of exactly ntype are
	/// removed unless they are Level buffs. The --i after RemoveAt keeps the next element from
	/// being skipped.
	/// </summary>
	public void ForceCancelBuffByType(Type ntype)
	{
		for (int i = 0; i < buffs.Count; ++i)
		{
			EagleBuff eagleBuff = buffs[i] as EagleBuff;

			if (eagleBuff != null)
			{
				eagleBuff.ForceCancel();

				buffs.RemoveAt(i);
				--i;
			}
			else if (buffs[i].GetType() == ntype)
			{
				if (buffs[i].Type != BuffType.Level)
				{
					buffs[i].Cancel(false);
					buffs.RemoveAt(i);
					--i;
				}
			}
		}

		RecalculateBuffs();
	}

	/// <summary>
	/// Only the first buff with the same runtime type absorbs addBuff, and addBuff itself is never
	/// stored, so it gets no SoundController.
	/// </summary>
	private bool StackBuffs(Buff addBuff)
	{
		bool resultBool = false;

		for (int i = 0; i < buffs.Count; ++i)
		{
			var buff = buffs[i];
			if (buff.GetType() == addBuff.GetType())
			{
				buff.Stack(addBuff);
				buff.PlayerSound();

				RecalculateBuffs();
				
				resultBool = true;
				break;
			}
		}

		return resultBool;
	}

	public void AddBuff(Buff addBuff)
	{
		if (StackBuffs(addBuff))
		{
			return;
		}

		addBuff.SoundController = audioPointer;
		buffs.Add(addBuff);
		addBuff.PlayerSound();
		RecalculateBuffs();
	}

	private void CancelBuff(Buff buff)
	{
		buff.Reset();

		buffs.Remove(buff);

		RecalculateBuffs();
	}

	/// <summary>
	/// Returns the largest remaining TimeLife among Cooldown buffs of exactly this type, or 0 if
	/// there are none; two matches with 3 and 5 left give 5.
	/// </summary>
	public float GetTimeToEndBuffByType(Type modifierType)
	{
		float time = 0;
		for (int i = 0; i < buffs.Count; ++i)
		{
			if (buffs[i].GetType() != modifierType)
			{
				continue;
			}

			if (buffs[i].Type == BuffType.Cooldown)
			{
				time = Mathf.Max(time, buffs[i].TimeLife);
			}
		}
		return time;
	}

	public float GetTimeToEndBuffByModifierType(Buff.BuffSource buffSource)
	{
		float time = 0;
		for (int i = 0; i < buffs.Count; ++i)
		{
			if (buffs[i].Source != buffSource)
			{
				continue;
			}

			if (buffs[i].Type == BuffType.Cooldown)
			{
				time = Mathf.Max(time, buffs[i].TimeLife);
			}
		}
		return time;
	}

	public Buff GetBuff(Type modifierType)
	{
		for (int i = 0; i < buffs.Count; ++i)
		{
			Buff buff = buffs[i];
			if (buff.GetType() == modifierType)
			{
				return buff;
			}
		}

		return null;
	}

	public void CancelRageBuffs()
	{
		// Targets are collected first so that any changes Cancel makes to buffs do not disturb the
		// scan.
		List<Buff> buffsForCancel = new List<Buff>();
		for (int i = 0; i < buffs.Count; i++)
		{
			if (buffs[i].Source == Buff.BuffSource.Rage)
			{
				buffsForCancel.Add(buffs[i]);
			}
		}

		for (int i = 0; i < buffsForCancel.Count; i++)
		{
			buffsForCancel[i].Cancel(false);
		}
	}

	public bool CheckForKey(int keyID)
	{
		for (int i = 0; i < buffs.Count; ++i)
		{
			Buff buff = buffs[i];
			if (buff.GetType() == typeof(Key))
			{
				if (( buff as Key).ID == keyID)
				{
					return true;
				}
			}
		}

		return false;
	}

	public void RecalculateBuffs()
	{
		RecalculateSpeedValuesInBuff();
	}

	/// <summary>
	/// Sums every buff's speedChangeValue, so buffs of +1.5 and -0.5 give 1.0.
	/// </summary>
	private void RecalculateSpeedValuesInBuff()
	{
		ComplexBuffSpeedChanged = 0;

		for (int i = 0; i < buffs.Count; ++i)
		{
			ComplexBuffSpeedChanged += buffs[i].speedChangeValue;
		}
	}
	
	void Update()
	{
		for (int i = 0; i < buffs.Count; ++i)
		{
			// Level buffs have no lifetime to advance and skip the removal check entirely.
			if (buffs[i].Type == BuffType.Cooldown)
			{
				buffs[i].UpdateTimeLife(Time.deltaTime);
			}
			else if (buffs[i].Type == BuffType.Distance)
			{
				buffs[i].UpdateStateByRunningMeters();
			}
			else
			{
				continue;
			}

			// The index is checked again because the update calls above may have changed the list.
			if ((i < buffs.Count) && (buffs[i] != null))
			{
				if (buffs[i].NeedRemove)
				{
					CancelBuff(buffs[i]);
				}
			}
		}

		RecalculateSpeedValuesInBuff();
	}

	public void AddComplexBuffByArtikulId(int artikulId)
	{
		ArtikulData artikul = ArtikulsStorage.Get.artikul(artikulId);
		if (artikul == null)
		{
			return;
		}

		for (int i = 0; i < artikul.actions.Count; ++i)
		{
			ArtikulActionData data = artikul.actions[i];
			if (data.action == "BONUS")
			{
				BonusData bonus = BonusesStorage.Get.getBonus(data.intValue1);
				if (bonus == null)
				{
					continue;
				}
				// The artikul id becomes the GroupId of every buff this bonus creates.
				AddLevelBuff((LevelBuffType)bonus.type, artikulId);
			}
		}
	}

	private bool IsArtikulContaintBuff(int artikulId, LevelBuffType buffType)
	{
		ArtikulData artikul = ArtikulsStorage.Get.artikul(artikulId);
		if (artikul == null)
		{
			return false;
		}
		
		for (int i = 0; i < artikul.actions.Count; ++i)
		{
			ArtikulActionData data = artikul.actions[i];
			if (data.action == "BONUS")
			{
				BonusData bonus = BonusesStorage.Get.getBonus(data.intValue1);
				if (bonus == null)
				{
					continue;
				}

				if (bonus.type == (int)buffType)
				{
					return true;
				}
			}
		}

		return false;
	}

	public bool IsNeedCheckBuffEagle(int artikulId)
	{
		if (!IsArtikulContaintBuff(artikulId, LevelBuffType.EAGLE))
		{
			return false;
		}

		return _isFirstCheckEagleBuff;
	}

	public void CheckFirstCheckBuff(int artikulId, LevelBuffType buffType)
	{
		if (!IsArtikulContaintBuff(artikulId, buffType))
		{
			return;
		}

		_isFirstCheckEagleBuff = true;
	}

	/// <summary>
	/// Each case copies the stored PlayerSkills values into a new buff and then zeroes them, so a
	/// value is used by only one buff.
	/// </summary>
	private void AddLevelBuff(LevelBuffType typeBuff, int groupId)
	{
		Buff buff = null;
		switch (typeBuff)
		{
			case LevelBuffType.ADD_ABSORB_DAMAGE:
				buff = new Shield(PlayerSkills.Get.absorbDamage, 0, BuffType.Level);
				buff.GroupId = groupId;
				AddBuff(buff);
				PlayerSkills.Get.absorbDamage = 0;
				break;

			case LevelBuffType.ADD_INVULNERABILITY:
				buff = new Invulnerability(PlayerSkills.Get.InvulnertabilityOnEffect > 0, PlayerSkills.Get.InvulnerabilityWorkDistance, BuffType.Distance);
				buff.GroupId = groupId;
				AddBuff(buff);

				PlayerSkills.Get.InvulnertabilityOnEffect = 0;
				PlayerSkills.Get.InvulnerabilityWorkDistance = 0;

				break;

			case LevelBuffType.DECREASER_MAX_PLAYER_SPEED:
				buff = new DecreaserMaxSpeed(PlayerSkills.Get.decreaserMaxPlayerSpeed, 0, BuffType.Level);
				buff.GroupId = groupId;
				AddBuff(buff);

				PlayerSkills.Get.decreaserMaxPlayerSpeed = 0;
				break;

			case LevelBuffType.EAGLE:
				// All four EAGLE buffs share groupId and EagleWorkDistance, so they run out
				// together and can be cancelled as one group.
				buff = new EagleBuff(PlayerSkills.Get.EagleWorkDistance, BuffType.Distance, PlayerSkills.Get.addToSpeedPlayer);
				buff.GroupId = groupId;

				AddBuff(buff);

				buff = new IncreaserSpeed(PlayerSkills.Get.EagleWorkDistance, PlayerSkills.Get.addToSpeedPlayer, BuffType.Distance);

				buff.GroupId = groupId;

				AddBuff(buff);

				buff = new Invulnerability(PlayerSkills.Get.InvulnertabilityOnEffect > 0, PlayerSkills.Get.EagleWorkDistance, BuffType.Distance);

				buff.GroupId = groupId;

				AddBuff(buff);

				buff = new Magnet(PlayerSkills.Get.EagleWorkDistance, PlayerSkills.Get.speedMagnet, PlayerSkills.Get.radiusMagnet, BuffType.Distance);

				buff.GroupId = groupId;

				AddBuff(buff);

				PlayerSkills.Get.EagleWorkDistance = 0;
				PlayerSkills.Get.durationEagle = 0;
				PlayerSkills.Get.addToSpeedPlayer = 0;
				PlayerSkills.Get.speedMagnet = 0;
				PlayerSkills.Get.radiusMagnet = 0;
				PlayerSkills.Get.InvulnertabilityOnEffect = 0;
				break;

			case LevelBuffType.INCREASER_DISTANCE_ADD_SPEED:
				buff = new DecreaserDistanceSpeed(PlayerSkills.Get.decreaserLevelIncrementSpeed, 0, BuffType.Level);
				buff.GroupId = groupId;

				AddBuff(buff);

				PlayerSkills.Get.decreaserLevelIncrementSpeed = 0;
				break;

			case LevelBuffType.INCREASER_MAX_HP:
				buff = new IncreaserMaxHitPoint(PlayerSkills.Get.increaserMaxHp, 0, BuffType.Level);
				buff.GroupId = groupId;

				AddBuff(buff);

				PlayerSkills.Get.increaserMaxHp = 0;
				break;

			case LevelBuffType.INCREASER_MAX_MANA:
				buff = new IncreaserMaxMana(PlayerSkills.Get.increaserMaxMana, 0, BuffType.Level);
				buff.GroupId = groupId;

				AddBuff(buff);

				PlayerSkills.Get.increaserMaxMana = 0;
				break;

			case LevelBuffType.MAGNET:
				buff = new Magnet(0, PlayerSkills.Get.speedMagnet, PlayerSkills.Get.radiusMagnet, BuffType.Level);
				buff.GroupId = groupId;

				AddBuff(buff);

				buff.StartEffect(BonusType.Magnet);

				PlayerSkills.Get.speedMagnet = 0;
				PlayerSkills.Get.radiusMagnet = 0;

				break;
			
			case LevelBuffType.ON_HELP_KILL_NORMAL_MOB:
				// Only adds the arrow buff if the skill value is positive.
				if (PlayerSkills.Get.OnEnemyHelpArrow > 0)
				{
					buff = new EnemyHelpArrowOn(0, BuffType.Level);
					buff.GroupId = groupId;
					AddBuff(buff);
				}
				break;

			case LevelBuffType.SET_RAGE_VALUE:
				// Adds straight to current rage and creates no buff.
				PlayerLevelInfo.Get.currentRage += PlayerSkills.Get.increaserRage;

				PlayerSkills.Get.increaserRage = 0;
				break;
		}
	}

	public void CanceAllBuffs()
	{
		// The increment clause leaves i unchanged, so each pass handles index 0 while CancelBuff
		// removes that buff from the list.
		for (int i = 0; i < buffs.Count; i--, i++)
		{
			buffs[i].Cancel(false);
			CancelBuff(buffs[i]);
		}
		_isFirstCheckEagleBuff = false;
	}

	public void CancelComplexBuff(int groupId)
	{	
		for (int i = 0; i < buffs.Count; ++i)
		{
			if (buffs[i].GroupId != groupId)
			{
				continue;
			}

			buffs[i].Cancel(false);
			CancelBuff(buffs[i]);
			// Steps back because CancelBuff removed the current element.
			--i;
		}	
	}

	public bool IsComplexBuffWork(int groupId)
	{
		for (int i = 0; i < buffs.Count; ++i)
		{
			if (buffs[i].GroupId != groupId)
			{
				continue;
			}

			return true;
		}

		return false;
	}
}
