// Stand-in for NGUI's NGUIText: text measuring and wrapping, with each glyph half the font size wide.
using System.Text;
using UnityEngine;

public static class NGUIText
{
	public static int fontSize = 16;
	public static int rectWidth = 1000000;
	public static int rectHeight = 1000000;

	/// <summary>
	/// Empty here, so nothing is refreshed; NGUI's NGUIText.Update recomputes the font settings
	/// that measuring and wrapping use.
	/// </summary>
	public static void Update(bool request)
	{
	}

	private static float GlyphWidth
	{
		get { return fontSize * 0.5f; }
	}

	// Drops NGUI colour tags such as [ff0000] and [-].
	private static string StripSymbols(string text)
	{
		if (string.IsNullOrEmpty(text))
			return "";
		StringBuilder sb = new StringBuilder(text.Length);
		for (int i = 0; i < text.Length; i++)
		{
			if (text[i] == '[')
			{
				int end = text.IndexOf(']', i);
				if (end > i && IsTag(text.Substring(i + 1, end - i - 1)))
				{
					i = end;
					continue;
				}
			}
			sb.Append(text[i]);
		}
		return sb.ToString();
	}

	private static bool IsTag(string s)
	{
		if (s == "-" || s == "b" || s == "/b" || s == "i" || s == "/i" || s == "u" || s == "/u" || s == "s" || s == "/s" || s == "c" || s == "/c")
			return true;
		if (s.Length != 6 && s.Length != 8)
			return false;
		for (int i = 0; i < s.Length; i++)
		{
			if (!System.Uri.IsHexDigit(s[i]))
				return false;
		}
		return true;
	}

	public static Vector2 CalculatePrintedSize(string text)
	{
		string[] lines = StripSymbols(text).Split('\n');
		int longest = 0;
		for (int i = 0; i < lines.Length; i++)
			longest = Mathf.Max(longest, lines[i].Length);
		return new Vector2(longest * GlyphWidth, lines.Length * fontSize);
	}

	// Wraps the text by words to rectWidth; false when the wrapped text is taller than rectHeight.
	public static bool WrapText(string text, out string finalText)
	{
		StringBuilder sb = new StringBuilder();
		int perLine = Mathf.Max(1, Mathf.FloorToInt(rectWidth / Mathf.Max(1f, GlyphWidth)));
		int lineCount = 0;
		string[] paragraphs = (text ?? "").Split('\n');
		for (int p = 0; p < paragraphs.Length; p++)
		{
			if (p > 0)
				sb.Append('\n');
			++lineCount;
			string[] words = paragraphs[p].Split(' ');
			int len = 0;
			for (int w = 0; w < words.Length; w++)
			{
				string word = words[w];
				int wordLen = StripSymbols(word).Length;
				if (len > 0 && len + 1 + wordLen > perLine)
				{
					sb.Append('\n');
					++lineCount;
					len = 0;
				}
				else if (w > 0)
				{
					sb.Append(' ');
					++len;
				}
				sb.Append(word);
				len += wordLen;
			}
		}
		finalText = sb.ToString();
		return lineCount * fontSize <= rectHeight;
	}

	public static int CalcHeightForLabelWithFixedWidth(UILabel label, int width)
	{
		label.UpdateNGUIText();
		rectWidth = width;
		rectHeight = 1000000;
		string wrapped;
		WrapText(label.text, out wrapped);
		return Mathf.RoundToInt(CalculatePrintedSize(wrapped).y);
	}
}
