/// <summary>
/// Final-pass rewrite of the C++ keywords the main pass left in a code line.
/// </summary>
internal static class KeywordConversion
{
	/// <summary>
	/// nullptr and NULL become null, a leading "auto" declaration becomes "var", constexpr becomes
	/// const, and the keywords with no C# meaning (inline, register, typename before a name,
	/// noexcept) are dropped. Literals are left alone.
	/// </summary>
	internal static void ConvertKeywords(ref string line)
	{
		if (line.Trim().StartsWith("#"))
			return;
		string indent = MultiLineStatementLogic.LeadingWhitespace(line);
		string code = line.Substring(indent.Length);
		code = FinalPassText.EditCode(code, ConvertCode);
		if (MultiLineStatementLogic.StartsWithWord(code, "auto"))
			code = "var" + code.Substring("auto".Length);
		line = indent + code;
	}

	private static string ConvertCode(string code)
	{
		code = FinalPassText.ReplaceWord(code, "nullptr", "null");
		code = FinalPassText.ReplaceWord(code, "NULL", "null");
		code = FinalPassText.ReplaceWord(code, "constexpr", "const");
		code = RemoveWord(code, "inline");
		code = RemoveWord(code, "register");
		code = RemoveWord(code, "typename");
		code = RemoveNoexcept(code);
		return code;
	}

	private static string RemoveWord(string code, string word)
	{
		int index = -1;
		while ((index = code.IndexOf(word, index + 1, System.StringComparison.Ordinal)) > -1)
		{
			bool before = index == 0 || !CodeScanner.IsIdentifierChar(code[index - 1]);
			int end = index + word.Length;
			bool after = end < code.Length && (code[end] == ' ' || code[end] == '\t');
			if (before && after)
			{
				while (end < code.Length && (code[end] == ' ' || code[end] == '\t'))
					end++;
				code = code.Remove(index, end - index);
				index--;
			}
		}
		return code;
	}

	/// <summary>
	/// "noexcept" and "noexcept(...)" after a parameter list.
	/// </summary>
	private static string RemoveNoexcept(string code)
	{
		int index = -1;
		while ((index = code.IndexOf("noexcept", index + 1, System.StringComparison.Ordinal)) > -1)
		{
			if (index > 0 && CodeScanner.IsIdentifierChar(code[index - 1]))
				continue;
			int end = index + "noexcept".Length;
			if (end < code.Length && CodeScanner.IsIdentifierChar(code[end]))
				continue;
			int next = end;
			while (next < code.Length && code[next] == ' ')
				next++;
			if (next < code.Length && code[next] == '(')
			{
				int close = CodeScanner.FindClosing(code, next);
				if (close == -1)
					continue;
				end = close + 1;
			}
			int start = index;
			while (start > 0 && code[start - 1] == ' ')
				start--;
			code = code.Remove(start, end - start);
			index = start - 1;
		}
		return code;
	}
}
