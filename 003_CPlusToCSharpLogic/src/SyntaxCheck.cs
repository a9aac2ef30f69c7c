/// <summary>
/// Quick syntax tests on a converted statement.
/// </summary>
internal static class SyntaxCheck
{
	/// <summary>
	/// True when (), [] and {} are balanced outside literals and the text does not end in a
	/// binary operator or ',', so no later line can belong to the statement.
	/// </summary>
	internal static bool IsComplete(string text)
	{
		int parens = 0, brackets = 0, braces = 0;
		for (int index = 0; index < text.Length; index++)
		{
			char c = text[index];
			if (c == '"' || c == '\'')
			{
				index = CodeScanner.FindLiteralEnd(text, index) - 1;
				continue;
			}
			if (c == '/' && index + 1 < text.Length && text[index + 1] == '/')
				break;
			switch (c)
			{
				case '(': parens++; break;
				case ')': parens--; break;
				case '[': brackets++; break;
				case ']': brackets--; break;
				case '{': braces++; break;
				case '}': braces--; break;
			}
		}
		if (parens != 0 || brackets != 0 || braces != 0)
			return false;

		int comment = CodeScanner.FindLineComment(text);
		string code = (comment == -1 ? text : text.Substring(0, comment)).TrimEnd();
		if (code.EndsWith("++") || code.EndsWith("--"))
			return true;
		foreach (string ending in new[] { ",", "+", "-", "*", "/", "%", "=", "&", "|", "^", "<", ">", "?", ":", "!", "=>" })
		{
			if (code.EndsWith(ending))
				return false;
		}
		return true;
	}
}
