/*
 * Java observer proxy for the native overlay view that turns its callbacks into main-thread game
 * actions: show and hide toggle the screen fader, and user rewards credit player money locally.
 */
using UnityEngine;
using evbenia;
using evbenia.network;
using evbenia.threading;
using player;

public sealed class FunzayAndroidCallback : AndroidJavaProxy
{
	public FunzayAndroidCallback()
		: base("com.talritec.fzmobile.fzview.observer.FzObserver") 
	{
	}
	
	public void onEventsCountChange(int eventsCount)
	{
	}
	
	public void onHide()
	{
		// Proxy methods are invoked on a Java thread, so Unity objects are touched only inside
		// work queued through Loom.
		Loom.QueueOnMainThread( () =>
		{
			Debug.Log("FunzayAndroidCallback|onHide");
			ScreenManager.Get.giCenterFader.Hide();
		});
	}
	
	public void onOfferHide()
	{
		Loom.QueueOnMainThread( () =>
		{
			Debug.Log("FunzayAndroidCallback|onOfferHide");
			ScreenManager.Get.giCenterFader.Hide();
		});
	}
	
	public void onOfferShow()
	{
		Loom.QueueOnMainThread( () =>
		{
			Debug.Log("FunzayAndroidCallback|onOfferShow");
			ScreenManager.Get.giCenterFader.Show();
		});
	}
	
	public void onShow()
	{
		Loom.QueueOnMainThread( () =>
		{
			Debug.Log("FunzayAndroidCallback|onShow");
			ScreenManager.Get.giCenterFader.Show();
		});
	}
	
	public void onUserData(string data)
	{
	}
	
	public void onUserReward(string currency, int amount)
	{
		// Rewards are credited here only while the client reports offline. Currency "reals" maps
		// to REALS and any other name to GLORY, so ("gems", 5) adds 5 GLORY.
		if (LgAmfFatClient.Get.isOnline())
		{
			return;
		}

		Loom.QueueOnMainThread( () =>
		{
			MONEY_TYPE moneyType = currency.Equals("reals") ? MONEY_TYPE.REALS : MONEY_TYPE.GLORY;
			PlayerMoney.Get.AddMoneyTyped((int)moneyType, amount, false);
			EventManager.Get.FireEvent(EventId.PlayerMoneyUpdatedLocally);

			EventManager.Get.CommitSyncEvents();
		});
	}
}
