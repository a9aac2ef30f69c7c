/// <summary>
/// Navigating the list of code lines: code lines, block bodies and their closing braces.
/// Blank lines and the "ignore" placeholder count as no code.
/// </summary>
internal static class LineSearch
{
	private const string IgnoredLine = "ignore";

	/// <summary>
	/// True when the line holds no code: blank or the "ignore" placeholder (and, when asked, a
	/// comment-only line).
	/// </summary>
	public static bool IsBlank(string line, bool commentsAreBlank = false)
	{
		if (line == null)
		{
			return true;
		}
		string trimmed = line.Trim();
		if (trimmed.Length == 0 || trimmed == IgnoredLine)
		{
			return true;
		}
		return commentsAreBlank && (trimmed.StartsWith("//", StringComparison.Ordinal) || (trimmed.StartsWith("/*", StringComparison.Ordinal) && trimmed.EndsWith("*/", StringComparison.Ordinal)));
	}

	/// <summary>
	/// First line at or after startIndex that holds code (with skipComments, comment-only lines are
	/// passed over too); -1 if none.
	/// </summary>
	public static int NextCodeLine(List<string> lines, int startIndex, bool skipComments = false)
	{
		if (lines == null)
		{
			return -1;
		}
		for (int i = Math.Max(0, startIndex); i < lines.Count; i++)
		{
			if (!IsBlank(lines[i], skipComments))
			{
				return i;
			}
		}
		return -1;
	}

	/// <summary>
	/// Last line at or before startIndex that holds code (comment-only lines passed over); -1 if none.
	/// </summary>
	public static int PreviousCodeLine(List<string> lines, int startIndex)
	{
		if (lines == null)
		{
			return -1;
		}
		for (int i = Math.Min(startIndex, lines.Count - 1); i >= 0; i--)
		{
			if (!IsBlank(lines[i], true))
			{
				return i;
			}
		}
		return -1;
	}

	/// <summary>
	/// Looks for a line whose trimmed text starts with text. With nextCodeLineOnly, only the next
	/// line that holds code (blank, comment and preprocessor lines passed over) is tested; otherwise
	/// every line from startIndex is, up to the end or up to a line that starts with stopAtText.
	/// With searchFollowingLines false, the search also ends at the first code line that does not
	/// match. With exactMatch, the trimmed line must equal text. lineIndex is the line found or -1.
	/// </summary>
	public static bool FindLineStartingWith(IReadOnlyList<string> lines, string text, int startIndex, bool nextCodeLineOnly, bool searchFollowingLines, out int lineIndex, string stopAtText = "", bool exactMatch = false)
	{
		return FindLineStartingWith(lines, new[] { text }, startIndex, nextCodeLineOnly, searchFollowingLines, out lineIndex, stopAtText, exactMatch);
	}

	public static bool FindLineStartingWith(IReadOnlyList<string> lines, IReadOnlyList<string> texts, int startIndex, bool nextCodeLineOnly, bool searchFollowingLines, out int lineIndex, bool exactMatch = false)
	{
		return FindLineStartingWith(lines, texts, startIndex, nextCodeLineOnly, searchFollowingLines, out lineIndex, "", exactMatch);
	}

	private static bool FindLineStartingWith(IReadOnlyList<string> lines, IReadOnlyList<string> texts, int startIndex, bool nextCodeLineOnly, bool searchFollowingLines, out int lineIndex, string stopAtText, bool exactMatch)
	{
		lineIndex = -1;
		if (lines == null || texts == null)
		{
			return false;
		}
		for (int i = Math.Max(0, startIndex); i < lines.Count; i++)
		{
			string line = lines[i];
			if (IsBlank(line, true))
			{
				continue;
			}
			string trimmed = line.Trim();
			if (nextCodeLineOnly && trimmed.StartsWith('#'))
			{
				continue;
			}
			if (!string.IsNullOrEmpty(stopAtText) && trimmed.StartsWith(stopAtText, StringComparison.Ordinal))
			{
				return false;
			}
			foreach (string text in texts)
			{
				if (!string.IsNullOrEmpty(text) && (exactMatch ? trimmed == text.Trim() : trimmed.StartsWith(text.Trim(), StringComparison.Ordinal)))
				{
					lineIndex = i;
					return true;
				}
			}
			if (nextCodeLineOnly || !searchFollowingLines)
			{
				return false;
			}
		}
		return false;
	}

	/// <summary>
	/// True when the construct on line (the text of lines[lineIndex], perhaps already edited) opens
	/// a braced body, on that line or on the next code line; openBraceIndex is the line of the '{'.
	/// </summary>
	public static bool HasBody(string line, List<string> lines, int lineIndex, out int openBraceIndex)
	{
		openBraceIndex = -1;
		if (line == null)
		{
			return false;
		}
		string code = line;
		Comments.SplitTrailingComment(ref code, out _);
		code = code.TrimEnd();
		if (code.EndsWith(';'))
		{
			return false;
		}
		int brace = LineText.IndexOfCode(code, '{', 0);
		if (brace > -1)
		{
			openBraceIndex = lineIndex;
			return true;
		}
		if (FindLineStartingWith(lines, "{", lineIndex + 1, true, false, out int next))
		{
			openBraceIndex = next;
			return true;
		}
		return false;
	}

	public static bool HasBody(string line, List<string> lines, int lineIndex)
	{
		return HasBody(line, lines, lineIndex, out _);
	}

	/// <summary>
	/// Counts braces from lines[startIndex] (a header or '{' line) and returns the line that closes
	/// the first block opened; -1 if it never closes, or if an enclosing block closes first.
	/// </summary>
	public static int FindBlockEnd(List<string> lines, int startIndex)
	{
		if (lines == null || startIndex < 0)
		{
			return -1;
		}
		int depth = 0;
		bool opened = false;
		for (int i = startIndex; i < lines.Count; i++)
		{
			string line = lines[i];
			if (IsBlank(line))
			{
				continue;
			}
			bool[] mask = LineText.NonCodeMask(line, true);
			for (int k = 0; k < line.Length; k++)
			{
				if (mask[k])
				{
					continue;
				}
				if (line[k] == '{')
				{
					depth++;
					opened = true;
				}
				else if (line[k] == '}')
				{
					depth--;
					if (depth < 0)
					{
						return -1;
					}
					if (depth == 0 && opened)
					{
						return i;
					}
				}
			}
		}
		return -1;
	}

	/// <summary>
	/// Gives the statement controlled by the header at lineIndex braces when it has none: '{' and '}'
	/// lines at the header's indentation around the next statement (or around the rest of the
	/// enclosing block when the header line is itself a complete statement, as for a scoped lock).
	/// lines[lineIndex] is not changed.
	/// </summary>
	public static void EnsureBracedBody(List<string> lines, int lineIndex)
	{
		if (lines == null || lineIndex < 0 || lineIndex >= lines.Count)
		{
			return;
		}
		string header = lines[lineIndex];
		string code = header;
		Comments.SplitTrailingComment(ref code, out _);
		code = code.Trim();
		if (LineText.IndexOfCode(code, '{', 0) > -1)
		{
			return;
		}
		int next = NextCodeLine(lines, lineIndex + 1, true);
		if (next < 0 || lines[next].TrimStart().StartsWith('{'))
		{
			return;
		}
		string indent = LineText.Indentation(header);
		int last;
		if (code.EndsWith(';'))
		{
			if (IsControlHeader(code))
			{
				// the controlled statement is on the header line itself
				return;
			}
			// the rest of the enclosing block
			last = EnclosingBlockEnd(lines, lineIndex + 1) - 1;
		}
		else
		{
			last = StatementEnd(lines, next);
		}
		if (last < next)
		{
			return;
		}
		lines.Insert(last + 1, indent + "}");
		lines.Insert(lineIndex + 1, indent + "{");
	}

	/// <summary>
	/// Splits a line that holds several statements ("a = 1; b = 2;", "label: x++;") into one line per
	/// statement, inserted after lineIndex at the line's indentation; a trailing comment stays with
	/// the last statement. The original line becomes the "ignore" placeholder and line becomes "",
	/// so the statements are converted one by one as the following lines.
	/// </summary>
	public static void ConvertMultiStatementLine(ref string line, List<string> lines, int lineIndex)
	{
		if (lines == null || lineIndex < 0 || lineIndex >= lines.Count || string.IsNullOrWhiteSpace(line))
		{
			return;
		}
		string original = lines[lineIndex];
		string code = original;
		Comments.SplitTrailingComment(ref code, out string comment);
		if (code.Trim().Length == 0)
		{
			code = line;
		}
		string indent = LineText.Indentation(original);
		string text = code.Trim();
		List<string> statements = new List<string>();
		// a leading "label:" goes on its own line
		string label = Identifiers.ReadIdentifier(text, 0);
		if (label.Length > 0 && label != "default" && label != "case" && label != "public" && label != "private" && label != "protected")
		{
			int colon = label.Length;
			while (colon < text.Length && char.IsWhiteSpace(text[colon]))
			{
				colon++;
			}
			if (colon < text.Length && text[colon] == ':' && (colon + 1 >= text.Length || text[colon + 1] != ':'))
			{
				statements.Add(label + ":");
				text = text.Substring(colon + 1).Trim();
			}
		}
		foreach (string piece in LineText.SplitOutsideBrackets(text, ';', false))
		{
			string statement = piece.Trim();
			if (statement.Length == 0)
			{
				continue;
			}
			statements.Add(statement.EndsWith('}') ? statement : statement + ";");
		}
		if (statements.Count < 2)
		{
			return;
		}
		if (comment.Length > 0)
		{
			statements[statements.Count - 1] += " " + Comments.LineCommentStart + comment;
		}
		for (int i = 0; i < statements.Count; i++)
		{
			lines.Insert(lineIndex + 1 + i, indent + statements[i]);
		}
		lines[lineIndex] = IgnoredLine;
		line = "";
	}

	/// <summary>
	/// C# has no unions. The header and braces of a union, named or anonymous, are commented out, so
	/// its members become members of the enclosing type (no type block is opened for a union).
	/// </summary>
	public static void ConvertUnion(ref string line, List<string> lines, int lineIndex)
	{
		if (line == null || lines == null || lineIndex < 0 || lineIndex >= lines.Count)
		{
			return;
		}
		int union = LineText.IndexOfWord(line, "union", 0, true);
		if (union < 0)
		{
			return;
		}
		int closing = FindBlockEnd(lines, lineIndex);
		int openBrace = lineIndex;
		if (LineText.IndexOfCode(line, '{', 0) < 0)
		{
			FindLineStartingWith(lines, "{", lineIndex + 1, true, false, out openBrace);
		}
		if (openBrace > lineIndex && lines[openBrace].Trim() == "{")
		{
			lines[openBrace] = Comments.CommentOut(lines[openBrace]);
		}
		if (closing > lineIndex)
		{
			string closeText = lines[closing].Trim();
			if (closeText == "}" || closeText == "};")
			{
				lines[closing] = Comments.CommentOut(lines[closing]);
			}
		}
		line = Comments.CommentOut(line);
	}

	/// <summary>
	/// The line that closes the block enclosing startIndex; lines.Count if none does.
	/// </summary>
	private static int EnclosingBlockEnd(List<string> lines, int startIndex)
	{
		int depth = 0;
		for (int i = startIndex; i < lines.Count; i++)
		{
			string line = lines[i];
			bool[] mask = LineText.NonCodeMask(line, true);
			for (int k = 0; k < line.Length; k++)
			{
				if (mask[k])
				{
					continue;
				}
				if (line[k] == '{')
				{
					depth++;
				}
				else if (line[k] == '}' && --depth < 0)
				{
					return i;
				}
			}
		}
		return lines.Count;
	}

	/// <summary>
	/// Last line of the statement that starts at lines[startIndex]: a braced construct ends at its
	/// closing brace, a nested unbraced header at the end of its own statement, anything else at
	/// the first line ending in ';' outside brackets.
	/// </summary>
	private static int StatementEnd(List<string> lines, int startIndex)
	{
		string first = lines[startIndex];
		if (HasBody(first, lines, startIndex, out int openBrace))
		{
			int end = FindBlockEnd(lines, openBrace);
			if (end < 0)
			{
				return -1;
			}
			// an if block may go on with else
			int after = NextCodeLine(lines, end + 1, true);
			if (after > -1 && LineText.MatchesAt(lines[after], 0, "else", true, true))
			{
				return StatementEnd(lines, after);
			}
			return end;
		}
		int parenDepth = 0;
		for (int i = startIndex; i < lines.Count; i++)
		{
			string code = lines[i];
			Comments.SplitTrailingComment(ref code, out _);
			bool[] mask = LineText.NonCodeMask(code, true);
			for (int k = 0; k < code.Length; k++)
			{
				if (mask[k])
				{
					continue;
				}
				if (code[k] == '(' || code[k] == '{' || code[k] == '[')
				{
					parenDepth++;
				}
				else if (code[k] == ')' || code[k] == '}' || code[k] == ']')
				{
					parenDepth--;
				}
			}
			string trimmed = code.Trim();
			if (parenDepth <= 0 && trimmed.EndsWith(';'))
			{
				return i;
			}
			if (parenDepth <= 0 && ((trimmed.EndsWith(')') && IsControlHeader(trimmed)) || trimmed == "else"))
			{
				// a nested unbraced header: its statement follows
				int inner = NextCodeLine(lines, i + 1, true);
				return inner < 0 ? -1 : StatementEnd(lines, inner);
			}
		}
		return -1;
	}

	private static bool IsControlHeader(string trimmed)
	{
		foreach (string keyword in new[] { "if", "else", "while", "for", "foreach", "do", "switch", "lock", "using", "fixed" })
		{
			if (LineText.MatchesAt(trimmed, 0, keyword, false, true))
			{
				return true;
			}
		}
		return false;
	}
}
