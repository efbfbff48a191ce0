// Stand-in for the Chartboost SDK's CBBinding: takes the calls and logs them; no ads are shown.
using UnityEngine;

namespace Chartboost
{
	public static class CBBinding
	{
		public static void init()
		{
			Debug.Log("Chartboost (stand-in) | init");
		}
	}
}
