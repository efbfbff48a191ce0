/*
 * Holds one tab's title, description and set data, grouped into nested lists.
 */
using System.Collections.Generic;

namespace player
{
public class SetTabData
{
	public List<List<SetData>> dataList = new List<List<SetData>>();
	public string title = string.Empty;
	public string description = string.Empty;
}
}
