public enum BonusType
{
	/// <summary>
	/// Values count on from 0 in declaration order; new bonuses go at the end.
	/// </summary>
	Shield,				//!< Щит (сообщающая об урарении защита)
	Magnet,				//!< Магнит
	Invulnerability,	//!< Иункубация
	Key,				//!< Ключ (раньше это был ангел)
    BulletTime,         //!< Временное замедление
    Cooldown,           //!< Перезагруска (в данный момент неиспользуется)
    Infinity,			//!< Бесконечный бонус (в данный момент неиспользуется)
    Eagle,				//!< Бонус орла
    DreamSoul,			//!< Бонус сонной души
    ShadowDance,		//!< Бонус танца теней
    DragonShield,		//!< Бонус щита дракона
    Multiple,			//!< Бонус нового дабл прайза
    Invincibility = Invulnerability,
    Magnetic = Magnet,
    Slowmotion = BulletTime,
    AbilityLimitRage = Eagle,
}
