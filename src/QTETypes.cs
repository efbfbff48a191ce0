/*
 * QTE kinds with explicit values from zero through three.
 */
using UnityEngine;
using evbenia;

public enum QTETypes
{
	Sequence 	= 0,
	Cloud		= 1,
	Draw 		= 2,
	Power		= 3,
}
