/*
 * Talisman pickups that each turn a collected bonus into buffs on the player's buff container,
 * then fire a BonusTalisman event with the bonus type, commit sync events and, except for
 * Multiple, show a localized text. Durations are read as invariant-culture floats from the
 * object's storage record, with a default when parsing fails or no tracker exists.
 */
using System.Globalization;
using UnityEngine;
using evbenia;

public class EagleBonus : Bonus 
{
	protected override void Enter(PlayerBuffsContainer playerBuffs)
	{
		float time;
		// Without a tracker the duration is 5 seconds; a Duration such as "7.5" parses to 7.5
		// whatever the device locale, and anything unparsable also gives 5.
		if (MObjTracker == null) time = 5;
		else
		{
			var td = ObjectsStorage.Get.GetObjectById(MObjTracker.MObj.ObjectId);
			if (!float.TryParse(td.Duration, NumberStyles.Float, CultureInfo.InvariantCulture, out time)) time = 5;
		}
		var gm = GameManager.Get;
		// The speed change is forced negative, e.g. SpeedForEagle 8 gives -8, and -5 without a
		// GameManager.
		float increment = gm == null ? -5f : gm.SpeedForEagle;
		if (increment > 0) increment *= -1;
		// All four buffs get the same duration and the Eagle source.
		PlayerMotor.Get.GetComponent<PlayerMotor>().ModelView = PlayerMotor.ModelViewType.Eagle;
		var incSpeed = new IncreaserSpeed(time, increment, BuffType.Cooldown);
		incSpeed.Source = Buff.BuffSource.Eagle;
		playerBuffs.AddBuff(incSpeed);
		var invul = new Invulnerability(false,time, BuffType.Cooldown);
		invul.Source = Buff.BuffSource.Eagle;
		playerBuffs.AddBuff(invul);
		// Magnet strength is twice the size of the speed change, e.g. -8 gives 16, with radius 10.
		var magnet = new Magnet(time, Mathf.Abs(increment) * 2, 10f, BuffType.Cooldown);
		magnet.Source = Buff.BuffSource.Eagle;
		playerBuffs.AddBuff(magnet);
		var eagle = new EagleBuff(time, BuffType.Cooldown, increment);
		eagle.Source = Buff.BuffSource.Eagle;
		playerBuffs.AddBuff(eagle);
		_eventData.Data = BonusType.Eagle;
		EventManager.Get.FireEvent(EngineEvent.BonusTalisman, _eventData);
		EventManager.Get.CommitSyncEvents();

		ScreenManager.Get.runModeScreen.ShowTrickText(LocalizationStorage.text("Bonus.Eagle"));
	}
	
	/// <summary>
	/// Cancellation is requested by type only, with no source given.
	/// </summary>
	public static void RemoveEagleBones()
	{
		PlayerBuffsContainer.get.ForceCancelBuffByType(typeof(IncreaserSpeed));
		PlayerBuffsContainer.get.ForceCancelBuffByType(typeof(Invulnerability));
		PlayerBuffsContainer.get.ForceCancelBuffByType(typeof(Magnet));
		PlayerBuffsContainer.get.ForceCancelBuffByType(typeof(EagleBuff));
	}
}

public class InvulnerabilityBonus : Bonus 
{
	protected override void Enter(PlayerBuffsContainer playerBuffs)
	{
		float time;
		if (MObjTracker == null) time = 5;
		else
		{
			var td = ObjectsStorage.Get.GetObjectById(MObjTracker.MObj.ObjectId);
			if (!float.TryParse(td.Duration, NumberStyles.Float, CultureInfo.InvariantCulture, out time)) time = 5;
		}
		// Same 5-second default as Eagle; the first Invulnerability argument is true here, while
		// Eagle passes false.
		playerBuffs.AddBuff(new Invulnerability(true, time, BuffType.Cooldown));
		
		_eventData.Data = BonusType.Invulnerability;
		EventManager.Get.FireEvent(EngineEvent.BonusTalisman, _eventData);
		EventManager.Get.CommitSyncEvents();
		ScreenManager.Get.runModeScreen.ShowTrickText(LocalizationStorage.text("Bonus.Invulnerability"));
	}
}

public class KeyBonus : Bonus 
{
	/// <summary>
	/// Passed to the Key buff; GateOpen opens gates whose Value equals a held Key's ID.
	/// </summary>
	public int keyID = 0;
	public bool hint = false;
	private MazeObj _mazeObj;

	protected override void Enter(PlayerBuffsContainer playerBuffs)
	{
		playerBuffs.AddBuff(new Key(keyID, hint));
		_eventData.Data = BonusType.Key;
		EventManager.Get.FireEvent(EngineEvent.BonusTalisman, _eventData);
		EventManager.Get.CommitSyncEvents();
		ScreenManager.Get.runModeScreen.ShowTrickText(LocalizationStorage.text("Bonus.Key"));
		// The hint path search needs _mazeObj, which only OnObjectActivate sets, so activation
		// must come before pickup.
		if (hint)
		{
			GameManager.Get.GetComponent<MazeGenerator>().searchPathToGate(_mazeObj.ParentMazeElement,keyID);
			CameraController.Get.arrow.InitTarget(keyID);
		}
	}
		
	private void OnObjectActivate()
	{
		_mazeObj = transform.parent.GetComponent<MazeObjTracker>().MObj;
	}

}

public class MagnetBonus : Bonus 
{
	public int Radius = 0;

	protected override void Enter(PlayerBuffsContainer playerBuffs)
	{
		float time;
		if (MObjTracker == null) time = 5;
		else
		{
			var td = ObjectsStorage.Get.GetObjectById(MObjTracker.MObj.ObjectId);
			if (!float.TryParse(td.Duration, NumberStyles.Float, CultureInfo.InvariantCulture, out time)) time = 5;
		}
		// Strength is fixed at 5; Radius stays 0 unless set in the inspector.
		playerBuffs.AddBuff(new Magnet(time, 5, Radius, BuffType.Cooldown));

		_eventData.Data = BonusType.Magnet;
		EventManager.Get.FireEvent(EngineEvent.BonusTalisman, _eventData);
		EventManager.Get.CommitSyncEvents();
		ScreenManager.Get.runModeScreen.ShowTrickText(LocalizationStorage.text("Bonus.Magnet"));
	}
}

public class MultipleBonus : Bonus 
{
	public int Multiple;

	protected override void Enter(PlayerBuffsContainer PlayerBuffs)
	{
		// Requires MObjTracker, with a fallback only for an unparsable Duration; no trick text is
		// shown.
		var tds = ObjectsStorage.Get.GetObjectById(MObjTracker.MObj.ObjectId);
		float time;
		if (!float.TryParse(tds.Duration, NumberStyles.Float, CultureInfo.InvariantCulture, out time)) time = 5;
		PlayerBuffs.AddBuff(new Multiple(time, Multiple, BuffType.Cooldown));
		
		_eventData.Data = BonusType.Multiple;
		EventManager.Get.FireEvent(EngineEvent.BonusTalisman, _eventData);
		EventManager.Get.CommitSyncEvents();
	}
}

public class ShieldBonus : Bonus 
{
	public int Armor;

	protected override void Enter(PlayerBuffsContainer PlayerBuffs)
	{
		float time;
		// Shields default to 8 seconds instead of 5.
		if (MObjTracker == null) time = 8;
		else
		{
			var td = ObjectsStorage.Get.GetObjectById(MObjTracker.MObj.ObjectId);
			if (!float.TryParse(td.Duration, NumberStyles.Float, CultureInfo.InvariantCulture, out time)) time = 8;
		}
		PlayerBuffs.AddBuff(new Shield(Armor, time, BuffType.Cooldown));
		
		_eventData.Data = BonusType.Shield;
		EventManager.Get.FireEvent(EngineEvent.BonusTalisman, _eventData);
		EventManager.Get.CommitSyncEvents();
		ScreenManager.Get.runModeScreen.ShowTrickText(LocalizationStorage.text("Bonus.Shield"));
	}
}
