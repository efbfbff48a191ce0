/// <summary>
/// Opens the gates whose value is ID; a hint key also shows the way to its gate.
/// </summary>
public class Key : Buff
{
	public int ID { get; private set; }
	public bool hint { get; private set; }

	public Key(int id, bool isHint) : base(0, BuffType.Level)
	{
		ID = id;
		hint = isHint;
	}

	/// <summary>
	/// Keys with other ids are kept side by side, so a key never absorbs another.
	/// </summary>
	public override void Stack(Buff stackBuff)
	{
		Key key = stackBuff as Key;
		if (key != null && key.hint)
		{
			hint = true;
		}
		if (key != null && key.ID != ID)
		{
			PlayerBuffsContainer container = PlayerBuffsContainer.get;
			if (container != null && !container.CheckForKey(key.ID))
			{
				key.SoundController = SoundController;
				container.buffs.Add(key);
			}
		}
	}
}
