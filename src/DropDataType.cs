/// <summary>
/// Типы вариантов дропа
/// </summary>
public enum DropDataType
{	
	/// <summary>
	/// ARTIKUL is fixed at 0; MONEY and SKILL follow as 1 and 2.
	/// </summary>
	ARTIKUL = 0,
	MONEY,
	SKILL
};
