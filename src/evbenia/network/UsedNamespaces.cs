// The namespaces that the network files name in using directives and that hold nothing they use.
namespace evbenia.Social
{
	internal static class NamespaceMarker
	{
	}
}

namespace evbenia.Languages
{
	internal static class NamespaceMarker
	{
	}
}

namespace evbenia.GameData
{
	internal static class NamespaceMarker
	{
	}
}

namespace evbenia.events
{
	internal static class NamespaceMarker
	{
	}
}

namespace evbenia.events.ui
{
	internal static class NamespaceMarker
	{
	}
}

namespace evbenia.gui
{
	internal static class NamespaceMarker
	{
	}
}

namespace evbenia.gui.popup
{
	internal static class NamespaceMarker
	{
	}
}

