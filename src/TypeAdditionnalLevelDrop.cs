/*
 * Sources of an additional level drop, numbered from zero, with None last at four.
 */
using evbenia;

public enum TypeAdditionnalLevelDrop
{
	MetaQuest = 0,
	HolidayEvent = 1,
	CompleteLocation = 2,
	CompleteQuest = 3,
	None = 4
}
