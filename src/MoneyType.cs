/// <summary>
/// The file is named for collectables but the enum is named MoneyType; Artikul is 0.
/// </summary>
public enum MoneyType
{
    Artikul,	//!< Артикулы
    Gold,		//!< Золото
    Gems,       //!< Рубины-драгоценности
    RUBIES = Gems,
}
