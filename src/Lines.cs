/// <summary>
/// The lane of a level object (MazeObj.Line): -1 spans all lanes, 0 to 2 from left to right.
/// </summary>
public enum Lines
{
	LINE_ALL = -1,
	LINE_LEFT = 0,
	LINE_MID = 1,
	LINE_RIGHT = 2
}
