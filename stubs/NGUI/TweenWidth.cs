// Stand-in for NGUI's TweenWidth: tweens the width of the widget on its object.
using UnityEngine;

public class TweenWidth : UITweener
{
	public int from = 100;
	public int to = 100;

	private UIWidget mWidget;

	private UIWidget widget
	{
		get
		{
			if (mWidget == null)
				mWidget = GetComponent<UIWidget>();
			return mWidget;
		}
	}

	public int value
	{
		get { return widget != null ? widget.width : 0; }
		set
		{
			if (widget != null)
				widget.width = value;
		}
	}

	protected override void OnUpdate(float factor, bool isFinished)
	{
		value = Mathf.RoundToInt(from * (1f - factor) + to * factor);
	}

	public override void SetStartToCurrentValue()
	{
		from = value;
	}
}
