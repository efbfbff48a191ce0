/*
 * Tutorial gesture kinds, with Swipe at zero and Recognize at one.
 */
using evbenia;
using UnityEngine;

public enum TutorialGestureType 
{
	Swipe		= 0,
	Recognize	= 1
}
