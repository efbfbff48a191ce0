/*
 * Wraps the Android Chartboost implementation behind the integration interface: Init creates it
 * and returns the result of its Init, or false if none was set.
 */
using evbenia.integrations;

public sealed class ChartboostIntegration : IIntegration
{
	private IChartboostIntegration _platformIntegration;
	
	public ChartboostIntegration()
	{
	}

	public override bool Init()
	{
		CreateInterface();

		bool initManager = false;
		
		if (_platformIntegration != null)
		{
			initManager = _platformIntegration.Init();
		}

		return initManager;
	}
	
	private void CreateInterface()
	{
		_platformIntegration = new ChartboostIntegrationAndroid();
	}
}
