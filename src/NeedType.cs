/*
 * Requirement kinds numbered from zero; MAX_NEED_TYPE is five, the count of the kinds.
 */
using evbenia;

public enum NeedType 
{
	NEED_ARTIKUL	= 0,
	NEED_ABILITY	= 1,
	NEED_MONEY		= 2,
	NEED_LEVEL		= 3,
	NEED_MAP_OBJECT = 4,

	MAX_NEED_TYPE,
}
