/*
 * Turns an AMF3 array into one line of text by walking it recursively, then logs that line under a
 * title. Associative pairs come first, then dense items, all inside one pair of braces, as in {id:
 * 3, tags: {1, 2}}.
 */
using System.Collections.Generic;
using System.Text;
using UnityEngine;
using Amf;

namespace evbenia.network
{
	/// <summary>
	/// Logs the AMF data that goes to and comes from the server, cut to MAX_LENGTH characters.
	/// </summary>
	public static class DebugNetworkInfo
	{
		private const int MAX_LENGTH = 2000;

		public static void debugInfo(Amf3Array data, string title)
		{
			StringBuilder sb = new StringBuilder();
			write(sb, data);
			// The builder can run past MAX_LENGTH, because write checks the length only before a
			// value, so the text is cut here and marked with "...".
			string text = sb.Length > MAX_LENGTH ? sb.ToString(0, MAX_LENGTH) + "..." : sb.ToString();
			Debug.Log(string.Format("{0}: {1}", title, text));
		}

		private static void write(StringBuilder sb, object value)
		{
			// Stopping once past the limit also ends the recursion on an array that contains
			// itself, since each nested level appends at least "{".
			if (sb.Length > MAX_LENGTH)
			{
				return;
			}
			Amf3Array array = value as Amf3Array;
			if (array == null)
			{
				sb.Append(value == null ? "null" : value.ToString());
				return;
			}
			sb.Append('{');
			bool first = true;
			foreach (KeyValuePair<string, object> pair in array.AssociativeArray)
			{
				sb.Append(first ? "" : ", ").Append(pair.Key).Append(": ");
				write(sb, pair.Value);
				first = false;
			}
			foreach (object item in array.DenseArray)
			{
				sb.Append(first ? "" : ", ");
				write(sb, item);
				first = false;
			}
			sb.Append('}');
		}
	}
}
