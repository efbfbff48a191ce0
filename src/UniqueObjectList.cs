/*
 * Pairs an integer id with a list of maze objects; it holds data only.
 */
using System.Collections.Generic;

public class UniqueObjectList
{
	public int uniqueID;
	public List<MazeObj> obj;
}
