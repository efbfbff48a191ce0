// Stand-in for the namespace UnityEngine.SocialPlatforms that src names in a using directive; nothing in it is called.
namespace UnityEngine.SocialPlatforms
{
	internal static class Namespace
	{
	}
}
