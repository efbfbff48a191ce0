/*
 * Collection notification states numbered zero to two, with NONE_STATE last at two.
 */
using evbenia;
using UnityEngine;
using evbenia.threading;

public enum StateCollectionNotify
{
	CHARGE_COLLECTION   = 0,
	BUY_REQUISITES		= 1,
	NONE_STATE			= 2
}
