/*
 * Tutorial progress event held in one lazily created shared instance whose isOk is always true.
 */
using evbenia.integrations;

public sealed class IntegrationEventTutorialStep : IntegrationEvent
{
	private static IntegrationEventTutorialStep _instance;
	public IntegrationEventTutorialStep () : base(IntegrationEventType.TUTORIAL_STEP)
	{
	}

	public static IntegrationEventTutorialStep Get
	{
		get
		{
			if(_instance == null)
			{
				_instance = new IntegrationEventTutorialStep();
			}
			return _instance;
		}
	}
	public int tutorialId{get; set;}
	public int stepId { get; set;}
	public bool isFin { get; set;}
	
	/// <summary>
	/// A stepId of -1 marks the tutorial as finished. For example, setData(3, -1) sets isFin to
	/// true, while setData(3, 2) leaves it false.
	/// </summary>
	public void setData(int tutorialId, int stepId)
	{
		this.tutorialId = tutorialId;
		this.stepId = stepId;
		this.isFin = stepId == -1 ? true : false;
	}
	#region implement abstract methods 
	public override bool isOk
	{
		get{return true;}
		set{}
	}
	
	#endregion
}
