/*
 * Two shop item modes, Real at zero and Normal at one.
 */
using evbenia;
using player;
using UnityEngine;

public enum ShopItemMode
{
	Real	= 0,
	Normal	= 1
}
