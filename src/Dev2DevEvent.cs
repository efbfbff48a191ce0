/// <summary>
/// Пол игрока, определённый в игре.
/// </summary>
public enum DevToDevGender
{
	/// <summary>
	/// Неизвестный.
	/// </summary>
	Unknown = 0,
	
	/// <summary>
	/// Мужской.
	/// </summary>
	Male = 1,
	
	/// <summary>
	/// Женский.
	/// </summary>
	Female = 2,
};

/// <summary>
/// Типы отслеживаемых туториалов в игре.
/// </summary>
public enum DevToDevTutorial
{
	/// <summary>
	/// Туториал пройден до конца.
	/// </summary>
	Completed = 1,
	
	/// <summary>
	/// Туториал пройден частично и был пропущен.
	/// </summary>
	Skipped = 2,
};
