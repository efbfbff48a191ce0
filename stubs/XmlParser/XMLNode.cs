// Stand-in for the XML parser's XMLNode: an element as a Hashtable ("_name", "_text", "@attribute" strings, child name -> XMLNodeList).
using System.Collections;

public class XMLNode : Hashtable
{
	// Path steps are separated by '>': a name looks up this node's key ("@x" an attribute, "_text" the text,
	// a child name its list), a number indexes a list; index 0 of a plain value is the value itself.
	public string GetValue(string path)
	{
		object current = this;
		foreach (string step in path.Split('>'))
		{
			if (current is XMLNode)
			{
				current = ((XMLNode)current)[step];
			}
			else if (current is XMLNodeList)
			{
				XMLNodeList list = (XMLNodeList)current;
				int index;
				current = int.TryParse(step, out index) && index >= 0 && index < list.Count ? list[index] : null;
			}
			else if (step != "0")
			{
				current = null;
			}
			if (current == null)
				return null;
		}
		if (current is XMLNode)
			return ((XMLNode)current)["_text"] as string;
		return current as string;
	}
}
