/*
 * Buys shields and reacts to the server's answer. BuyShield shows a spinner and runs an offline
 * buy command. Init registers the shared instance as the listener for buy_shield replies, so it
 * must run before a reply can be handled. On success the spinner and the shop windows close; on
 * error the spinner closes and the reply's status may bring up an info window.
 */
using UnityEngine;
using System.Collections.Generic;
using Amf;

using evbenia;


namespace player
{
	class PlayerShields : evbenia.network.INetworkEvent
	{
		private static PlayerShields _instance = null;
		
		static public void BuyShield(int artikulId, int moneyType, int money)
		{
			OfflineCmdBuyShield cmdBuyShield = new OfflineCmdBuyShield(artikulId, moneyType, money);
			SpinnerWindow.ShowWindow(cmdBuyShield); // без этого ждать конца обработки не будем...
			cmdBuyShield.run();
		}
		
		static public void Init()
		{
			if (_instance == null)
			{
				_instance = new PlayerShields();
			}
			DRNetworkClient.Get.cmdReceiver.AddListener("buy_shield",_instance);
		}
		
		public void onCmdOk(string msg, Amf3Array data)
		{
			if (msg == "buy_shield")
			{
				if (SpinnerWindow.Get != null)
					SpinnerWindow.Get.Hide();

				// The active window and the mini shop are closed only when both managers exist.
				if(WindowManager.Get != null && MiniShop.Get != null)
				{
					WindowManager.Get.HideActiveWindow();
					MiniShop.Get.Hide();
				}
			}
		}
		
		public void onCmdError(string msg, Amf3Array data)
		{
			if (msg == "buy_shield" && SpinnerWindow.Get != null)
				SpinnerWindow.Get.Hide();
			
			// status stays 0 when the error data carries no "status" entry.
			int status = 0;
			IDictionary<string, object> values = data.AssociativeArray;
			if (values.ContainsKey("status"))
				status = (int)values["status"];
			
			// Status 1008 shows the cheater_user_exlude_pvp message, except for
			// collect_money_floor errors.
			if (status == 1008 && msg != "collect_money_floor")
			{
				InfoWindow.Show(new InfoWindowParameters("cheater_user_exlude_pvp"));
			}
		}
	}
}
