/*
 * Trick result grades, Bad at zero up to Good, then Fail at three.
 */
using UnityEngine;
using evbenia;

public enum TrickColor
{
	Bad		= 0,
	NoGood	= 1,
	Good	= 2,
	Fail	= 3
}
