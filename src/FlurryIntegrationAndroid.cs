/*
 * Android bridge that sends analytics events through static calls on a Java class. Init obtains
 * the class handle. Every other method does nothing until that handle exists; after that it logs
 * and calls LogEvent with an event name followed by alternating key and value strings.
 */
using UnityEngine;

public sealed class FlurryIntegrationAndroid : IFlurryIntegration
{
	private AndroidJavaClass _flurryIntegration;
	public FlurryIntegrationAndroid()
	{
	
	}
	
	public bool Init()
	{
		Debug.Log("FlurryIntegrationAndroid|Init");
		
		_flurryIntegration = new AndroidJavaClass("com.talritec.deviceinfo.FlurryIntegration");
		
		// Returns true unconditionally once the handle has been constructed.
		return true;
	}
	
	public void OnFirstRun()
	{
		if(_flurryIntegration == null)
		{
			return;
		}
		
		Debug.Log("FlurryIntegrationAndroid|OnFirstRun");
		
		_flurryIntegration.CallStatic("LogEvent", "first_run");
	}
	
	public void OnOtherRuns()
	{
		if(_flurryIntegration == null)
		{
			return;
		}
		
		Debug.Log("FlurryIntegrationAndroid|OnOtherRuns");
		
		_flurryIntegration.CallStatic("LogEvent", "start_game");
	}
	
	public void OnLevelUp(int level)
	{
		if(_flurryIntegration == null)
		{
			return;
		}
		
		string levelString = level.ToString();
		
		Debug.Log(string.Format("FlurryIntegrationAndroid|OnLevelUp. level={0}", levelString));
		
		// Numbers are sent as strings, so OnLevelUp(5) produces LogEvent("level_up", "level",
		// "5").
		_flurryIntegration.CallStatic("LogEvent", "level_up", "level", levelString);
	}
	
	public void OnTutorialStep(int tutorialId, int stepId, bool isFin)
	{
		if(_flurryIntegration == null)
		{
			return;
		}
		
		Debug.Log("FlurryIntegrationAndroid|OnTutorialStep");
		
		// The three pairs are id, step and fin. Booleans go through bool.ToString, so isFin
		// arrives on the Java side as "True" or "False".
		_flurryIntegration.CallStatic("LogEvent", "tutorial", "id", tutorialId.ToString(), "step", stepId.ToString(), "fin", isFin.ToString());
	}
	
	public void OnPay(string packageName, float price, int amount, bool isFirstPay)
	{
		if(_flurryIntegration == null)
		{
			return;
		}
		
		Debug.Log(string.Format("FlurryIntegrationAndroid|OnPay. packName={0}, price={1}, amount={2}, firtsPay={3}", packageName, price, amount, isFirstPay));
		
		// Four key/value pairs follow the event name, and price, amount and isFirstPay are all
		// converted to strings before the call.
		_flurryIntegration.CallStatic("LogEvent", "payment", "package_name", packageName, "price", price.ToString(), "amount", amount.ToString(), "first_pay", isFirstPay.ToString());
	}
	
	public void OnSocialNetworkConnect(string snName)
	{
		if(_flurryIntegration == null)
		{
			return;
		}
		
		Debug.Log(string.Format("FlurryIntegrationAndroid|OnSocialNetworkConnect. socName={0}", snName));
		
		_flurryIntegration.CallStatic("LogEvent", "social_connect", "social_name", snName);
	}
	
	public void OnSocialNetworkPost(string snName)
	{
		if(_flurryIntegration == null)
		{
			return;
		}
		
		Debug.Log(string.Format("FlurryIntegrationAndroid|OnSocialNetworkPost. socName={0}", snName));
		
		_flurryIntegration.CallStatic("LogEvent", "social_post", "social_name", snName);
	}
}
