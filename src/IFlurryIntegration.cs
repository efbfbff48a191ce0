/// <summary>
/// Flurry sdk service.
/// </summary>
public interface IFlurryIntegration
{
	/// <summary>
	/// Инициализация внешнего сервиса.
	/// </summary>
	bool Init();
	
	/// <summary>
	/// Called on the first launch; later launches call OnOtherRuns instead.
	/// </summary>
	void OnFirstRun();
	
	void OnOtherRuns();
	
	void OnLevelUp(int level);
	
	void OnTutorialStep(int tutorialId, int stepId, bool isFin);
	
	/// <summary>
	/// The isFirstPay flag lets one call report both a first payment and later ones.
	/// </summary>
	void OnPay(string packageName, float price, int amount, bool isFirstPay);
	
	void OnSocialNetworkConnect(string snName);
	
	void OnSocialNetworkPost(string snName);
};
