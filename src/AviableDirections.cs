/*
 * Four right-angle headings paired by index with flags that all start disallowed.
 */
using UnityEngine;

[System.Serializable]
public class AviableDirections  {
	public int[] Angles = {0,90,180,270};
	public bool[] Allows = {false,false,false,false};
}
