using System.Text;

/// <summary>
/// Plain ordinal text operations: no word check, literals included. Out-of-range indexes give
/// "not found" instead of throwing.
/// </summary>
internal static class TextEdit
{
	public static bool StartsWithCode(string text, string value)
	{
		return text != null && value != null && text.StartsWith(value, StringComparison.Ordinal);
	}

	public static bool EndsWithCode(string text, string value)
	{
		return text != null && value != null && text.EndsWith(value, StringComparison.Ordinal);
	}

	public static int IndexOfText(string text, string value)
	{
		return IndexOfText(text, value, 0);
	}

	/// <summary>
	/// Ordinal IndexOf from startIndex (inclusive); -1 if not found or startIndex is out of range.
	/// </summary>
	public static int IndexOfText(string text, string value, int startIndex)
	{
		if (text == null || string.IsNullOrEmpty(value) || startIndex < 0 || startIndex >= text.Length)
		{
			return -1;
		}
		return text.IndexOf(value, startIndex, StringComparison.Ordinal);
	}

	public static int LastIndexOfText(string text, string value)
	{
		return LastIndexOfWord(text, value, -1);
	}

	/// <summary>
	/// Ordinal backwards search: the last occurrence of value that lies within text[0..startIndex]
	/// (-1 or past the end = the whole text); -1 if none. Not word-bounded.
	/// </summary>
	public static int LastIndexOfWord(string text, string value, int startIndex)
	{
		if (string.IsNullOrEmpty(text) || string.IsNullOrEmpty(value))
		{
			return -1;
		}
		if (startIndex < 0 || startIndex >= text.Length)
		{
			startIndex = text.Length - 1;
		}
		return text.LastIndexOf(value, startIndex, StringComparison.Ordinal);
	}

	public static bool ContainsOrdinal(string text, string value)
	{
		return IndexOfText(text, value, 0) >= 0;
	}

	public static bool EqualsIgnoreCase(string a, string b)
	{
		return string.Equals(a, b, StringComparison.OrdinalIgnoreCase);
	}

	/// <summary>
	/// text with length characters at start replaced; callers pass 1 + close - start.
	/// </summary>
	public static string ReplaceRange(string text, int start, int length, string replacement)
	{
		if (text == null)
		{
			return text;
		}
		if (start < 0)
		{
			length += start;
			start = 0;
		}
		if (start > text.Length)
		{
			start = text.Length;
		}
		length = Math.Max(0, Math.Min(length, text.Length - start));
		return text.Substring(0, start) + (replacement ?? "") + text.Substring(start + length);
	}

	public static string ReplaceRange(string text, int start, int length, char replacement)
	{
		return ReplaceRange(text, start, length, replacement.ToString());
	}

	public static string ReplaceCharAt(string text, int index, char c)
	{
		return ReplaceRange(text, index, 1, c);
	}

	/// <summary>
	/// Removes every whitespace character, for compacted comparisons ("=0;", "template<>").
	/// </summary>
	public static string RemoveWhitespace(string text)
	{
		if (string.IsNullOrEmpty(text))
		{
			return text;
		}
		StringBuilder result = new StringBuilder(text.Length);
		foreach (char c in text)
		{
			if (!char.IsWhiteSpace(c))
			{
				result.Append(c);
			}
		}
		return result.ToString();
	}

	/// <summary>
	/// text[index], or '\0' when index is out of range.
	/// </summary>
	public static char CharAt(string text, int index)
	{
		return text != null && index >= 0 && index < text.Length ? text[index] : '\0';
	}

	/// <summary>
	/// text repeated count times; "" when count is 0 or less.
	/// </summary>
	public static string Repeat(int count, string text)
	{
		if (count <= 0 || string.IsNullOrEmpty(text))
		{
			return "";
		}
		StringBuilder result = new StringBuilder(text.Length * count);
		for (int i = 0; i < count; i++)
		{
			result.Append(text);
		}
		return result.ToString();
	}

	/// <summary>
	/// Number of non-overlapping ordinal occurrences of value.
	/// </summary>
	public static int CountOccurrences(string text, string value)
	{
		if (string.IsNullOrEmpty(text) || string.IsNullOrEmpty(value))
		{
			return 0;
		}
		int count = 0;
		int index = 0;
		while ((index = text.IndexOf(value, index, StringComparison.Ordinal)) >= 0)
		{
			count++;
			index += value.Length;
		}
		return count;
	}

	/// <summary>
	/// Number of c at or after startIndex.
	/// </summary>
	public static int CountChar(string text, char c, int startIndex = 0)
	{
		if (text == null)
		{
			return 0;
		}
		int count = 0;
		for (int i = Math.Max(0, startIndex); i < text.Length; i++)
		{
			if (text[i] == c)
			{
				count++;
			}
		}
		return count;
	}

	/// <summary>
	/// Length of the run of c that starts at startIndex ("**" gives 2).
	/// </summary>
	public static int CountConsecutive(string text, char c, int startIndex)
	{
		if (text == null || startIndex < 0)
		{
			return 0;
		}
		int i = startIndex;
		while (i < text.Length && text[i] == c)
		{
			i++;
		}
		return i - startIndex;
	}

	public static string Capitalize(string text)
	{
		if (string.IsNullOrEmpty(text))
		{
			return text;
		}
		return char.ToUpperInvariant(text[0]) + text.Substring(1);
	}

	/// <summary>
	/// Replaces the last plain occurrence of find that starts at or after startIndex.
	/// </summary>
	public static void ReplaceLast(ref string text, string find, string replacement, int startIndex)
	{
		if (string.IsNullOrEmpty(text) || string.IsNullOrEmpty(find))
		{
			return;
		}
		int index = text.LastIndexOf(find, StringComparison.Ordinal);
		if (index >= 0 && index >= startIndex)
		{
			text = text.Substring(0, index) + (replacement ?? "") + text.Substring(index + find.Length);
		}
	}
}
