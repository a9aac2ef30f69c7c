using System;

/// <summary>
/// Small lexical helpers of the first pass for C++ text: literal ends, line comments, identifiers
/// and template headers, each skipping string and character literals.
/// </summary>
internal static class CodeScanner
{
	/// <summary>
	/// Index just after the literal that starts at start (a '"' or '\''), honouring backslash
	/// escapes. An unterminated literal ends at the end of the line.
	/// </summary>
	internal static int FindLiteralEnd(string text, int start)
	{
		char quote = text[start];
		int index = start + 1;
		while (index < text.Length)
		{
			char c = text[index];
			if (c == '\\')
			{
				index += 2;
				continue;
			}
			if (c == '\n')
				return index;
			if (c == quote)
				return index + 1;
			index++;
		}
		return text.Length;
	}

	/// <summary>
	/// Index of the "//" that starts a line comment outside literals, or -1.
	/// </summary>
	internal static int FindLineComment(string line)
	{
		for (int index = 0; index < line.Length - 1; index++)
		{
			char c = line[index];
			if (c == '"' || (c == '\'' && !IsDigitSeparatorAt(line, index)))
			{
				index = FindLiteralEnd(line, index) - 1;
				continue;
			}
			if (c == '/' && line[index + 1] == '/')
				return index;
		}
		return -1;
	}

	/// <summary>
	/// Index of value outside string and character literals, from start, or -1.
	/// </summary>
	internal static int IndexOfOutsideLiterals(string text, string value, int start = 0)
	{
		for (int index = Math.Max(0, start); index <= text.Length - value.Length; index++)
		{
			char c = text[index];
			if (c == '"' || (c == '\'' && !IsDigitSeparatorAt(text, index)))
			{
				index = FindLiteralEnd(text, index) - 1;
				continue;
			}
			if (string.CompareOrdinal(text, index, value, 0, value.Length) == 0)
				return index;
		}
		return -1;
	}

	private static bool IsDigitSeparatorAt(string text, int index)
	{
		return index > 0 && index + 1 < text.Length && char.IsLetterOrDigit(text[index - 1]) && Uri.IsHexDigit(text[index + 1]) && StartsNumber(text, index);
	}

	/// <summary>
	/// True when the run of letters, digits, quotes and dots that ends before index starts with a
	/// digit, so a quote at index lies inside a number.
	/// </summary>
	internal static bool StartsNumber(string text, int index)
	{
		int start = index - 1;
		while (start >= 0 && (char.IsLetterOrDigit(text[start]) || text[start] == '\'' || text[start] == '.'))
			start--;
		return char.IsDigit(text[start + 1]);
	}

	internal static bool IsIdentifierChar(char c) => LineText.IsIdentifierChar(c);

	/// <summary>
	/// The identifier starting at start (after any spaces), or "".
	/// </summary>
	internal static string ReadIdentifier(string text, int start)
	{
		int index = start;
		while (index < text.Length && (text[index] == ' ' || text[index] == '\t'))
			index++;
		int begin = index;
		if (index < text.Length && char.IsDigit(text[index]))
			return "";
		while (index < text.Length && IsIdentifierChar(text[index]))
			index++;
		return text.Substring(begin, index - begin);
	}

	/// <summary>
	/// Index just after the '>' that closes "template&lt;...&gt;" at the start of the text, or -1.
	/// </summary>
	internal static int FindTemplateHeaderEnd(string text)
	{
		int open = text.IndexOf('<');
		if (open == -1 || text.Substring(0, open).Trim() != "template")
			return -1;
		int depth = 0;
		int parens = 0;
		for (int index = open; index < text.Length; index++)
		{
			char c = text[index];
			if (c == '"' || c == '\'')
			{
				index = FindLiteralEnd(text, index) - 1;
				continue;
			}
			if (c == '(')
				parens++;
			else if (c == ')')
				parens--;
			else if (parens == 0 && c == '<')
				depth++;
			else if (parens == 0 && c == '>')
			{
				depth--;
				if (depth == 0)
					return index + 1;
			}
		}
		return -1;
	}

	/// <summary>
	/// Index of the first occurrence of word as a whole identifier outside literals, or -1.
	/// </summary>
	internal static int IndexOfWord(string text, string word, int start = 0)
	{
		int index = start - 1;
		while ((index = IndexOfOutsideLiterals(text, word, index + 1)) > -1)
		{
			bool before = index == 0 || !IsIdentifierChar(text[index - 1]);
			bool after = index + word.Length >= text.Length || !IsIdentifierChar(text[index + word.Length]);
			if (before && after)
				return index;
		}
		return -1;
	}

	/// <summary>
	/// Index of the bracket that closes the one at open ('(', '[', '{' or '&lt;'), skipping
	/// literals, or -1.
	/// </summary>
	internal static int FindClosing(string text, int open)
	{
		char opening = text[open];
		char closing = opening == '(' ? ')' : opening == '[' ? ']' : opening == '{' ? '}' : '>';
		int depth = 0;
		for (int index = open; index < text.Length; index++)
		{
			char c = text[index];
			if (c == '"' || (c == '\'' && !IsDigitSeparatorAt(text, index)))
			{
				index = FindLiteralEnd(text, index) - 1;
				continue;
			}
			if (c == opening)
				depth++;
			else if (c == closing)
			{
				depth--;
				if (depth == 0)
					return index;
			}
		}
		return -1;
	}
}
