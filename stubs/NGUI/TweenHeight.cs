// Stand-in for NGUI's TweenHeight: tweens the height of the widget on its object.
using UnityEngine;

public class TweenHeight : UITweener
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
		get { return widget != null ? widget.height : 0; }
		set
		{
			if (widget != null)
				widget.height = value;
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
