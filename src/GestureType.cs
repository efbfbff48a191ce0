/// <summary>
/// Explicit values 31, 32, 18 and 15, which are neither ordered nor contiguous.
/// </summary>
public enum GestureType
{
    GESTURE_VERTICAL_LINE = 31,
    GESTURE_RAGE_PUNCH = 32,
    GESTURE_ZIGZAG = 18,
    GESTURE_WAVE = 15,
}
