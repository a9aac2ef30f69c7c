using System;
using System.Text;

/// <summary>
/// Literal-aware scanning used by the statement rewrites of the line converter: whole-word search
/// and replace that skip string and character literals and stop at a line comment.
/// </summary>
internal static class CodeScan
{
	public static bool IsIdentifierChar(char c) => LineText.IsIdentifierChar(c);

	/// <summary>
	/// Index of the closing quote of the literal opened at quoteIndex (escapes skipped); the
	/// last index when the literal is not closed.
	/// </summary>
	public static int SkipLiteral(string text, int quoteIndex)
	{
		char quote = text[quoteIndex];
		for (int i = quoteIndex + 1; i < text.Length; i++)
		{
			if (text[i] == '\\')
				i++;
			else if (text[i] == quote)
				return i;
		}
		return text.Length - 1;
	}

	/// <summary>
	/// Index of the first identifier that starts at or after start, outside literals and before a
	/// line comment (a letter or '_' not glued to the character before it); end is the index just
	/// after the identifier. -1 when there is none.
	/// </summary>
	public static int NextIdentifier(string text, int start, out int end)
	{
		for (int i = Math.Max(0, start); i < text.Length; i++)
		{
			char c = text[i];
			if (c == '"' || c == '\'')
			{
				i = SkipLiteral(text, i);
				continue;
			}
			if (c == '/' && i + 1 < text.Length && text[i + 1] == '/')
				break;
			if (!(char.IsLetter(c) || c == '_') || (i > 0 && IsIdentifierChar(text[i - 1])))
				continue;
			end = i;
			while (end < text.Length && IsIdentifierChar(text[end]))
				end++;
			return i;
		}
		end = -1;
		return -1;
	}

	/// <summary>
	/// First index of word at or after start that is outside literals and comments and not part
	/// of a longer identifier; -1 when there is none.
	/// </summary>
	public static int IndexOfWord(string text, string word, int start)
	{
		for (int i = Math.Max(0, start); i <= text.Length - word.Length; i++)
		{
			char c = text[i];
			if (c == '"' || c == '\'')
			{
				i = SkipLiteral(text, i);
				continue;
			}
			if (c == '/' && i + 1 < text.Length && text[i + 1] == '/')
				return -1;
			if (string.CompareOrdinal(text, i, word, 0, word.Length) != 0)
				continue;
			bool before = i == 0 || !IsIdentifierChar(text[i - 1]) || !IsIdentifierChar(word[0]);
			bool after = i + word.Length >= text.Length || !IsIdentifierChar(text[i + word.Length]) || !IsIdentifierChar(word[word.Length - 1]);
			if (before && after)
				return i;
		}
		return -1;
	}

	/// <summary>
	/// Replaces every whole-word occurrence of word outside literals and comments.
	/// </summary>
	public static string ReplaceWord(string text, string word, string replacement)
	{
		int index = 0;
		while ((index = IndexOfWord(text, word, index)) > -1)
		{
			text = text.Substring(0, index) + replacement + text.Substring(index + word.Length);
			index += replacement.Length;
		}
		return text;
	}

	/// <summary>
	/// Index of the bracket that closes the one at open ('(', '[', '{' or '&lt;'); -1 when unmatched.
	/// With angleEndsAtStatement, a '&lt;' list also gives up at a ';' or '{' (no template list
	/// spans those).
	/// </summary>
	public static int FindClosing(string text, int open, bool angleEndsAtStatement = false)
	{
		if (open < 0 || open >= text.Length)
			return -1;
		char opening = text[open];
		char closing = opening switch { '(' => ')', '[' => ']', '{' => '}', '<' => '>', _ => '\0' };
		if (closing == '\0')
			return -1;
		int depth = 0;
		for (int i = open; i < text.Length; i++)
		{
			char c = text[i];
			if (c == '"' || c == '\'')
			{
				i = SkipLiteral(text, i);
				continue;
			}
			if (c == opening)
				depth++;
			else if (c == closing && --depth == 0)
				return i;
			else if (angleEndsAtStatement && opening == '<' && (c == ';' || c == '{'))
				return -1;
		}
		return -1;
	}

	/// <summary>
	/// Index of the first non-space character at or after index (text.Length when none).
	/// </summary>
	public static int SkipSpaces(string text, int index) => Identifiers.SkipWhitespace(text, index);

	/// <summary>
	/// Number of top-level comma-separated arguments in an argument list (0 for an empty one).
	/// </summary>
	public static int CountArguments(string arguments)
	{
		if (arguments.Trim().Length == 0)
			return 0;
		int count = 1;
		int depth = 0;
		for (int i = 0; i < arguments.Length; i++)
		{
			char c = arguments[i];
			if (c == '"' || c == '\'')
			{
				i = SkipLiteral(arguments, i);
				continue;
			}
			if (c == '(' || c == '[' || c == '{' || c == '<')
				depth++;
			else if (c == ')' || c == ']' || c == '}' || c == '>')
				depth--;
			else if (c == ',' && depth == 0)
				count++;
		}
		return count;
	}

	/// <summary>
	/// True when the '&amp;' or '*' at index is unary: it starts the text or follows an operator, an
	/// opening bracket or a keyword such as return, not an operand.
	/// </summary>
	public static bool IsUnaryAt(string code, int index)
	{
		int before = index - 1;
		while (before >= 0 && code[before] == ' ')
			before--;
		if (before < 0)
			return true;
		char c = code[before];
		if (c == ')' || c == ']' || IsIdentifierChar(c))
		{
			// "return *p" still is unary.
			int wordStart = before;
			while (wordStart > 0 && IsIdentifierChar(code[wordStart - 1]))
				wordStart--;
			string word = code.Substring(wordStart, before - wordStart + 1);
			return word is "return" or "case" or "throw" or "co_return";
		}
		return true;
	}
}
