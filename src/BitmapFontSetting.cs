using UnityEngine;
using com.F4.RunMode.RunGUISystem;

/// <summary>
/// установка битмап сетинга на канвасы использующие битмфоны
/// </summary>
public class BitmapFontSetting : MonoBehaviour {
	/// <summary>
	/// Language codes this font set applies to.
	/// </summary>
	public string[] langCodes;
	/// <summary>
	/// Fonts are kept per size, from 64 down to 8.
	/// </summary>
	public UIFont font64;
	public UIFont font32;
	public UIFont font16;
	public UIFont font8;
	public bool firstborne = false;
	
}
