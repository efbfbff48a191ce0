// Stand-in for the Facebook SDK's HttpMethod (namespace Facebook).
namespace Facebook
{
	public enum HttpMethod
	{
		GET,
		POST,
	}
}
