/*
 * Achievement event passed between game code and the social integrations through one lazily
 * created singleton. Both senders and the GooglePlayGameServices result handlers overwrite its
 * fields.
 */
using System;
using evbenia.integrations;

public sealed class IntegrationEventAchivement : IntegrationEvent
{
	private static IntegrationEventAchivement _instance;
	private ACHIVEMENT_PROCESS_TYPE _processType;
	private string _achivementId = string.Empty;
	private int _achivementRefId;
	private int _numStep;
	private string _caption;

	
	public IntegrationEventAchivement () : base(IntegrationEventType.ACHIVEMENT)
	{
	}

    #region implement abstract methods 

    public static IntegrationEventAchivement Get
    {
        get
        {
            if (_instance == null)
            {
                _instance = new IntegrationEventAchivement();
            }
            return _instance;
        }
    }

	/// <summary>
	/// Overwrites every field at once; numSteps defaults to 0 and caption to empty when they are
	/// omitted.
	/// </summary>
	public void setData(ACHIVEMENT_PROCESS_TYPE processType, string achivmentId, int achivementRefId, int numSteps = 0, string caption = "")
	{
		_processType = processType;
		_achivementId = achivmentId;
		_numStep = numSteps;
		_caption = caption;
		_achivementRefId = achivementRefId;
	}
	
	/// <summary>
	/// Valid only when the id is not the empty string. The id field starts empty, so a fresh
	/// instance reports false. The setter ignores its value.
	/// </summary>
	public override bool isOk
	{
		get{return _achivementId.Equals(string.Empty) == false;}
		set{}
	}
	public string achivmentId
	{
		get{return _achivementId;}
		set{_achivementId = value;}
	}
	public int achivmentRefId
	{
		get{return _achivementRefId;}
		set{_achivementRefId = value;}
	}
	public int numStep
	{
		get{return _numStep;}
		set{_numStep = value;}
	}
	
	public ACHIVEMENT_PROCESS_TYPE processType
	{
		get{return _processType;}
		set{_processType = value;}
	}
	
	public string caption
	{
		get{return _caption;}
		set{_caption = value;}
	}
}
#endregion
