// Stand-in for the XML parser's XMLParser: reads XML text through System.Xml into XMLNode/XMLNodeList.
using System.Text;
using System.Xml;

public class XMLParser
{
	// The returned root holds the document element under its name, e.g. root["spec"][0].
	public XMLNode Parse(string content)
	{
		XmlDocument document = new XmlDocument();
		document.LoadXml(content.TrimStart('\uFEFF'));
		XMLNode root = new XMLNode();
		root["_name"] = string.Empty;
		root["_text"] = string.Empty;
		AddChild(root, document.DocumentElement);
		return root;
	}

	private static void AddChild(XMLNode parent, XmlElement element)
	{
		XMLNode node = new XMLNode();
		node["_name"] = element.Name;
		foreach (XmlAttribute attribute in element.Attributes)
			node["@" + attribute.Name] = attribute.Value;

		StringBuilder text = new StringBuilder();
		foreach (XmlNode child in element.ChildNodes)
		{
			if (child is XmlElement)
				AddChild(node, (XmlElement)child);
			else if (child is XmlText || child is XmlCDataSection)
				text.Append(child.Value);
		}
		node["_text"] = text.ToString().Trim();

		XMLNodeList list = parent[element.Name] as XMLNodeList;
		if (list == null)
		{
			list = new XMLNodeList();
			parent[element.Name] = list;
		}
		list.Add(node);
	}
}
