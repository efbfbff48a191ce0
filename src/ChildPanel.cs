using System;

/// <summary>
/// A panel inside a window or notify; WindowManager sets its depth relativeZ above the owner's.
/// </summary>
[Serializable]
public class ChildPanel
{
	public UIPanel childPanel;
	public int relativeZ;
}
