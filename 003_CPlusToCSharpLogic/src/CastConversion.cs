/// <summary>
/// Final-pass rewrite of the C++ cast operators the main pass left in a code line (it converts
/// only casts followed by member access).
/// </summary>
internal static class CastConversion
{
	/// <summary>
	/// static_cast&lt;T&gt;(e) and reinterpret_cast&lt;T&gt;(e) become (T)e (or (T)(e) for a
	/// compound e), dynamic_cast&lt;T*&gt;(e) becomes (e as T), and const_cast&lt;T&gt;(e) becomes e.
	/// Pointer and reference marks are dropped from T.
	/// </summary>
	internal static void ConvertCasts(ref string line)
	{
		if (line.IndexOf("_cast", System.StringComparison.Ordinal) == -1)
			return;
		line = FinalPassText.EditCode(line, ConvertCode);
	}

	private static string ConvertCode(string code)
	{
		foreach (string cast in new[] { "static_cast", "reinterpret_cast", "dynamic_cast", "const_cast", "safe_cast" })
		{
			int index;
			int from = 0;
			while ((index = CodeScanner.IndexOfWord(code, cast, from)) > -1)
			{
				int open = index + cast.Length;
				while (open < code.Length && code[open] == ' ')
					open++;
				if (open >= code.Length || code[open] != '<')
				{
					from = index + cast.Length;
					continue;
				}
				int close = CodeScanner.FindClosing(code, open);
				if (close == -1)
					break;
				int paren = close + 1;
				while (paren < code.Length && code[paren] == ' ')
					paren++;
				if (paren >= code.Length || code[paren] != '(')
				{
					from = close;
					continue;
				}
				int parenClose = CodeScanner.FindClosing(code, paren);
				if (parenClose == -1)
					break;
				string type = code.Substring(open + 1, close - open - 1).Trim();
				string expression = code.Substring(paren + 1, parenClose - paren - 1).Trim();
				string cleanType = CleanType(type);
				string replacement;
				if (cast == "const_cast")
					replacement = IsSimple(expression) ? expression : "(" + expression + ")";
				else if (cast == "dynamic_cast")
					replacement = "(" + expression + " as " + cleanType + ")";
				else
					replacement = "(" + cleanType + ")" + (IsSimple(expression) ? expression : "(" + expression + ")");
				code = code.Substring(0, index) + replacement + code.Substring(parenClose + 1);
				from = index + replacement.Length;
			}
		}
		return code;
	}

	private static string CleanType(string type)
	{
		string result = type.Replace("const ", "").Replace(" const", "").Replace("volatile ", "").Replace("::", ".").Trim();
		return result.TrimEnd('*', '&', ' ').Trim();
	}

	/// <summary>
	/// A name, a member access chain, a call or a literal needs no parentheses after a cast.
	/// </summary>
	private static bool IsSimple(string expression)
	{
		int depth = 0;
		foreach (char c in expression)
		{
			if (c == '(' || c == '[')
				depth++;
			else if (c == ')' || c == ']')
				depth--;
			else if (depth == 0 && !(CodeScanner.IsIdentifierChar(c) || c == '.' || c == '"' || c == '\''))
				return false;
		}
		return expression.Length > 0;
	}
}
