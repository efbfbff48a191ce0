/*
 * Wraps the current user record from UserStorage with flag checks and setters, an integrity hash,
 * profile lookups, player renaming and random bot names. Every read goes through playerData, so it
 * always sees whichever UserData object UserStorage holds as current. Each setter changes the
 * record and then saves it at once. The instance is created lazily on first access to Get.
 */
using evbenia;
using player;
using evbenia.integrations;
using Network.SocCommand;
using evbenia.network;
using UnityEngine;

namespace player
{
    public sealed class Player
    {
        #region Construct

        private Player() {}

        /// <summary>
        /// Stays null until the first read of Get; the private constructor leaves Get as the only
        /// way to get an instance.
        /// </summary>
        private static Player _instance = null;

        public static Player Get
        {
            get
            {
                if (_instance == null)
                {
                    _instance = new Player();
                }
                return _instance;
            }
        }

        #endregion

        #region GetUserData

        /// <summary>
        /// Nothing is cached here: each read goes back to UserStorage.Get.currentUser, so a change
        /// of current user shows up right away.
        /// </summary>
        public UserData playerData
        {
            get { return UserStorage.Get.currentUser; }
        }

        /// <summary>
        /// With no argument this saves the current user, which is the path every flag setter below
        /// takes.
        /// </summary>
        public void save(UserData player = null)
        {
            if (player == null)
            {
                player = playerData;
            }
            UserStorage.Get.SaveObject(player);
        }

        #endregion

        #region GetUserBalls

        /// <summary>
        /// Replaces the whole bit mask at once, so flags not present in the argument are cleared.
        /// </summary>
        public void SetUserFlags(int flags)
        {
            playerData.flags = flags;
            save();
        }

        /// <summary>
        ///  Админ ли этот пользователь
        /// </summary>
        public bool IsAdmin
        {
            // A bit test against the FLGAS mask: with flags = 5 (admin plus social jail), 5 & 1 =
            // 1, so this is true.
            get { return ((playerData.flags & (int)FLGAS.FLAGS_ADMIN) != 0); }
        }

        public void SetAdmin(bool isSet)
        {
            if (isSet)
            {
                playerData.flags |= (int)FLGAS.FLAGS_ADMIN;
            }
            else
            {
                // Clears only the admin bit and keeps the others: with flags = 5, 5 & ~1 = 4, so
                // the social jail bit stays set.
                playerData.flags &= ~(int)FLGAS.FLAGS_ADMIN;
            }
            save();
        }

        /// <summary>
        ///  Платил ли игрок...
        /// </summary>
        public bool IsPaying
        {
            get { return ((playerData.flags & (int)FLGAS.FLAGS_PAYING) != 0); }
        }

        public void SetPaying()
        {
            playerData.flags |= (int)FLGAS.FLAGS_PAYING;
            save();
        }

        /// <summary>
        /// Пользователь заблокирован в социальных функциях
        /// </summary>
        public bool IsSocialBlock
        {
            get { return ((playerData.flags & (int)FLGAS.FLAGS_SOCIAL_JAIL) != 0); }
        }

        public void SetSocialBlock()
        {
            playerData.flags |= (int)FLGAS.FLAGS_SOCIAL_JAIL;
            save();
        }

        /// <summary>
        /// Пользователь забанен
        /// </summary>
        public bool IsFullBlock
        {
            get { return ((playerData.flags & (int)FLGAS.FLAGS_JAIL) != 0); }
        }

        /// <summary>
        /// Sets the jail bit and, unless the event type is NETWORK_CHEAT_NONE, passes the event
        /// type to OfflineNetworkEventManager.SetCheat.
        /// </summary>
        public void SetFullBlock( NETWORK_CHEAT_EVENTS typeEvent  )
        {
            // Returning when the bit is already set means repeat calls neither save again nor
            // report the event a second time.
            if ( IsFullBlock) return;

            playerData.flags |= ( int )FLGAS.FLAGS_JAIL;
            save();

            if (typeEvent != NETWORK_CHEAT_EVENTS.NETWORK_CHEAT_NONE)
            {
                OfflineNetworkEventManager.Get.SetCheat(typeEvent);
            }
        }

        /// <summary>
        /// Single-bit values, so any mix of them fits in one int and each is tested on its own with
        /// &amp;.
        /// </summary>
        public enum FLGAS
        {
            FLAGS_ADMIN = 1,
            FLAGS_PAYING = 2,
            FLAGS_SOCIAL_JAIL = 4,
            FLAGS_JAIL = 8
        };

        #endregion

		#region GetUserHash

		/// <summary>
		/// Builds an MD5 hash of the device udid, the user id and the social id string, in that
		/// order. It can also store that hash and refresh the copies kept in SharedSettings.
		/// </summary>
		public string getHashUserData(bool isRecreated)			/* Get Hash для защиты целостности данных пользователя */ 
		{
			UserData userData 	= playerData;
			string snUserId 	= string.Empty;
			int uId 			= userData.userID;
			string str = GameInfo.Get.udid + uId.ToString() + snUserId;
			Debug.Log("Create hash from string(deviceId+uId+snUid)");
			str = EncryptionHelper.Get.Md5Sum(str);
			Debug.Log("Created hash");

			// Only a recreate writes the hash to user settings; otherwise the hash is computed and
			// returned without being stored.
			if ( isRecreated )
			{
				UserSettingsStorage.Get.setString(USER_SETTING.USER_HASH_PARAMS, str);
			}
		
			/*  SharedSetting, save object */
			string uid = SharedSettings.Get.getValue<string>("uid", null);
			string udid = SharedSettings.Get.getValue<string>("udid", null);
			string udid2 = SharedSettings.Get.getValue<string>("udid2", null);

			// The shared values are rewritten on recreate, or whenever any one of the three is
			// missing.
			if ( isRecreated || uid == null || udid == null || udid2 == null)
			{
				SharedSettings.Get.setValue("uid", uId.ToString(), false);
				SharedSettings.Get.setValue("udid", GameInfo.Get.udid, false);
				// The parts are joined in a different order from the returned hash, user id then
				// udid then the crash host URL, so udid2 differs from str even for the same user.
				udid2 = EncryptionHelper.Get.Md5Sum(uId.ToString() + GameInfo.Get.udid + DRNetworkClient.URL_CRASH_HOST);
				SharedSettings.Get.setValue("udid2", udid2, true);/* save the "true" params only here */
			}
			return str;
		}

		#endregion

		/// <summary>
		/// Returns 0 when no current user is loaded, so callers can use it before login without a
		/// null check.
		/// </summary>
		public int GetUserLevel()
		{
			if (UserStorage.Get.currentUser == null)
				return 0;

			return UserStorage.Get.currentUser.userLevel;
		}

		public int GetUserId()
		{
			if( UserStorage.Get.currentUser == null)
				return 0;
			
			return UserStorage.Get.currentUser.userID;
		}

        const int MinLengthPlayerName = 4;

        /// <summary>
        /// Returns false and changes nothing for a null or empty name, a name equal to the current
        /// one, or one shorter than MinLengthPlayerName. For example "Ace" is 3 characters and is
        /// rejected.
        /// </summary>
        private bool ChangePlayerName(string name)
        {
            if (UserStorage.Get.currentUser.userName == name || string.IsNullOrEmpty(name))
            {
                return false;
            }

            if (name.Length < MinLengthPlayerName)
            {
                return false;
            }

            // The new name is saved locally and marked for PvP before the update command runs. The
            // USER_NAME_CHANGED event is then fired and committed.
            UserStorage.Get.currentUser.userName = name;
            UserStorage.Get.currentUser.isNameChangeForPvP = true;
            UserStorage.Get.SaveObject(UserStorage.Get.currentUser);

            var updateInfo = new OfflineCmdUserUpdateInfo(name, 0);
            updateInfo.run();

            EventManager.Get.FireEvent(EngineEvent.USER_NAME_CHANGED);
            EventManager.Get.CommitSyncEvents();
            return true;
        }

        /// <summary>
        /// Reports false when there is no current user, instead of throwing.
        /// </summary>
        public bool IsNamePlayerChangeForPvP()
        {
            if (UserStorage.Get.currentUser == null) return false;

            return UserStorage.Get.currentUser.isNameChangeForPvP;
        }

        public bool TryChangePlayerName(UIInput inputBox)
        {
            bool result = ChangePlayerName(inputBox.value);

            // On failure the input box goes back to the stored name and an error window is shown,
            // so the field never shows a rejected name.
            if (!result)
            {
                inputBox.value = UserStorage.Get.currentUser.userName;
                InfoWindow.Show(LocalizationStorage.text("main_map_screen.pvp"), LocalizationStorage.text("Enter_name_pvp.error"));
                return false;
            }
            return true;
        }

        string[] _namesForPvPBot =
        {
            "Runner2041",
            "ShadowPathLord",
            "StOrMeR",
            "NightFlare",
            "Ace",
            "IronLeafer",
            "QKStepper",
            "NOMADIC",
            "Zettt",
            "blaze27",
            "Pebble",
            "ORBIT77"
        };

        public string GetRandomNameForPvPBot()
        {
            // The int overload of Random.Range excludes its upper bound, so the index runs from 0
            // to 11 over the 12 names.
            int randomIndex = UnityEngine.Random.Range(0, _namesForPvPBot.Length);
            return _namesForPvPBot[randomIndex];
        }
    }
}
