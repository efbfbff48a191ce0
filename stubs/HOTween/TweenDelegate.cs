// Stand-in for Holoville.HOTween.Core.TweenDelegate: the callback delegate types.
namespace Holoville.HOTween.Core
{
	public class TweenDelegate
	{
		public delegate void TweenCallback();
		public delegate void TweenCallbackWParms(Holoville.HOTween.TweenEvent p_callbackData);
	}
}

namespace Holoville.HOTween
{
	// Stand-in for Holoville.HOTween.TweenEvent: what a callback with parameters receives.
	public class TweenEvent
	{
		private readonly object[] _parms;

		internal TweenEvent(object[] parms)
		{
			_parms = parms;
		}

		public object[] parms
		{
			get { return _parms; }
		}
	}
}
