/// <summary>
/// Slide is an alias of StartSlide, so both equal 2 and compare equal.
/// </summary>
public enum CrossBarState
{
	None = 0,
    FloorToCrossBar,
    StartSlide,
    StopSlide,
    CrossBarToCrossBar,
    CrossBarToFloor,
    CrossBarDeath,
    FloorToCrossBarRun,
    Slide = StartSlide
}
