/*
 * On pickup, adds a BulletTime buff built from Cooldown and SpeedFactor, fires BulletTimeActivated
 * carrying the bonus type, commits queued events, then shows a localized trick text.
 */
using evbenia;

public class BulletTimeBonus : Bonus 
{
	public float SpeedFactor;
	
	protected override void Enter(PlayerBuffsContainer playerModifiersContainer)
	{
		playerModifiersContainer.AddBuff(new BulletTime(Cooldown, SpeedFactor, BuffType.Cooldown));
		
		_eventData.Data = BonusType.BulletTime;
		EventManager.Get.FireEvent(EngineEvent.BulletTimeActivated, _eventData);
		EventManager.Get.CommitSyncEvents();
		
		ScreenManager.Get.runModeScreen.ShowTrickText(LocalizationStorage.text("Bonus.BulletTime"));
	}
}
