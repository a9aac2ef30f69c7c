/// <summary>
/// Bracket matching on one line of code. String and character literals and comments are skipped.
/// Every index that is -1, out of range or not on the expected bracket gives -1 (or "").
/// </summary>
internal static class Brackets
{
	private const string Openers = "([{<";
	private const string Closers = ")]}>";

	/// <summary>
	/// Index of the bracket that closes the one at openIndex (kind taken from that char); -1 if none.
	/// FindClosing(s, 0) == s.Length - 1 means s is wholly enclosed.
	/// </summary>
	public static int FindClosing(string text, int openIndex)
	{
		if (text == null || openIndex < 0 || openIndex >= text.Length)
		{
			return -1;
		}
		int kind = Openers.IndexOf(text[openIndex]);
		if (kind < 0)
		{
			return -1;
		}
		if (text[openIndex] == '<')
		{
			return FindClosingAngle(text, openIndex);
		}
		bool[] mask = LineText.NonCodeMask(text, true);
		if (mask[openIndex])
		{
			return -1;
		}
		return FindClosing(text, openIndex, mask);
	}

	private static int FindClosing(string text, int openIndex, bool[] mask)
	{
		char open = text[openIndex];
		char close = Closers[Openers.IndexOf(open)];
		int depth = 0;
		for (int i = openIndex; i < text.Length; i++)
		{
			if (mask[i])
			{
				continue;
			}
			if (text[i] == open)
			{
				depth++;
			}
			else if (text[i] == close && --depth == 0)
			{
				return i;
			}
		}
		return -1;
	}

	/// <summary>
	/// Index of the bracket that opens the one at closeIndex (kind taken from that char); -1 if none.
	/// </summary>
	public static int FindOpening(string text, int closeIndex)
	{
		if (text == null || closeIndex < 0 || closeIndex >= text.Length)
		{
			return -1;
		}
		int kind = Closers.IndexOf(text[closeIndex]);
		if (kind < 0)
		{
			return -1;
		}
		if (text[closeIndex] == '>')
		{
			return FindOpeningAngle(text, closeIndex);
		}
		bool[] mask = LineText.NonCodeMask(text, true);
		if (mask[closeIndex])
		{
			return -1;
		}
		return FindOpening(text, closeIndex, mask);
	}

	private static int FindOpening(string text, int closeIndex, bool[] mask)
	{
		char close = text[closeIndex];
		char open = Openers[Closers.IndexOf(close)];
		int depth = 0;
		for (int i = closeIndex; i >= 0; i--)
		{
			if (mask[i])
			{
				continue;
			}
			if (text[i] == close)
			{
				depth++;
			}
			else if (text[i] == open && --depth == 0)
			{
				return i;
			}
		}
		return -1;
	}

	/// <summary>
	/// The '>' that closes the template argument list opened at openAngleIndex; '>>' closes two
	/// levels, '->' is no closer, and nested (), [] and {} are skipped. -1 if none, or when an
	/// unmatched closer or a ';' ends the list first.
	/// </summary>
	public static int FindClosingAngle(string text, int openAngleIndex)
	{
		if (text == null || openAngleIndex < 0 || openAngleIndex >= text.Length || text[openAngleIndex] != '<')
		{
			return -1;
		}
		bool[] mask = LineText.NonCodeMask(text, true);
		int depth = 0;
		for (int i = openAngleIndex; i < text.Length; i++)
		{
			if (mask[i])
			{
				continue;
			}
			char c = text[i];
			switch (c)
			{
				case '<':
					depth++;
					break;
				case '>':
					if (i > 0 && text[i - 1] == '-')
					{
						break;
					}
					if (--depth == 0)
					{
						return i;
					}
					break;
				case '(':
				case '[':
				case '{':
					int close = FindClosing(text, i, mask);
					if (close < 0)
					{
						return -1;
					}
					i = close;
					break;
				case ')':
				case ']':
				case '}':
				case ';':
					return -1;
			}
		}
		return -1;
	}

	/// <summary>
	/// The '&lt;' that opens the template argument list closed at closeAngleIndex; -1 if none.
	/// </summary>
	public static int FindOpeningAngle(string text, int closeAngleIndex)
	{
		if (text == null || closeAngleIndex < 0 || closeAngleIndex >= text.Length || text[closeAngleIndex] != '>')
		{
			return -1;
		}
		bool[] mask = LineText.NonCodeMask(text, true);
		int depth = 0;
		for (int i = closeAngleIndex; i >= 0; i--)
		{
			if (mask[i])
			{
				continue;
			}
			char c = text[i];
			switch (c)
			{
				case '>':
					if (i > 0 && text[i - 1] == '-')
					{
						break;
					}
					depth++;
					break;
				case '<':
					if (--depth == 0)
					{
						return i;
					}
					break;
				case ')':
				case ']':
				case '}':
					int open = FindOpening(text, i, mask);
					if (open < 0)
					{
						return -1;
					}
					i = open;
					break;
				case '(':
				case '[':
				case '{':
				case ';':
					return -1;
			}
		}
		return -1;
	}

	/// <summary>
	/// The last ']' of the run of adjacent [..] groups that starts at openBracketIndex ("[3][4]" gives
	/// the second ']'); -1 if the first is unmatched.
	/// </summary>
	public static int FindClosingBracket(string text, int openBracketIndex)
	{
		return FindSubscriptsEnd(text, openBracketIndex, int.MaxValue, out _);
	}

	/// <summary>
	/// The first '[' of the run of adjacent [..] groups that ends at closeBracketIndex; -1 if unmatched.
	/// </summary>
	public static int FindOpeningBracket(string text, int closeBracketIndex)
	{
		if (text == null || closeBracketIndex < 0 || closeBracketIndex >= text.Length || text[closeBracketIndex] != ']')
		{
			return -1;
		}
		int open = FindOpening(text, closeBracketIndex);
		while (open > 0)
		{
			int previous = open - 1;
			while (previous >= 0 && char.IsWhiteSpace(text[previous]))
			{
				previous--;
			}
			if (previous < 0 || text[previous] != ']')
			{
				break;
			}
			int earlier = FindOpening(text, previous);
			if (earlier < 0)
			{
				break;
			}
			open = earlier;
		}
		return open;
	}

	/// <summary>
	/// Matches up to maxCount adjacent [..] groups from openIndex. Returns the last matched ']'
	/// (-1 if the first is unmatched) and how many were matched.
	/// </summary>
	public static int FindSubscriptsEnd(string text, int openIndex, int maxCount, out int matchedCount)
	{
		matchedCount = 0;
		if (text == null || openIndex < 0 || openIndex >= text.Length || text[openIndex] != '[')
		{
			return -1;
		}
		int end = -1;
		int open = openIndex;
		while (matchedCount < maxCount)
		{
			int close = FindClosing(text, open);
			if (close < 0)
			{
				break;
			}
			end = close;
			matchedCount++;
			int next = close + 1;
			while (next < text.Length && char.IsWhiteSpace(text[next]))
			{
				next++;
			}
			if (next >= text.Length || text[next] != '[')
			{
				break;
			}
			open = next;
		}
		return end;
	}

	/// <summary>
	/// Text strictly between the bracket at openIndex and its match, trimmed; "" if unmatched.
	/// </summary>
	public static string Inner(string text, int openIndex)
	{
		return Inner(text, openIndex, FindClosing(text, openIndex));
	}

	/// <summary>
	/// Text strictly between openIndex and closeIndex, trimmed; "" if the indexes do not fit.
	/// </summary>
	public static string Inner(string text, int openIndex, int closeIndex)
	{
		return InnerRaw(text, openIndex, closeIndex).Trim();
	}

	public static string GetEnclosed(string text, int openIndex)
	{
		return Inner(text, openIndex);
	}

	public static string GetEnclosed(string text, int openIndex, int closeIndex)
	{
		return Inner(text, openIndex, closeIndex);
	}

	/// <summary>
	/// Inner without trimming.
	/// </summary>
	public static string InnerRaw(string text, int openIndex)
	{
		return InnerRaw(text, openIndex, FindClosing(text, openIndex));
	}

	public static string InnerRaw(string text, int openIndex, int closeIndex)
	{
		if (text == null || openIndex < 0 || closeIndex <= openIndex || closeIndex >= text.Length)
		{
			return "";
		}
		return text.Substring(openIndex + 1, closeIndex - openIndex - 1);
	}

	/// <summary>
	/// True when index lies inside an enclosing pair of the given kind (literals skipped).
	/// </summary>
	public static bool IsInside(string text, int index, BracketKind kind)
	{
		if (text == null || index < 0 || index >= text.Length || kind == BracketKind.None)
		{
			return false;
		}
		// BracketKind's order (Round, Square, Curly, Angle) is the order of Openers
		char open = Openers[(int)kind];
		bool[] mask = LineText.NonCodeMask(text, true);
		for (int i = index - 1; i >= 0; i--)
		{
			if (text[i] == open && !mask[i])
			{
				int close = FindClosing(text, i);
				if (close > index)
				{
					return true;
				}
			}
		}
		return false;
	}

	/// <summary>
	/// False if the bracket at openIndex is unmatched; else its match, the trimmed text inside and
	/// the text after it. text is not changed.
	/// </summary>
	public static bool TryGetBlock(ref string text, int openIndex, out int closeIndex, out string inner, out string suffix)
	{
		closeIndex = FindClosing(text, openIndex);
		if (closeIndex < 0)
		{
			inner = "";
			suffix = "";
			return false;
		}
		inner = Inner(text, openIndex, closeIndex);
		suffix = text.Substring(closeIndex + 1);
		return true;
	}

	/// <summary>
	/// Drops the first and last character and trims: "&lt;int, string&gt;" gives "int, string".
	/// </summary>
	public static string StripOuter(string text)
	{
		if (text == null || text.Length < 2)
		{
			return "";
		}
		return text.Substring(1, text.Length - 2).Trim();
	}
}
