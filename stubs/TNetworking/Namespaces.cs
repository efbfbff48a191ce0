// Stand-in for the namespaces TNetworking and CI.Http that src names in using directives; the transport's types are global.
namespace TNetworking
{
	internal static class Namespace
	{
	}
}

namespace CI.Http
{
	internal static class Namespace
	{
	}
}
