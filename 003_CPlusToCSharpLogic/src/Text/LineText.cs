using System.Text;

/// <summary>
/// Searching, comparing, replacing and splitting one line (or one text) of code.
/// Word searches only match where the pattern's identifier ends are not glued to other identifier
/// characters. Code-aware helpers skip string and character literals. The bool that ends each
/// string-pattern helper is the case option; every caller asks for an ordinal, case-sensitive match.
/// An index of -1 or past the end never throws: searches then find nothing.
/// </summary>
internal static class LineText
{
	/// <summary>
	/// Indentation of the line being converted. The passes set it per line; inserted lines use it.
	/// </summary>
	public static string CurrentIndentation { get; set; } = "";

	/// <summary>
	/// The indentation given to a line that is inserted before the current one.
	/// </summary>
	public static string DefaultIndent => CurrentIndentation;

	/// <summary>
	/// One indentation level of the generated code.
	/// </summary>
	public static string IndentUnit => Layout.OutputLayout.Indent;

	public static string Indent(int levels)
	{
		return levels <= 0 ? "" : TextEdit.Repeat(levels, IndentUnit);
	}

	public static bool IsIdentifierChar(char c)
	{
		return char.IsLetterOrDigit(c) || c == '_';
	}

	private static StringComparison Comparison(bool caseSensitive)
	{
		return caseSensitive ? StringComparison.Ordinal : StringComparison.OrdinalIgnoreCase;
	}

	/// <summary>
	/// True when the word fits at index with no identifier character glued to an identifier end of it.
	/// </summary>
	private static bool IsWordMatch(string text, int index, string word, bool caseSensitive)
	{
		if (index < 0 || index + word.Length > text.Length || string.Compare(text, index, word, 0, word.Length, Comparison(caseSensitive)) != 0)
		{
			return false;
		}
		if (IsIdentifierChar(word[0]) && index > 0 && IsIdentifierChar(text[index - 1]))
		{
			return false;
		}
		int after = index + word.Length;
		if (IsIdentifierChar(word[word.Length - 1]) && after < text.Length && IsIdentifierChar(text[after]))
		{
			return false;
		}
		return true;
	}

	/// <summary>
	/// Marks every character that lies in a string or character literal (quotes included) and,
	/// when asked, in a // or /* */ comment.
	/// </summary>
	public static bool[] NonCodeMask(string text, bool includeComments)
	{
		bool[] mask = new bool[text?.Length ?? 0];
		if (text == null)
		{
			return mask;
		}
		int i = 0;
		while (i < text.Length)
		{
			char c = text[i];
			if (c == '/' && i + 1 < text.Length && (text[i + 1] == '/' || text[i + 1] == '*'))
			{
				int end;
				if (text[i + 1] == '/')
				{
					end = text.IndexOfAny(new[] { '\r', '\n' }, i);
					if (end < 0)
					{
						end = text.Length;
					}
				}
				else
				{
					end = text.IndexOf("*/", i + 2, StringComparison.Ordinal);
					end = end < 0 ? text.Length : end + 2;
				}
				if (includeComments)
				{
					for (int k = i; k < end; k++)
					{
						mask[k] = true;
					}
				}
				i = end;
				continue;
			}
			if (c == '"' || c == '\'')
			{
				int close = LiteralEnd(text, i);
				if (close < 0)
				{
					i++;
					continue;
				}
				int start = LiteralPrefixStart(text, i);
				for (int k = start; k <= close; k++)
				{
					mask[k] = true;
				}
				i = close + 1;
				continue;
			}
			i++;
		}
		return mask;
	}

	/// <summary>
	/// Start of the literal prefix (L, u, U, u8, R and their combinations) before the quote at quoteIndex.
	/// </summary>
	private static int LiteralPrefixStart(string text, int quoteIndex)
	{
		int start = quoteIndex;
		while (start > 0 && quoteIndex - start < 3 && "LuUR8".IndexOf(text[start - 1]) >= 0)
		{
			start--;
		}
		if (start < quoteIndex && start > 0 && IsIdentifierChar(text[start - 1]))
		{
			return quoteIndex;
		}
		return start;
	}

	/// <summary>
	/// Index of the quote that closes the literal opened at quoteIndex, -1 if it is not a literal.
	/// A ' glued to a digit is a digit separator, and a ' with no close within a few characters is
	/// an apostrophe, not a character literal.
	/// </summary>
	private static int LiteralEnd(string text, int quoteIndex)
	{
		char quote = text[quoteIndex];
		if (quote == '\'')
		{
			if (quoteIndex > 0 && char.IsLetterOrDigit(text[quoteIndex - 1]) && LiteralPrefixStart(text, quoteIndex) == quoteIndex)
			{
				return -1;
			}
			for (int k = quoteIndex + 1; k < text.Length && k <= quoteIndex + 12; k++)
			{
				if (text[k] == '\\')
				{
					k++;
				}
				else if (text[k] == '\'')
				{
					return k;
				}
			}
			return -1;
		}
		// raw string R"delim( ... )delim"
		if (quoteIndex > 0 && text[quoteIndex - 1] == 'R' && LiteralPrefixStart(text, quoteIndex) < quoteIndex)
		{
			int open = text.IndexOf('(', quoteIndex + 1);
			if (open > 0)
			{
				string terminator = ")" + text.Substring(quoteIndex + 1, open - quoteIndex - 1) + "\"";
				int end = text.IndexOf(terminator, open + 1, StringComparison.Ordinal);
				return end < 0 ? text.Length - 1 : end + terminator.Length - 1;
			}
		}
		for (int k = quoteIndex + 1; k < text.Length; k++)
		{
			if (text[k] == '\\')
			{
				k++;
			}
			else if (text[k] == quote)
			{
				return k;
			}
			else if (text[k] == '\n')
			{
				// an unclosed string ends with its line
				return k - 1;
			}
		}
		return text.Length - 1;
	}

	/// <summary>
	/// Next quote char at or after startIndex that opens a literal (escaped quotes and quotes inside
	/// other literals skipped); -1 if none.
	/// </summary>
	public static int IndexOfStringStart(string text, char quote, int startIndex)
	{
		if (string.IsNullOrEmpty(text))
		{
			return -1;
		}
		int i = 0;
		while (i < text.Length)
		{
			char c = text[i];
			if (c == '"' || c == '\'')
			{
				int close = LiteralEnd(text, i);
				if (c == quote && i >= startIndex && (close >= 0 || c == '"'))
				{
					return i;
				}
				i = close < 0 ? i + 1 : close + 1;
				continue;
			}
			i++;
		}
		return -1;
	}

	/// <summary>
	/// The unescaped quote that closes the literal whose opening quote is at openQuoteIndex; -1 if none.
	/// </summary>
	public static int FindClosingQuote(string text, int openQuoteIndex)
	{
		if (text == null || openQuoteIndex < 0 || openQuoteIndex >= text.Length)
		{
			return -1;
		}
		char quote = text[openQuoteIndex];
		for (int k = openQuoteIndex + 1; k < text.Length; k++)
		{
			if (text[k] == '\\')
			{
				k++;
			}
			else if (text[k] == quote)
			{
				return k;
			}
		}
		return -1;
	}

	/// <summary>
	/// True when the text from start up to end (exclusive) is directly enclosed in double quotes.
	/// </summary>
	public static bool IsQuoted(string text, int start, int end)
	{
		if (text == null || start < 1 || end >= text.Length || start > end)
		{
			return false;
		}
		return text[start - 1] == '"' && text[end] == '"' && IndexOfStringStart(text, '"', start - 1) == start - 1;
	}

	/// <summary>
	/// True when the trimmed text is exactly one string literal (with an optional L/u/U/u8/R prefix).
	/// </summary>
	public static bool IsStringLiteral(string text)
	{
		if (string.IsNullOrWhiteSpace(text))
		{
			return false;
		}
		string s = text.Trim();
		int quote = s.IndexOf('"');
		if (quote < 0 || s[s.Length - 1] != '"' || LiteralPrefixStart(s, quote) != 0)
		{
			return false;
		}
		return LiteralEnd(s, quote) == s.Length - 1;
	}

	/// <summary>
	/// First whole-word match of word at or after startIndex that is not inside a string or
	/// character literal; -1 if none.
	/// </summary>
	public static int IndexOfWord(string text, string word, int startIndex, bool caseSensitive)
	{
		if (string.IsNullOrEmpty(text) || string.IsNullOrEmpty(word))
		{
			return -1;
		}
		bool[] mask = null;
		int i = Math.Max(0, startIndex);
		while (i <= text.Length - word.Length)
		{
			int found = text.IndexOf(word, i, Comparison(caseSensitive));
			if (found < 0)
			{
				return -1;
			}
			if (IsWordMatch(text, found, word, caseSensitive))
			{
				mask ??= NonCodeMask(text, false);
				if (!mask[found])
				{
					return found;
				}
			}
			i = found + 1;
		}
		return -1;
	}

	/// <summary>
	/// Last whole-word match of word outside literals that starts at or before startIndex (-1 = from
	/// the end); -1 if none.
	/// </summary>
	public static int LastIndexOfWord(string text, string word, int startIndex, bool caseSensitive)
	{
		if (string.IsNullOrEmpty(text) || string.IsNullOrEmpty(word))
		{
			return -1;
		}
		bool[] mask = null;
		int i = startIndex < 0 || startIndex > text.Length - word.Length ? text.Length - word.Length : startIndex;
		for (; i >= 0; i--)
		{
			if (IsWordMatch(text, i, word, caseSensitive))
			{
				mask ??= NonCodeMask(text, false);
				if (!mask[i])
				{
					return i;
				}
			}
		}
		return -1;
	}

	/// <summary>
	/// IndexOfWord that also rejects a match that is itself qualified (preceded by :: or .).
	/// </summary>
	public static int IndexOfQualifiedName(string text, string name, int startIndex, bool caseSensitive)
	{
		int index = startIndex - 1;
		while ((index = IndexOfWord(text, name, index + 1, caseSensitive)) > -1)
		{
			if (!IsPrecededByQualifier(text, index))
			{
				return index;
			}
		}
		return -1;
	}

	/// <summary>
	/// Index of name in text that had its whitespace taken out, where the name may run on from
	/// the return type before it ("intFoo::operator[](inti)"): only its end must be a word end,
	/// and it must not be qualified further (preceded by :: or .). Literals are skipped; -1 if
	/// none.
	/// </summary>
	public static int IndexOfNameInCompactText(string text, string name, int startIndex, bool caseSensitive)
	{
		if (string.IsNullOrEmpty(text) || string.IsNullOrEmpty(name))
		{
			return -1;
		}
		StringComparison comparison = caseSensitive ? StringComparison.Ordinal : StringComparison.OrdinalIgnoreCase;
		bool[] mask = null;
		int index = Math.Max(0, startIndex) - 1;
		while ((index = text.IndexOf(name, index + 1, comparison)) > -1)
		{
			int after = index + name.Length;
			if (after < text.Length && IsIdentifierChar(text[after]) && IsIdentifierChar(name[name.Length - 1]))
			{
				continue;
			}
			if (IsPrecededByQualifier(text, index))
			{
				continue;
			}
			mask ??= NonCodeMask(text, false);
			if (!mask[index])
			{
				return index;
			}
		}
		return -1;
	}

	/// <summary>
	/// name as text spells it, whitespace aside: for "Foo::operator []" in
	/// "int Foo::operator[](int i)" gives "Foo::operator[]". name itself when text holds it as it
	/// is or not at all.
	/// </summary>
	public static string FindSpelling(string text, string name)
	{
		if (string.IsNullOrEmpty(text) || string.IsNullOrEmpty(name) || IndexOfCode(text, name, 0, true) > -1)
		{
			return name;
		}
		bool[] mask = NonCodeMask(text, false);
		for (int start = 0; start < text.Length; start++)
		{
			if (mask[start] || text[start] != name[0] || (start > 0 && IsIdentifierChar(text[start - 1]) && IsIdentifierChar(name[0])))
			{
				continue;
			}
			int t = start;
			int n = 0;
			while (n < name.Length && t < text.Length)
			{
				if (char.IsWhiteSpace(name[n]))
				{
					n++;
				}
				else if (char.IsWhiteSpace(text[t]))
				{
					t++;
				}
				else if (text[t] == name[n])
				{
					t++;
					n++;
				}
				else
				{
					break;
				}
			}
			if (n == name.Length && !(t < text.Length && IsIdentifierChar(text[t]) && IsIdentifierChar(name[name.Length - 1])))
			{
				return text.Substring(start, t - start);
			}
		}
		return name;
	}

	private static bool IsPrecededByQualifier(string text, int index)
	{
		int k = index - 1;
		while (k >= 0 && char.IsWhiteSpace(text[k]))
		{
			k--;
		}
		if (k < 0)
		{
			return false;
		}
		return text[k] == '.' || (text[k] == ':' && k > 0 && text[k - 1] == ':') || (text[k] == '>' && k > 0 && text[k - 1] == '-');
	}

	/// <summary>
	/// First occurrence of c at or after startIndex outside string and character literals; -1 if none.
	/// </summary>
	public static int IndexOfCode(string text, char c, int startIndex)
	{
		if (string.IsNullOrEmpty(text) || startIndex >= text.Length)
		{
			return -1;
		}
		bool[] mask = NonCodeMask(text, false);
		for (int i = Math.Max(0, startIndex); i < text.Length; i++)
		{
			if (text[i] == c && !mask[i])
			{
				return i;
			}
		}
		return -1;
	}

	/// <summary>
	/// First occurrence of find at or after startIndex that starts outside string and character
	/// literals, word-bounded like IndexOfWord ("static" is not found in "static_cast"); -1 if none.
	/// </summary>
	public static int IndexOfCode(string text, string find, int startIndex, bool caseSensitive)
	{
		if (string.IsNullOrEmpty(text) || string.IsNullOrEmpty(find) || startIndex >= text.Length)
		{
			return -1;
		}
		bool[] mask = NonCodeMask(text, false);
		int i = Math.Max(0, startIndex);
		while (i <= text.Length - find.Length)
		{
			int found = text.IndexOf(find, i, Comparison(caseSensitive));
			if (found < 0)
			{
				return -1;
			}
			// a pattern that begins with a quote may begin a literal
			if ((!mask[found] || ((find[0] == '"' || find[0] == '\'') && LiteralStartsAt(text, found))) && IsWordMatch(text, found, find, caseSensitive))
			{
				return found;
			}
			i = found + 1;
		}
		return -1;
	}

	private static bool LiteralStartsAt(string text, int index)
	{
		return IndexOfStringStart(text, text[index], index) == index;
	}

	/// <summary>
	/// True when find starts at index, after skipping whitespace from index if asked; the
	/// identifier ends of find must not be glued to other identifier characters.
	/// </summary>
	public static bool MatchesAt(string text, int index, string find, bool skipWhitespace, bool caseSensitive)
	{
		if (string.IsNullOrEmpty(text) || string.IsNullOrEmpty(find) || index < 0)
		{
			return false;
		}
		int i = index;
		if (skipWhitespace)
		{
			while (i < text.Length && char.IsWhiteSpace(text[i]))
			{
				i++;
			}
		}
		return IsWordMatch(text, i, find, caseSensitive);
	}

	/// <summary>
	/// True when the character at index (after skipping whitespace if asked) is c.
	/// </summary>
	public static bool MatchesAt(string text, int index, char c, bool skipWhitespace = true)
	{
		if (string.IsNullOrEmpty(text) || index < 0)
		{
			return false;
		}
		int i = index;
		if (skipWhitespace)
		{
			while (i < text.Length && char.IsWhiteSpace(text[i]))
			{
				i++;
			}
		}
		return i < text.Length && text[i] == c;
	}

	/// <summary>
	/// True when find ends at endIndex (inclusive), after skipping whitespace backwards from endIndex
	/// if asked; word-bounded like MatchesAt.
	/// </summary>
	public static bool MatchesBefore(string text, int endIndex, string find, bool skipWhitespace, bool caseSensitive)
	{
		if (string.IsNullOrEmpty(text) || string.IsNullOrEmpty(find) || endIndex < 0)
		{
			return false;
		}
		int i = Math.Min(endIndex, text.Length - 1);
		if (skipWhitespace)
		{
			while (i >= 0 && char.IsWhiteSpace(text[i]))
			{
				i--;
			}
		}
		return IsWordMatch(text, i - find.Length + 1, find, caseSensitive);
	}

	/// <summary>
	/// True when the character at endIndex (after skipping whitespace backwards if asked) is c.
	/// </summary>
	public static bool MatchesBefore(string text, int endIndex, char c, bool skipWhitespace = true)
	{
		if (string.IsNullOrEmpty(text) || endIndex < 0)
		{
			return false;
		}
		int i = Math.Min(endIndex, text.Length - 1);
		if (skipWhitespace)
		{
			while (i >= 0 && char.IsWhiteSpace(text[i]))
			{
				i--;
			}
		}
		return i >= 0 && text[i] == c;
	}

	/// <summary>
	/// First non-whitespace character at or after index; '\0' if none.
	/// </summary>
	public static char NextNonSpaceChar(string text, int index)
	{
		if (text == null)
		{
			return '\0';
		}
		for (int i = Math.Max(0, index); i < text.Length; i++)
		{
			if (!char.IsWhiteSpace(text[i]))
			{
				return text[i];
			}
		}
		return '\0';
	}

	/// <summary>
	/// Last non-whitespace character at or before index; '\0' if none.
	/// </summary>
	public static char PreviousNonSpaceChar(string text, int index)
	{
		if (text == null || index < 0)
		{
			return '\0';
		}
		for (int i = Math.Min(index, text.Length - 1); i >= 0; i--)
		{
			if (!char.IsWhiteSpace(text[i]))
			{
				return text[i];
			}
		}
		return '\0';
	}

	/// <summary>
	/// Number of whole-word matches of word outside literals.
	/// </summary>
	public static int CountWord(string text, string word)
	{
		if (string.IsNullOrEmpty(text) || string.IsNullOrEmpty(word))
		{
			return 0;
		}
		bool[] mask = NonCodeMask(text, false);
		int count = 0;
		int index = -1;
		while ((index = IndexOfWord(text, word, index + 1, true)) > -1)
		{
			if (!mask[index])
			{
				count++;
				index += word.Length - 1;
			}
		}
		return count;
	}

	public static string Repeat(int count, string text)
	{
		return TextEdit.Repeat(count, text);
	}

	/// <summary>
	/// Splits at separator where it is outside (), [], {}, template &lt;&gt; and literals.
	/// Pieces are neither trimmed nor dropped unless removeEmptyEntries (then blank pieces go).
	/// </summary>
	public static List<string> SplitOutsideBrackets(string text, char separator, bool removeEmptyEntries)
	{
		List<string> pieces = new List<string>();
		if (text == null)
		{
			return pieces;
		}
		bool[] mask = NonCodeMask(text, false);
		int depth = 0;
		int start = 0;
		for (int i = 0; i < text.Length; i++)
		{
			if (mask[i])
			{
				continue;
			}
			char c = text[i];
			if (c == separator && depth == 0)
			{
				pieces.Add(text.Substring(start, i - start));
				start = i + 1;
				continue;
			}
			switch (c)
			{
				case '(':
				case '[':
				case '{':
					depth++;
					break;
				case ')':
				case ']':
				case '}':
					if (depth > 0)
					{
						depth--;
					}
					break;
				case '<':
					// a template list follows its name directly ("map<int, int>"); "a < b" is a comparison
					if (separator != '<' && separator != '>' && i > 0 && IsIdentifierChar(text[i - 1]) && i + 1 < text.Length && text[i + 1] != '<' && text[i + 1] != '=')
					{
						int close = Brackets.FindClosingAngle(text, i);
						if (close > i && (separator != '\n' || text.IndexOf('\n', i, close - i) < 0) && text.IndexOf(separator, i, close - i) >= 0)
						{
							// a template argument list: its separators belong to it
							i = close;
						}
					}
					break;
			}
		}
		pieces.Add(text.Substring(start));
		if (removeEmptyEntries)
		{
			pieces.RemoveAll(p => p.Trim().Length == 0);
		}
		return pieces;
	}

	public static List<string> SplitOutsideBrackets(string text, char separator)
	{
		return SplitOutsideBrackets(text, separator, false);
	}

	/// <summary>
	/// Splits at \r\n, \n or \r; nothing trimmed.
	/// </summary>
	public static List<string> SplitLines(string text)
	{
		if (text == null)
		{
			return new List<string>();
		}
		return new List<string>(text.Replace("\r\n", "\n").Replace('\r', '\n').Split('\n'));
	}

	/// <summary>
	/// Replaces whole-word matches of find outside literals (the first only unless replaceAll).
	/// </summary>
	public static string ReplaceWord(string text, string find, string replacement, bool replaceAll, bool caseSensitive)
	{
		return ReplaceMatches(text, find, replacement, replaceAll, caseSensitive, false);
	}

	/// <summary>
	/// ReplaceWord that leaves qualified matches (preceded by :: or .) alone.
	/// </summary>
	public static string ReplaceQualifiedName(string text, string name, string replacement, bool replaceAll, bool caseSensitive)
	{
		return ReplaceMatches(text, name, replacement, replaceAll, caseSensitive, true);
	}

	private static string ReplaceMatches(string text, string find, string replacement, bool replaceAll, bool caseSensitive, bool unqualifiedOnly)
	{
		if (string.IsNullOrEmpty(text) || string.IsNullOrEmpty(find))
		{
			return text;
		}
		replacement ??= "";
		bool[] mask = NonCodeMask(text, false);
		StringBuilder result = new StringBuilder();
		int copied = 0;
		int index = -1;
		while ((index = IndexOfWord(text, find, index + 1, caseSensitive)) > -1)
		{
			if (mask[index] || (unqualifiedOnly && IsPrecededByQualifier(text, index)))
			{
				continue;
			}
			result.Append(text, copied, index - copied).Append(replacement);
			copied = index + find.Length;
			index = copied - 1;
			if (!replaceAll)
			{
				break;
			}
		}
		if (copied == 0)
		{
			return text;
		}
		return result.Append(text, copied, text.Length - copied).ToString();
	}

	/// <summary>
	/// Plain ordinal replacement (no word check, literals included): the first only unless replaceAll.
	/// </summary>
	public static string ReplaceText(string text, string find, string replacement, bool replaceAll, bool caseSensitive)
	{
		if (string.IsNullOrEmpty(text) || string.IsNullOrEmpty(find))
		{
			return text;
		}
		replacement ??= "";
		if (replaceAll)
		{
			return text.Replace(find, replacement, Comparison(caseSensitive));
		}
		int index = text.IndexOf(find, Comparison(caseSensitive));
		return index < 0 ? text : text.Substring(0, index) + replacement + text.Substring(index + find.Length);
	}

	/// <summary>
	/// Each run of spaces and tabs after the indentation becomes one space; the indentation and
	/// literals are kept, trailing whitespace is removed.
	/// </summary>
	public static void CollapseSpaces(ref string text)
	{
		if (string.IsNullOrEmpty(text))
		{
			return;
		}
		string indentation = Indentation(text);
		if (indentation.Length == text.Length)
		{
			return;
		}
		bool[] mask = NonCodeMask(text, false);
		StringBuilder result = new StringBuilder(indentation);
		for (int i = indentation.Length; i < text.Length; i++)
		{
			char c = text[i];
			if (!mask[i] && (c == ' ' || c == '\t'))
			{
				int end = i;
				while (end + 1 < text.Length && !mask[end + 1] && (text[end + 1] == ' ' || text[end + 1] == '\t'))
				{
					end++;
				}
				if (end + 1 < text.Length)
				{
					result.Append(' ');
				}
				i = end;
				continue;
			}
			result.Append(c);
		}
		text = result.ToString();
	}

	/// <summary>
	/// Removes text[index] when it is a space.
	/// </summary>
	public static void RemoveSpaceAt(ref string text, int index)
	{
		if (text != null && index >= 0 && index < text.Length && (text[index] == ' ' || text[index] == '\t'))
		{
			text = text.Remove(index, 1);
		}
	}

	/// <summary>
	/// The last per-line clean-up of the output: runs of blanks inside the code become one space
	/// (indentation, literals and comments kept) and trailing whitespace is removed.
	/// </summary>
	public static string NormalizeLine(string line)
	{
		if (string.IsNullOrEmpty(line))
		{
			return line;
		}
		string indentation = Indentation(line);
		if (indentation.Length == line.Length)
		{
			return "";
		}
		bool[] mask = NonCodeMask(line, true);
		StringBuilder result = new StringBuilder(indentation);
		for (int i = indentation.Length; i < line.Length; i++)
		{
			char c = line[i];
			if (!mask[i] && (c == ' ' || c == '\t') && i > 0 && (line[i - 1] == ' ' || line[i - 1] == '\t') && !mask[i - 1])
			{
				continue;
			}
			result.Append(c);
		}
		return result.ToString().TrimEnd();
	}

	/// <summary>
	/// Leading whitespace of line; "" if none.
	/// </summary>
	public static string Indentation(string line)
	{
		if (string.IsNullOrEmpty(line))
		{
			return "";
		}
		int i = 0;
		while (i < line.Length && char.IsWhiteSpace(line[i]))
		{
			i++;
		}
		return line.Substring(0, i);
	}

	/// <summary>
	/// A leading oldIndent becomes newIndent; any other line is returned unchanged. An empty
	/// oldIndent (a line moved from column 0) gets newIndent put before it, blank lines excepted.
	/// </summary>
	public static string ReplaceIndentation(string line, string oldIndent, string newIndent)
	{
		if (string.IsNullOrEmpty(oldIndent) && !string.IsNullOrWhiteSpace(line))
		{
			return (newIndent ?? "") + line;
		}
		if (line == null || string.IsNullOrEmpty(oldIndent) || !line.StartsWith(oldIndent, StringComparison.Ordinal))
		{
			return line;
		}
		return (newIndent ?? "") + line.Substring(oldIndent.Length);
	}

	/// <summary>
	/// Removes up to count leading whitespace characters.
	/// </summary>
	public static string Outdent(string line, int count)
	{
		if (string.IsNullOrEmpty(line))
		{
			return line;
		}
		int i = 0;
		while (i < count && i < line.Length && char.IsWhiteSpace(line[i]))
		{
			i++;
		}
		return line.Substring(i);
	}

	/// <summary>
	/// Removes the leading whitespace of text and hands it back.
	/// </summary>
	public static void SplitLeadingWhitespace(ref string text, out string whitespace)
	{
		whitespace = Indentation(text);
		if (whitespace.Length > 0)
		{
			text = text.Substring(whitespace.Length);
		}
	}
}
