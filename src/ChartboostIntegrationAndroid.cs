/*
 * Starts the Chartboost plugin through its binding and always reports success.
 */
using UnityEngine;

public sealed class ChartboostIntegrationAndroid : IChartboostIntegration
{
	public ChartboostIntegrationAndroid()
	{
	}

	public bool Init()
	{
		Debug.Log("ChartboostIntegrationAndroid|Init");
		Chartboost.CBBinding.init();
		return true;
	}
}
