/*
 * Declares a two-member idle style enum and a struct of four integer start values, one per
 * direction.
 */
using UnityEngine;

public enum IdleType
{
	Normal,
	Thief
}

public struct BoundHallBox
{
	public int InitForward;
	public int InitBackward;
	public int InitLeft;
	public int InitRight;
}
