/*
 * Raises the player's level once experience maps to a higher level, through a singleton created on
 * first access. levelUP steps one level at a time, applying bonuses, then saves the player, shows
 * the level-up window and fires events.
 */
using evbenia;
using evbenia.Bonuses;
using evbenia.network;

namespace player
{
	public sealed class PlayerLevelup
	{

		public bool isReceived;
		private PlayerLevelup()
		{


		}

		private static PlayerLevelup _instance = null;
		public static PlayerLevelup Get
		{
			get
			{
				if (_instance == null)
				{
					_instance = new PlayerLevelup();
				}
				return _instance;
			}
		}

		/// <summary>
		/// Returns false and leaves isReceived false when the level for the given experience is no
		/// higher than the current one.
		/// </summary>
		public bool levelUP(int exp)
		{

			isReceived = false;
			UserData userData = Player.Get.playerData;

			int level = LevelStorage.Get.levelForExp(exp);
			if (userData.userLevel >= level)
			{
				return false;
			}

			isReceived = true;
			// Each pass grants the common bonus, then the bonus for the new level, and resets
			// energy uptime. Moving from level 3 to 5 takes two passes, for levels 4 and 5.
			while (level > userData.userLevel)
			{
				CommandResult next = new CommandResult();

				int common = SettingsStorage.Get.getInt(SETTING.LEVEL_COMMON_BONUS);
				if (common != 0)
				{
					next.add(BonusesStorage.Get.run(common));
				}

				++userData.userLevel;

				
				int id = LevelStorage.Get.levelBonus(userData.userLevel);
				if (id != 0)
				{
					next.add(BonusesStorage.Get.run(id));
				}

                next.apply(CommandResult.defaultApplyParams);

				// resetting energy
				PlayerSkills.Get.SetSkill("ENERGY_UPTIME", 0);

			}
			Player.Get.save(userData);

			LevelUpWindow.Show(null, LevelUpWindowState.TWO_BUTTONS);

            PlayerQuest.Instance.CheckAddNewUserQuest();

			EventManager.Get.FireEvent(EngineEvent.PLAYER_LEVEL_UP);
			EventManager.Get.FireEvent(EngineEvent.COMPLETE_MILESTONE);
			IntegrationEventLevelup.Get.level = userData.userLevel;
            IntegrationsManager.Get.SendEvent(IntegrationEventLevelup.Get);
			return true;
		}

	}
}
