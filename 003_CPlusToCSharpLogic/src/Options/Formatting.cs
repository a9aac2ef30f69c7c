namespace Options;

/// <summary>
/// Formatting options applied by the final pass, and the steps that apply them to one line.
/// </summary>
public static class Formatting
{
	private static readonly string[] _keywordsBeforeParenthesis = { "if", "for", "foreach", "while", "switch", "catch", "using", "lock", "fixed" };

	// The block headers of the braces still open in the file being formatted (for EndOfBlockComments).
	private static readonly Stack<string> _openBlockHeaders = new Stack<string>();
	private static List<string> _trackedLines;
	private static string _lastCodeLine = "";
	private static string _closedBlockHeader;

	public static BraceStyle Braces { get; set; } = BraceStyle.NextLine;

	/// <summary>
	/// Put a space between a statement keyword and its parenthesis: "if(" becomes "if (".
	/// </summary>
	public static bool SpaceAfterKeywords { get; set; } = true;

	/// <summary>
	/// Indent with IndentSize spaces a level instead of a tab.
	/// </summary>
	public static bool IndentWithSpaces { get; set; } = false;

	public static int IndentSize { get; set; } = 4;

	/// <summary>
	/// Put a space after the "//" of a comment that starts right after it ("///" is left alone).
	/// </summary>
	public static bool SpaceAfterCommentMarker { get; set; } = false;

	/// <summary>
	/// Put "// end of ..." after the closing brace of a namespace, type or method.
	/// </summary>
	public static bool EndOfBlockComments { get; set; } = false;

	/// <summary>
	/// Drop a blank line directly after an opening brace or directly before a closing brace.
	/// </summary>
	public static bool RemoveBlankLinesInsideBraces { get; set; } = false;

	/// <summary>
	/// True when the braces of each line must be recorded (RecordBraceLine) before ProcessBraces.
	/// </summary>
	public static bool TrackBraces => EndOfBlockComments;

	/// <summary>
	/// Applies the per-line formatting options to a converted code line (not a comment or directive).
	/// String and character literals are left as they are.
	/// </summary>
	public static void ApplyLineOptions(ref string line)
	{
		if (!SpaceAfterKeywords || line.IndexOf('(') == -1)
			return;
		bool[] inLiteral = MarkLiterals(line);
		for (int i = 0; i < line.Length; i++)
		{
			if (inLiteral[i] || !Identifiers.IsIdentifierStart(line[i]) || (i > 0 && LineText.IsIdentifierChar(line[i - 1])))
				continue;
			int end = i;
			while (end < line.Length && LineText.IsIdentifierChar(line[end]))
				end++;
			if (end < line.Length && line[end] == '(' && Array.IndexOf(_keywordsBeforeParenthesis, line.Substring(i, end - i)) > -1)
			{
				line = line.Insert(end, " ");
				inLiteral = MarkLiterals(line);
				end++;
			}
			i = end - 1;
		}
	}

	/// <summary>
	/// Re-indents a code line: with IndentWithSpaces on, each leading tab becomes IndentSize spaces.
	/// </summary>
	public static void AdjustIndentation(ref string line, List<string> lines, int lineIndex)
	{
		if (!IndentWithSpaces || IndentSize <= 0 || !line.StartsWith('\t'))
			return;
		int tabCount = 0;
		while (tabCount < line.Length && line[tabCount] == '\t')
			tabCount++;
		line = new string(' ', tabCount * IndentSize) + line.Substring(tabCount);
	}

	/// <summary>
	/// Formats a whole comment line, or a trailing comment that already has its "//" prefix:
	/// trailing whitespace is removed and, with SpaceAfterCommentMarker on, a space is put after "//".
	/// </summary>
	public static string FormatComment(string comment)
	{
		if (string.IsNullOrEmpty(comment))
			return comment;
		string formatted = comment.TrimEnd();
		if (!SpaceAfterCommentMarker)
			return formatted;
		int markerIndex = formatted.IndexOf("//", StringComparison.Ordinal);
		if (markerIndex == -1 || formatted.AsSpan(0, markerIndex).Trim().Length > 0)
			return formatted;
		int textIndex = markerIndex + 2;
		if (textIndex < formatted.Length && formatted[textIndex] != ' ' && formatted[textIndex] != '\t' && formatted[textIndex] != '/')
			formatted = formatted.Insert(textIndex, " ");
		return formatted;
	}

	/// <summary>
	/// Records the braces of a code line, so the header of each open block is known when its
	/// closing brace comes. A new line list starts a new file.
	/// </summary>
	public static void RecordBraceLine(string line, List<string> lines, int lineIndex)
	{
		if (!ReferenceEquals(lines, _trackedLines))
		{
			_trackedLines = lines;
			_openBlockHeaders.Clear();
			_lastCodeLine = "";
		}
		_closedBlockHeader = null;
		string trimmed = line.Trim();
		if (trimmed.Length == 0)
			return;
		CountBraces(line, out int opens, out int closes, out _);
		if (trimmed[0] == '}' && _openBlockHeaders.Count > 0)
		{
			_closedBlockHeader = _openBlockHeaders.Pop();
			closes--;
		}
		// Braces opened and closed on the same line ("{ }") leave nothing open.
		int netOpened = opens - closes;
		for (int i = netOpened; i < 0 && _openBlockHeaders.Count > 0; i++)
			_openBlockHeaders.Pop();
		for (int i = netOpened; i > 0; i--)
			_openBlockHeaders.Push(trimmed == "{" ? _lastCodeLine : trimmed.TrimEnd('{').TrimEnd());
		if (trimmed != "{" && trimmed[0] != '}')
			_lastCodeLine = trimmed;
	}

	/// <summary>
	/// Applies the brace options to a code line. NextLine moves an opening brace at the end of the
	/// line to a line of its own (and "} else" is split the same way); SameLine joins a following
	/// line that holds only "{" onto this one, moving lineIndex past it. removeLine is true when the
	/// line is to be dropped.
	/// </summary>
	public static void ProcessBraces(ref string line, List<string> lines, ref int lineIndex, out bool removeLine)
	{
		removeLine = false;
		// A restored multi-line raw string is left exactly as it is.
		if (line.IndexOf('\n') > -1)
			return;
		string trimmed = line.Trim();
		if (trimmed.Length == 0)
		{
			removeLine = RemoveBlankLinesInsideBraces && (PreviousCodeLine(lines, lineIndex).EndsWith('{') || NextCodeLine(lines, lineIndex).StartsWith('}'));
			return;
		}
		string indentation = line.Substring(0, line.Length - line.TrimStart().Length);
		if (Braces == BraceStyle.NextLine)
		{
			if (trimmed.Length > 1)
			{
				string split = "";
				string rest = trimmed;
				// "} else {" becomes "}", "else" and "{", each on a line of its own.
				if (rest[0] == '}' && StartsWithWord(rest.Substring(1).TrimStart(), "else", "catch", "finally"))
				{
					split = indentation + "}\r\n";
					rest = rest.Substring(1).TrimStart();
				}
				CountBraces(rest, out _, out _, out int endingBraceIndex);
				if (endingBraceIndex > 0)
					rest = rest.Substring(0, endingBraceIndex).TrimEnd() + "\r\n" + indentation + "{";
				if (split.Length > 0 || rest != trimmed)
					line = split + indentation + rest;
			}
		}
		else if (trimmed != "{" && !trimmed.EndsWith('{') && !trimmed.EndsWith(';') && !trimmed.EndsWith(',') && lineIndex + 1 < lines.Count && lines[lineIndex + 1].Trim() == "{")
		{
			line = line.TrimEnd() + " {";
			lineIndex++;
			if (TrackBraces)
			{
				_openBlockHeaders.Push(trimmed);
				_lastCodeLine = trimmed;
			}
		}
		if (EndOfBlockComments && _closedBlockHeader != null && (trimmed == "}" || trimmed == "};") && IsNamedBlockHeader(_closedBlockHeader))
			line = line + " // end of " + _closedBlockHeader;
	}

	// A namespace, type or method header, the blocks that get an end-of-block comment.
	private static bool IsNamedBlockHeader(string header)
	{
		if (header.Length == 0)
			return false;
		foreach (string keyword in new[] { "namespace", "class", "struct", "interface", "enum" })
		{
			if (Identifiers.IndexOfWholeWord(header, keyword, 0) > -1)
				return true;
		}
		// A method header ends with its parameter list, but statements such as if (...) do too.
		return header.EndsWith(')') && !StartsWithWord(header, "if", "else", "for", "foreach", "while", "switch", "catch", "using", "lock", "fixed", "do", "try");
	}

	private static string PreviousCodeLine(List<string> lines, int lineIndex)
	{
		for (int i = lineIndex - 1; i >= 0; i--)
		{
			string trimmed = lines[i].Trim();
			if (trimmed.Length > 0 && trimmed != "ignore")
				return trimmed;
		}
		return "";
	}

	private static string NextCodeLine(List<string> lines, int lineIndex)
	{
		for (int i = lineIndex + 1; i < lines.Count; i++)
		{
			string trimmed = lines[i].Trim();
			if (trimmed.Length > 0 && trimmed != "ignore")
				return trimmed;
		}
		return "";
	}

	// Counts the braces of line outside string and character literals, and gives the index of the
	// opening brace that ends the line (-1 if the line does not end with one outside a literal).
	private static void CountBraces(string line, out int opens, out int closes, out int endingBraceIndex)
	{
		opens = 0;
		closes = 0;
		endingBraceIndex = -1;
		bool[] inLiteral = MarkLiterals(line);
		for (int i = 0; i < line.Length; i++)
		{
			if (inLiteral[i])
			{
				endingBraceIndex = -1;
				continue;
			}
			if (line[i] == '{')
				opens++;
			else if (line[i] == '}')
				closes++;
			if (!char.IsWhiteSpace(line[i]))
				endingBraceIndex = line[i] == '{' ? i : -1;
		}
	}

	// Marks the characters that belong to string or character literals, quotes included. Regular
	// ("\""), verbatim (@"""") and interpolated strings and character literals are recognised.
	private static bool[] MarkLiterals(string line)
	{
		bool[] inLiteral = new bool[line.Length];
		int i = 0;
		while (i < line.Length)
		{
			char c = line[i];
			if (c != '"' && c != '\'')
			{
				i++;
				continue;
			}
			bool isVerbatim = c == '"' && ((i > 0 && line[i - 1] == '@') || (i > 1 && line[i - 1] == '$' && line[i - 2] == '@'));
			int start = i;
			i++;
			while (i < line.Length)
			{
				if (!isVerbatim && line[i] == '\\')
				{
					i += 2;
					continue;
				}
				if (line[i] == c)
				{
					// A doubled quote inside a verbatim string is an escaped quote.
					if (isVerbatim && i + 1 < line.Length && line[i + 1] == '"')
					{
						i += 2;
						continue;
					}
					break;
				}
				i++;
			}
			int end = Math.Min(i, line.Length - 1);
			for (int j = start; j <= end; j++)
				inLiteral[j] = true;
			i = end + 1;
		}
		return inLiteral;
	}

	private static bool StartsWithWord(string text, params string[] words)
	{
		foreach (string word in words)
		{
			if (text.StartsWith(word, StringComparison.Ordinal) && (text.Length == word.Length || !LineText.IsIdentifierChar(text[word.Length])))
				return true;
		}
		return false;
	}
}
