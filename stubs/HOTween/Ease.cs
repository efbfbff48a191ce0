// Stand-in for HOTween's easing equations (the EaseType values the game uses).
namespace Holoville.HOTween.Core
{
	internal static class Ease
	{
		internal static float Evaluate(EaseType ease, float t)
		{
			switch (ease)
			{
				case EaseType.EaseInQuad:
					return t * t;
				case EaseType.EaseOutQuad:
					return -t * (t - 2f);
				case EaseType.EaseInOutQuad:
					t *= 2f;
					if (t < 1f)
						return 0.5f * t * t;
					t -= 1f;
					return -0.5f * (t * (t - 2f) - 1f);
				case EaseType.EaseInCubic:
					return t * t * t;
				case EaseType.EaseOutCubic:
					t -= 1f;
					return t * t * t + 1f;
				case EaseType.EaseInOutCubic:
					t *= 2f;
					if (t < 1f)
						return 0.5f * t * t * t;
					t -= 2f;
					return 0.5f * (t * t * t + 2f);
				// Other ease types run linearly in this stub, unlike HOTween, which eases each.
				default:
					return t;
			}
		}
	}
}
