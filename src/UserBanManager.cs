/*
 * Runs client-side cheat checks and keeps their state in UserSettingsStorage. ProcessCheckCheats
 * first full-blocks the player if the deploy manager is not initialised. Then, when offline, it
 * compares the clock with the last saved visit time and adds up any backward jumps. Finally it
 * shows the ban window if the player is full-blocked and the session is not valid.
 */
using evbenia;
using UnityEngine;
using player;

public static class USER_BAN_SETTINGS {
    // Число фактов проигрывания для блокировки Сервака.
	public static int TC_FACT_COUNT = 2;
	
	// Время в сек. для блокировки игры в Офлайне для игроков с платежами
	public static long TC_FULL_TIME_PAY     = 24 * 60 * 60;
	
	// Время в сек. для блокировки игры в Офлайне для игроков без платежей
	public static long TC_FULL_TIME_NO_PAY  = 48 * 60 * 60;
}


public class UserBanManager {
    #region singletone
	private static UserBanManager _instance;
	
	private UserBanManager() {}

	public static UserBanManager Get {
		get {
			if (_instance == null) _instance = new UserBanManager();
			return _instance;
		}
	}
	#endregion
	
    #region public methods
    public void ProcessCheckCheats() {
		// The order matters: CheckDeployBan may set the full block that CheckFullBan reads.
		CheckDeployBan();
		CheckTimeCheat();
		CheckFullBan();
	}
	
    #endregion
	


    #region methods
    private void CheckTimeCheat() {
		// Only offline runs are checked; online play neither updates LAST_VISIT_TIME nor counts
		// rollbacks.
		if (DRNetworkClient.Get.isOnline()) return;
		
        long currentTime         = GameInfo.Get.systemTime;				
		long lastVisitTime       = UserSettingsStorage.Get.getLong(USER_SETTING.LAST_VISIT_TIME);
		
		// Сохраняем текущее время
		UserSettingsStorage.Get.setLong(USER_SETTING.LAST_VISIT_TIME, currentTime);
		
		
		// A zero stored time means no earlier visit, so a new player only gets the time saved,
		// with no window check.
		if (lastVisitTime == 0) { 															// Для нового игрока пропускаем обработку.			
			return;
		} else if (!player.Player.Get.IsSocialBlock && lastVisitTime > currentTime) {		// Обрабатываем 'читы' со временем для игроков которым не блокировали соц панели по этой причине.			
			// Example: a last visit at 1000 and a current time of 400 add 600 seconds to the
			// running total.
			AddTimeCheat(lastVisitTime - currentTime);
			SetNeedsShowWindow(true);
		}
		
		ShowTimeCheatsWindow();		
	}
	
	private void ShowTimeCheatsWindow() {
		if (!isNeedShowWindow) return;
		// The flag is stored as 1 or 0 in user settings and cleared before showing, so each set
		// shows the window once.
		SetNeedsShowWindow(false);
		
		if (player.Player.Get.IsSocialBlock) {
			InfoWindow.Show(InfoWindowParameters.timeCheatBlockParameters);
		} else {
			InfoWindow.Show(InfoWindowParameters.timeCheatWarningParameters);
		}		
	}
	
	private void AddTimeCheat(long timeCheat) {
		// The allowed rollback total is 86400 seconds for paying players and 172800 for others.
		long fullBlockTime = player.Player.Get.IsPaying ? USER_BAN_SETTINGS.TC_FULL_TIME_PAY : USER_BAN_SETTINGS.TC_FULL_TIME_NO_PAY;
		bool isReset = false;
		
		long currentTimeCheat = UserSettingsStorage.Get.getLong( USER_SETTING.TIME_CHEATS_TIME );
		currentTimeCheat += timeCheat;		
		
		// Проверяем, не нужно ли заблокировать игру в Офлайне
		if (currentTimeCheat > fullBlockTime || isLimitTimeCheatCount) {
			OfflineNetworkEventManager.Get.SetCheat( NETWORK_CHEAT_EVENTS.USER_CHEAT_FLAG_TIME_CHEAT, currentTimeCheat );			
			player.Player.Get.SetSocialBlock();
			isReset = true;
			currentTimeCheat = 0;
		}		
		
		// Сохраняем кол-во фактов проигрывания.
		UserSettingsStorage.Get.setLong( USER_SETTING.TIME_CHEATS_TIME, currentTimeCheat );		
		AddTimeCheatCount(isReset);
	}
	
	private bool isLimitTimeCheatCount {
		get {
			return UserSettingsStorage.Get.getInt(USER_SETTING.TIME_CHEATS_COUNT) >= USER_BAN_SETTINGS.TC_FACT_COUNT;
		}
	}
	
	private void AddTimeCheatCount(bool reset = false) {
		int newCount = reset ? 0 : UserSettingsStorage.Get.getInt( USER_SETTING.TIME_CHEATS_COUNT ) + 1;
		UserSettingsStorage.Get.setInt( USER_SETTING.TIME_CHEATS_COUNT, newCount );
	}
	
	private bool isNeedShowWindow {
		get {
			return (UserSettingsStorage.Get.getInt(USER_SETTING.TIME_CHEATS_NEED_SHOW_WND) == 0) ? false : true;
		}
	}
	
	private void SetNeedsShowWindow(bool isNeed) {
		UserSettingsStorage.Get.setInt( USER_SETTING.TIME_CHEATS_NEED_SHOW_WND, isNeed ? 1 : 0 );		
	}
	
	private void CheckDeployBan() {
		// Block Deploy Mod
		Debug.LogWarning("Fixed cheating in deploy!!!");
		// An uninitialised deploy manager leads to a full block with the deploy break-in flag.
		if (!DRNetworkClient.Get.deployManager.IsInit1) {
			player.Player.Get.SetFullBlock( NETWORK_CHEAT_EVENTS.USER_CHEAT_FLAG_DEPLOY_BREAKIN );		
		}
	}
	
	#endregion
		
	private void CheckFullBan() {
		// Nothing is shown while the session is valid or the player is not full-blocked.
		if ( DRNetworkClient.Get.session.isValid || !player.Player.Get.IsFullBlock ) {
			return;
		}
		
		Debug.LogWarning("Block game is user banned, offline!");
		InfoWindow.Show( InfoWindowParameters.blockHashUserParameters );
	}
}
