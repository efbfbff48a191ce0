/*
 * Keeps a name-keyed table of player tricks, each with an enabled flag and an optional callback,
 * plus per-name caches of enabled and disabled trick icons loaded from Resources. On Start the
 * manager adds an enabled entry for each cinematic name listed by AnimationManager.instance,
 * skipping names already present. PlayerTrickFlame switches a row of flame objects on and off.
 */
using System.Collections.Generic;
using Object = UnityEngine.Object;

public class PlayerTrick
{
	public PlayerTrick(string iName, bool iEnabled = true, PlayerTrickManager.CallBackProc iCallBack = null)
	{
		Name = iName;
		Enabled = iEnabled;
		CallBack = iCallBack;
	}
	
	public bool Enabled;
	public string Name;
	public PlayerTrickManager.CallBackProc CallBack;
	
	public void PlayAction()
	{
		if (CallBack != null)
		{
			CallBack();
		}
	}	
}

public class PlayerTrickFlame : UnityEngine.MonoBehaviour
{	
	public UnityEngine.GameObject[] Flames;

	public void ShowFlame(int iFlameIdx)
	{
		for (int i = 0; i < Flames.Length; i++)
		{
			// Shows the flames from iFlameIdx to the end. With four flames and index 2, flames 0
			// and 1 turn off and flames 2 and 3 turn on; index 0 shows all of them.
			Flames[i].SetActive(i >= iFlameIdx);
		}
	}
	
	public void HideFlame()
	{
		for (int i = 0; i < Flames.Length; i++)
		{
			Flames[i].SetActive(false);
		}
	}
}

public class PlayerTrickManager : UnityEngine.MonoBehaviour
{

	public delegate void CallBackProc();
	
	public Dictionary<string, PlayerTrick> TrickDict = new Dictionary<string, PlayerTrick>();

	public string TrickReadyToBuy;
	public CallBackProc CallBack = null;

	public Dictionary<string, UnityEngine.Texture2D> EnableTrickTexture = new Dictionary<string, UnityEngine.Texture2D>();
	public Dictionary<string, UnityEngine.Texture2D> DisableTrickTexture = new Dictionary<string, UnityEngine.Texture2D>();
	
	private void Start()
	{
		for (int i=0; i < AnimationManager.instance.cinematicEnableNames.Length; i++)
		{
			if (TrickDict.ContainsKey(AnimationManager.instance.cinematicEnableNames[i].Name) == false)
				TrickDict.Add(AnimationManager.instance.cinematicEnableNames[i].Name, new PlayerTrick(AnimationManager.instance.cinematicEnableNames[i].Name));
		}
	}	
	
	private UnityEngine.Texture2D LoadTrickTextures(string iName)
	{
		// A missing texture falls back to the JumpTrick texture, and a result that is not a
		// Texture2D becomes null.
		Object resObj = UnityEngine.Resources.Load("Locations/Items/Active/CinematicScenes/Tricks/Texures/" + iName);
		if (resObj == null)
		{
			resObj = UnityEngine.Resources.Load("Locations/Items/Active/CinematicScenes/Tricks/Texures/JumpTrick");
		}
		return resObj as UnityEngine.Texture2D;	
	}
	
	public UnityEngine.Texture2D GetTrickTexture(string iName, bool iEnabled)
	{
		if (iEnabled)
		{
			if (!EnableTrickTexture.ContainsKey(iName))
			{
				// Each name is loaded once and then served from the cache, including a null
				// result, which is never retried.
				EnableTrickTexture.Add(iName, LoadTrickTextures(iName + "Enable"));
			}
			return EnableTrickTexture[iName];
		}
		else
		{
			if (!DisableTrickTexture.ContainsKey(iName))
			{
				DisableTrickTexture.Add(iName, LoadTrickTextures(iName + "Disable"));
			}
			return DisableTrickTexture[iName];
		}		
	}

	public bool IsTrickPresent(string iName)
	{
		PlayerTrick trick;
		if (TrickDict.TryGetValue(iName, out trick))
		{
			// Unknown names return false, the same as disabled tricks.
			return trick.Enabled;
		}
		return false;
	}
}
