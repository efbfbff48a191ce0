/// <summary>
/// One drop shown at the end of a run: an item (by id), money (by money type) or a skill (by
/// code), with its amount.
/// </summary>
public class DropData
{
	public const string DEFAULT_SOUND = "InterfaceAudioShowLoot";

	private DropDataType _type;
	private int _intId;
	private string _stringId;
	private int _amount;

	public DropData(DropDataType type, int id, int amount)
	{
		_type = type;
		_intId = id;
		_stringId = id.ToString();
		_amount = amount;
	}

	public DropData(DropDataType type, string id, int amount)
	{
		_type = type;
		_stringId = id;
		_intId = 0;
		_amount = amount;
	}

	public string soundName
	{
		get { return DEFAULT_SOUND; }
	}

	public DropDataType getType()
	{
		return _type;
	}

	public int getIntId()
	{
		return _intId;
	}

	public string getStringId()
	{
		return _stringId;
	}

	public int getAmount()
	{
		return _amount;
	}

	public void setAmount(int amount)
	{
		_amount = amount;
	}
}
