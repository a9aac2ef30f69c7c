using System.Collections.Generic;
using System.Text;

/// <summary>
/// Small scanning steps shared by the declaration and replacement helpers: brackets are matched
/// and words found outside string and character literals.
/// </summary>
internal static class SourceScan
{
	public static bool IsIdentifierChar(char c) => LineText.IsIdentifierChar(c);

	/// <summary>
	/// When text[index] opens a string or character literal, returns the index just after its
	/// closing quote (or the text length); otherwise returns index unchanged.
	/// </summary>
	public static int SkipLiteral(string text, int index)
	{
		if (index >= text.Length)
			return index;
		char quote = text[index];
		if (quote != '"' && quote != '\'')
			return index;
		// A quote preceded by an identifier character is a digit separator (1'000) or a literal
		// prefix handled by the caller, so only a real opening quote starts a literal.
		if (quote == '\'' && index > 0 && char.IsDigit(text[index - 1]) && index + 1 < text.Length && char.IsDigit(text[index + 1]))
			return index;
		int i = index + 1;
		while (i < text.Length)
		{
			if (text[i] == '\\')
				i += 2;
			else if (text[i] == quote)
				return i + 1;
			else
				i++;
		}
		return text.Length;
	}

	private static char ClosingOf(char open) => open switch { '(' => ')', '[' => ']', '{' => '}', '<' => '>', _ => '\0' };

	private static char OpeningOf(char close) => close switch { ')' => '(', ']' => '[', '}' => '{', '>' => '<', _ => '\0' };

	/// <summary>
	/// Index of the bracket that closes the one at open ('(', '[', '{' or '<'), skipping literals
	/// and nested brackets of every kind; -1 when there is none.
	/// </summary>
	public static int FindClosing(string text, int open)
	{
		if (open < 0 || open >= text.Length)
			return -1;
		char openChar = text[open];
		char closeChar = ClosingOf(openChar);
		if (closeChar == '\0')
			return -1;
		int depth = 0;
		int i = open;
		while (i < text.Length)
		{
			int next = SkipLiteral(text, i);
			if (next != i)
			{
				i = next;
				continue;
			}
			char c = text[i];
			if (c == openChar)
				depth++;
			else if (c == closeChar)
			{
				// "->" is not a closing angle bracket.
				if (!(c == '>' && i > 0 && text[i - 1] == '-'))
				{
					depth--;
					if (depth == 0)
						return i;
				}
			}
			else if (openChar != '<' && (c == '(' || c == '[' || c == '{'))
			{
				int inner = FindClosing(text, i);
				if (inner < 0)
					return -1;
				i = inner + 1;
				continue;
			}
			i++;
		}
		return -1;
	}

	/// <summary>
	/// Index of the bracket that opens the one at close (')', ']', '}' or '>'); -1 when none.
	/// Literals are not skipped backwards, but brackets inside them rarely unbalance a declaration.
	/// </summary>
	public static int FindOpening(string text, int close)
	{
		if (close < 0 || close >= text.Length)
			return -1;
		char closeChar = text[close];
		char openChar = OpeningOf(closeChar);
		if (openChar == '\0')
			return -1;
		int depth = 0;
		for (int i = close; i >= 0; i--)
		{
			char c = text[i];
			if (c == closeChar)
				depth++;
			else if (c == openChar)
			{
				depth--;
				if (depth == 0)
					return i;
			}
		}
		return -1;
	}

	/// <summary>
	/// Splits text at separator where it is outside literals and outside (), [], {} and, when
	/// angleBrackets is set, outside &lt;&gt;. Parts are returned untrimmed; an empty text gives an
	/// empty list.
	/// </summary>
	public static List<string> SplitTopLevel(string text, char separator, bool angleBrackets)
	{
		List<string> parts = new();
		if (text.Trim().Length == 0)
			return parts;
		int depth = 0;
		int angleDepth = 0;
		int start = 0;
		int i = 0;
		while (i < text.Length)
		{
			int next = SkipLiteral(text, i);
			if (next != i)
			{
				i = next;
				continue;
			}
			char c = text[i];
			if (c == '(' || c == '[' || c == '{')
				depth++;
			else if (c == ')' || c == ']' || c == '}')
				depth--;
			else if (angleBrackets && c == '<')
				angleDepth++;
			else if (angleBrackets && c == '>' && angleDepth > 0 && text[i - 1] != '-')
				angleDepth--;
			else if (c == separator && depth == 0 && angleDepth == 0)
			{
				parts.Add(text.Substring(start, i - start));
				start = i + 1;
			}
			i++;
		}
		parts.Add(text.Substring(start));
		return parts;
	}

	/// <summary>
	/// Index of the first '=' outside literals and outside (), [], {} and &lt;&gt; (the start of a
	/// default value or initializer); -1 when there is none.
	/// </summary>
	public static int IndexOfTopLevelEquals(string text)
	{
		int depth = 0;
		int i = 0;
		while (i < text.Length)
		{
			int next = SkipLiteral(text, i);
			if (next != i)
			{
				i = next;
				continue;
			}
			char c = text[i];
			if (c == '(' || c == '[' || c == '{' || c == '<')
				depth++;
			else if (c == ')' || c == ']' || c == '}' || c == '>')
				depth--;
			else if (c == '=' && depth <= 0)
				return i;
			i++;
		}
		return -1;
	}

	/// <summary>
	/// Index of word as a whole word at or after start, outside literals; -1 when absent. A word
	/// that starts or ends with a non-identifier character only needs a boundary on its word side.
	/// </summary>
	public static int IndexOfWord(string text, string word, int start)
	{
		if (word.Length == 0)
			return -1;
		int i = System.Math.Max(start, 0);
		while (i < text.Length)
		{
			int next = SkipLiteral(text, i);
			if (next != i)
			{
				i = next;
				continue;
			}
			if (string.CompareOrdinal(text, i, word, 0, word.Length) == 0 && IsWordAt(text, i, word.Length))
				return i;
			i++;
		}
		return -1;
	}

	/// <summary>
	/// True when the length characters at index are not glued to identifier characters on either
	/// side (only checked where the text itself begins or ends with an identifier character).
	/// </summary>
	public static bool IsWordAt(string text, int index, int length)
	{
		if (index + length > text.Length)
			return false;
		if (IsIdentifierChar(text[index]) && index > 0 && IsIdentifierChar(text[index - 1]))
			return false;
		int end = index + length;
		if (IsIdentifierChar(text[end - 1]) && end < text.Length && IsIdentifierChar(text[end]))
			return false;
		return true;
	}

	/// <summary>
	/// Replaces every whole-word occurrence of word outside literals.
	/// </summary>
	public static string ReplaceWord(string text, string word, string replacement)
	{
		int index = IndexOfWord(text, word, 0);
		while (index > -1)
		{
			text = text.Remove(index, word.Length).Insert(index, replacement);
			index = IndexOfWord(text, word, index + replacement.Length);
		}
		return text;
	}

	/// <summary>
	/// The identifier that ends just before end (trailing spaces skipped), with its start in
	/// start; "" when there is none.
	/// </summary>
	public static string IdentifierBefore(string text, int end, out int start)
	{
		int i = System.Math.Min(end, text.Length) - 1;
		while (i >= 0 && char.IsWhiteSpace(text[i]))
			i--;
		int last = i;
		while (i >= 0 && IsIdentifierChar(text[i]))
			i--;
		start = i + 1;
		return last >= start ? text.Substring(start, last - start + 1) : "";
	}

	/// <summary>
	/// The identifier that starts at or after index (leading spaces skipped), with the index just
	/// after it in end; "" when there is none.
	/// </summary>
	public static string IdentifierAfter(string text, int index, out int end)
	{
		int i = System.Math.Max(index, 0);
		while (i < text.Length && char.IsWhiteSpace(text[i]))
			i++;
		int first = i;
		while (i < text.Length && IsIdentifierChar(text[i]))
			i++;
		end = i;
		return text.Substring(first, i - first);
	}

	/// <summary>
	/// Index of the first non-space character at or after index; text.Length when none.
	/// </summary>
	public static int SkipSpaces(string text, int index) => Identifiers.SkipWhitespace(text, index);

	/// <summary>
	/// Collapses runs of white space to one space and trims.
	/// </summary>
	public static string NormalizeSpaces(string text)
	{
		StringBuilder result = new();
		bool space = false;
		foreach (char c in text.Trim())
		{
			if (char.IsWhiteSpace(c))
			{
				if (!space)
					result.Append(' ');
				space = true;
			}
			else
			{
				result.Append(c);
				space = false;
			}
		}
		return result.ToString();
	}
}
