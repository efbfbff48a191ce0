/// <summary>
/// Delegate type for handlers that take one integer device level argument.
/// </summary>
public delegate void ChangedDeviceLevelEventHandler(int iDeviceLevel);
