// Stand-in for the XML parser's XMLNodeList: the elements of one name under a node, as an ArrayList.
using System.Collections;

public class XMLNodeList : ArrayList
{
}
