/// <summary>
/// Brings function pointer typedefs into the one form the line classifier reads.
/// </summary>
internal static class TypedefConverter
{
	/// <summary>
	/// For a function pointer typedef ("typedef R (*Name)(P);", also with a calling convention or
	/// a class qualifier) the line is kept, with a reference "(&amp;Name)" made a pointer, and true
	/// is returned; a typedef of a function type ("typedef R Name(P);") becomes a pointer typedef.
	/// Any other typedef gives false and the line is left as it was.
	/// </summary>
	internal static bool ConvertFunctionPointerTypedef(ref string line)
	{
		string indent = MultiLineStatementLogic.LeadingWhitespace(line);
		string text = line.Trim();
		if (!MultiLineStatementLogic.StartsWithWord(text, "typedef"))
			return false;
		string body = text.Substring("typedef".Length).Trim().TrimEnd(';').TrimEnd();

		int open = body.IndexOf('(');
		if (open <= 0)
			return false;
		int close = CodeScanner.FindClosing(body, open);
		if (close == -1)
			return false;
		string group = body.Substring(open + 1, close - open - 1).Trim();
		string rest = body.Substring(close + 1).Trim();

		if (rest.StartsWith("("))
		{
			if (group.Contains('*'))
			{
				line = indent + "typedef " + body + ";";
				return true;
			}
			if (group.StartsWith("&"))
			{
				line = indent + "typedef " + body.Substring(0, open + 1) + "*" + group.Substring(1).Trim() + body.Substring(close) + ";";
				return true;
			}
			return false;
		}

		// "R Name(P)": the name is the last word before the parameter list.
		if (rest.Length == 0 || rest.StartsWith("const") || rest.StartsWith("noexcept"))
		{
			string head = body.Substring(0, open).TrimEnd();
			int nameStart = head.Length;
			while (nameStart > 0 && CodeScanner.IsIdentifierChar(head[nameStart - 1]))
				nameStart--;
			string name = head.Substring(nameStart);
			string returnType = head.Substring(0, nameStart).Trim();
			if (name.Length == 0 || returnType.Length == 0)
				return false;
			line = indent + "typedef " + returnType + " (*" + name + ")(" + group + ");";
			return true;
		}
		return false;
	}
}
