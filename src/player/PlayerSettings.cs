/*
 * Reads and writes the player's settings as integers in UserSettingsStorage, and reads game-wide
 * parameters from SettingsStorage. Flags are stored as 1 or 0 and read as true for any nonzero
 * value; volumes are stored as whole percentages. While the user storage is absent, the properties
 * return fixed defaults and their setters change nothing. The setters for sound, music and the
 * mask also push the change out at once, to AudioManager or as an event.
 */
using UnityEngine;
using System;
using System.Globalization;

using evbenia;

namespace player
{
	public class PlayerSettings
	{
		public PlayerSettings()
		{
		}
		
		/// <summary>
		/// Storing the flag and muting or unmuting the music happen together in the setter, so the
		/// saved value and the playing state change in the same call.
		/// </summary>
		static public bool IsMusicOn
		{
			get
			{
				if (UserSettingsStorage.Get != null)
				{
					return (UserSettingsStorage.Get.getInt(USER_SETTING.SETTINGS_MUSIC) == 0) ? false : true;
				}
				
				return true;
			}

			set
			{
				if (UserSettingsStorage.Get != null)
				{
					UserSettingsStorage.Get.setInt(USER_SETTING.SETTINGS_MUSIC, (value ? 1 : 0));
					if (value)
						AudioManager.SetMusicMute(false);
					else
						AudioManager.SetMusicMute(true);
				}
			}
		}
		
		static public bool IsSoundOn
		{
			get
			{
				if (UserSettingsStorage.Get != null)
				{
					return (UserSettingsStorage.Get.getInt(USER_SETTING.SETTINGS_SOUND) == 0) ? false : true;
				}
				
				return true;
			}

			set
			{
				if (UserSettingsStorage.Get != null)
				{
					UserSettingsStorage.Get.setInt(USER_SETTING.SETTINGS_SOUND, (value ? 1 : 0));
					if (value)
						AudioManager.SetSoundMute(false);
					else
						AudioManager.SetSoundMute(true);
				}
			}
		}

		/// <summary>
		/// Stored as a truncated int percentage: 0.755 is saved as 75 and reads back as 0.75. The
		/// setter passes the unrounded value to AudioManager, so the live volume can differ
		/// slightly from what is read later.
		/// </summary>
		static public float SoundVolume
		{
			get
			{
				if (UserSettingsStorage.Get != null)
				{
					return ((float)UserSettingsStorage.Get.getInt(USER_SETTING.SETTINGS_SOUND_VOLUME)) / 100.0f;
				}
				
				return 1.0f;
			}

			set
			{
				if (UserSettingsStorage.Get != null)
				{
					UserSettingsStorage.Get.setInt(USER_SETTING.SETTINGS_SOUND_VOLUME, (int)(value * 100.0f));
					AudioManager.SetSoundVolume(value);
				}
			}
		}

		static public float MusicVolume
		{
			get
			{
				if (UserSettingsStorage.Get != null)
				{
					return ((float)UserSettingsStorage.Get.getInt(USER_SETTING.SETTINGS_MUSIC_VOLUME)) / 100.0f;
				}
				
				return 1.0f;
			}

			set
			{
				if (UserSettingsStorage.Get != null)
				{
					UserSettingsStorage.Get.setInt(USER_SETTING.SETTINGS_MUSIC_VOLUME, (int)(value * 100.0f));
					AudioManager.SetMusicVolume(value);
				}
			}
		}

		/// <summary>
		/// After storing, the setter fires BUBBLE_MASK_CHANGE and then commits the queued sync
		/// events.
		/// </summary>
		static public bool IsMaskOn
		{
			get
			{
				if (UserSettingsStorage.Get != null)
				{
					return (UserSettingsStorage.Get.getInt(USER_SETTING.SETTINGS_MASK) == 0) ? false : true;
				}
				
				return true;
			}
			set
			{
				if (UserSettingsStorage.Get != null)
				{
					UserSettingsStorage.Get.setInt(USER_SETTING.SETTINGS_MASK, (value ? 1 : 0));
					EventManager.Get.FireEvent(EngineEvent.BUBBLE_MASK_CHANGE);
					EventManager.Get.CommitSyncEvents();
				}
			}
		}

		static public bool IsBloodOn
		{
			get
			{
				if (UserSettingsStorage.Get != null)
				{
					return (UserSettingsStorage.Get.getInt(USER_SETTING.SETTINGS_BLOOD) == 0) ? false : true;
				}
				
				return true;
			}

			set
			{
				if (UserSettingsStorage.Get != null)
				{
					UserSettingsStorage.Get.setInt(USER_SETTING.SETTINGS_BLOOD, (value ? 1 : 0));
				}
			}
		}

		static public bool IsScoreOn
		{
			get
			{
				if (UserSettingsStorage.Get != null)
				{
					return (UserSettingsStorage.Get.getInt(USER_SETTING.SETTINGS_SCORE) == 0) ? false : true;
				}
				
				return true;
			}

			set
			{
				if (UserSettingsStorage.Get != null)
				{
					UserSettingsStorage.Get.setInt(USER_SETTING.SETTINGS_SCORE, (value ? 1 : 0));
				}
			}
		}

		static public bool IsFullscreen
		{
			get
			{
				if (UserSettingsStorage.Get != null)
				{
					return (UserSettingsStorage.Get.getInt(USER_SETTING.SETTINGS_FULLSCREEN) == 0) ? false : true;
				}
				
				return true;
			}

			set
			{
				if (UserSettingsStorage.Get != null)
				{
					UserSettingsStorage.Get.setInt(USER_SETTING.SETTINGS_FULLSCREEN, (value ? 1 : 0));
				}
			}
		}

		/// <summary>
		/// Defaults to false without storage, unlike the display flags above, which default to
		/// true; the first-time flags below also default to false.
		/// </summary>
		static public bool IsDisableEnemyHints
		{
			get
			{
				if (UserSettingsStorage.Get != null)
				{
					return (UserSettingsStorage.Get.getInt(USER_SETTING.DISABLE_ENEMY_HINTS) == 0) ? false : true;
				}
				
				return false;
			}

			set
			{
				if (UserSettingsStorage.Get != null)
				{
					UserSettingsStorage.Get.setInt(USER_SETTING.DISABLE_ENEMY_HINTS, (value ? 1 : 0));
				}
			}
		}
		
		static public bool isFirstSetFullEnergy
		{
			get
			{
				if (UserSettingsStorage.Get != null)
				{
					return (UserSettingsStorage.Get.getInt(USER_SETTING.FIRST_SET_FULL_ENERGY) == 0) ? false : true;
				}
				return false;
			}
			
			set
			{
				if (UserSettingsStorage.Get != null)
				{
					UserSettingsStorage.Get.setInt(USER_SETTING.FIRST_SET_FULL_ENERGY, (value ? 1 : 0));
				}
			}
		}
		
		static public bool isFirstCutMaxGradeEquipment
		{
			get
			{
				if (UserSettingsStorage.Get != null)
				{
					return (UserSettingsStorage.Get.getInt(USER_SETTING.FIRST_CUT_MAX_GRADE_EQUIPMENT) == 0) ? false : true;
				}
				return false;
			}
			
			set
			{
				if (UserSettingsStorage.Get != null)
				{
					UserSettingsStorage.Get.setInt(USER_SETTING.FIRST_CUT_MAX_GRADE_EQUIPMENT, (value ? 1 : 0));
				}
			}
		}
		static public bool isFirstApplyAutoBuyHelpEnemyAttack
		{
			get
			{
				if (UserSettingsStorage.Get != null)
				{
					return (UserSettingsStorage.Get.getInt(USER_SETTING.FIRST_APPLY_AUTO_BUY_ENEMY_ATTACK) == 0) ? false : true;
				}
				return false;
			}
			
			set
			{
				if (UserSettingsStorage.Get != null)
				{
					UserSettingsStorage.Get.setInt(USER_SETTING.FIRST_APPLY_AUTO_BUY_ENEMY_ATTACK, (value ? 1 : 0));
				}
			}
		}
		
		// Settings
		static public float GetFloatParamByName(string nameParam)
		{
			float valueDefine;
			string rawString = SettingsStorage.Get.getString(nameParam);
			// Commas become dots so "1,5" reads as 1.5 in any culture. A
			// missing or unparsable value returns 0.
			float.TryParse(rawString.Replace(",","."), NumberStyles.Float, CultureInfo.InvariantCulture, out valueDefine);
			return valueDefine;
		}
		
		// Settings
		static public int GetIntParamByName(string nameParam)
		{
			int valueDefine;
			string rawString = SettingsStorage.Get.getString(nameParam);
			// A missing or unparsable value leaves 0, because int.TryParse sets its out value to 0
			// on failure; no comma handling is done here.
			int.TryParse(rawString, out valueDefine);
			return valueDefine;
		}
		
		/// <summary>
		/// Builds one key per artikul, the AUTO_BUY_COMPLEX_BUFF name followed by an underscore and
		/// the id, so each buff's choice is stored separately.
		/// </summary>
		static string GetNameParamAutoBuyComplexBuff(int artikulId)
		{
			return string.Format("{0}_{1}", USER_SETTING.AUTO_BUY_COMPLEX_BUFF, artikulId);
		}
		
		/// <summary>
		/// Unlike the properties, this method and the ones below call the storages without a null
		/// check, so the storage must already exist.
		/// </summary>
		static public void SetModeAutoBuyComplexBuff(int artikulId, bool enabled)
		{
			string nameParam = GetNameParamAutoBuyComplexBuff(artikulId);
			var valueParam = ((enabled) ? 1 : 0);
			UserSettingsStorage.Get.setInt(nameParam, valueParam);
		}
		
		static public bool IsNeedComplexBuffAutoBuy(int artikulId)
		{
			string nameParam = GetNameParamAutoBuyComplexBuff(artikulId);
			string rawString = UserSettingsStorage.Get.getString(nameParam);
			// An empty stored string means the key was never set, which reads as off; otherwise
			// only a stored 1 counts as on.
			if (rawString == string.Empty)
				return false;
			
			return (UserSettingsStorage.Get.getInt(nameParam) == 1);
		}
		
		/// <summary>
		/// PvP costs 0 until the house tutorial is marked complete; after that the cost comes from
		/// the game setting PVP_COST.
		/// </summary>
		static public int GetPvpCost()
		{
			if (UserSettingsStorage.Get.getInt(USER_SETTING.PLAYER_HOUSE_TUTORIAL_COMPLETE) > 0)
				return SettingsStorage.Get.getInt(SETTING.PVP_COST);
			
			return 0;
		}
	}
}
