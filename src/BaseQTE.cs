/// <summary>
/// Base for quick-time events. The outcome lives in static Done and Result, which each constructor
/// clears, so all instances share it; DisplayCaption shows it as text.
/// </summary>
public class BaseQTE
{
	public static bool Done = false;
	public static bool Result = false;
	
	public BaseQTE()
	{
		Done = false;
		Result = false;
	}
	
	public static string SeccessCaption = LocalizationStorage.text("qte.success");
	public static string FailCaption = LocalizationStorage.text("qte.fail");

	public virtual void Close()
	{
	}
	
	public virtual void Update(float deltaTime)
	{
	}
	
	protected void DisplayCaption()
	{
		// No caption appears while no screen is active.
		if (ScreenManager.Get.activeScreen == null)
			return;
		
		if (Result)
			ScreenManager.Get.runModeScreen.ShowTrickText(SeccessCaption, 0, 1.0f, 0.3f);
		else
			ScreenManager.Get.runModeScreen.ShowTrickText(FailCaption, 3, 1.0f, 0.3f);
	}
}
