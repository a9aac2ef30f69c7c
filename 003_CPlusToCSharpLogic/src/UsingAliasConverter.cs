/// <summary>
/// Rewrites a C++ alias declaration as the typedef it stands for, so the source-info pass reads
/// both the same way.
/// </summary>
internal static class UsingAliasConverter
{
	/// <summary>
	/// aliasText is the text after "using" without the ';'. For "Name = Type" the line becomes
	/// "typedef Type Name;" (a function pointer or function type becomes "typedef R (*Name)(P);")
	/// and true is returned. "using namespace N" and "using A::b" give false and leave the line.
	/// </summary>
	internal static bool TryConvert(ref string line, string aliasText)
	{
		string text = aliasText.Trim();
		if (MultiLineStatementLogic.StartsWithWord(text, "namespace"))
			return false;
		int equals = text.IndexOf('=');
		if (equals <= 0)
			return false;
		string name = text.Substring(0, equals).Trim();
		// Attributes after the name ("using X [[deprecated]] = int;") are dropped.
		int attribute = name.IndexOf("[[", System.StringComparison.Ordinal);
		if (attribute > -1)
			name = name.Substring(0, attribute).Trim();
		if (name.Length == 0 || CodeScanner.ReadIdentifier(name, 0) != name)
			return false;
		string type = text.Substring(equals + 1).Trim();
		if (type.Length == 0)
			return false;
		if (MultiLineStatementLogic.StartsWithWord(type, "typename"))
			type = type.Substring("typename".Length).Trim();

		string indent = MultiLineStatementLogic.LeadingWhitespace(line);
		line = indent + "typedef " + FunctionTypeDeclaration(type, name) + ";";
		return true;
	}

	/// <summary>
	/// "R(*)(P)" or "R (P)" with the name put in: "R (*Name)(P)"; any other type gives "Type Name".
	/// </summary>
	private static string FunctionTypeDeclaration(string type, string name)
	{
		int open = type.IndexOf('(');
		if (open == -1)
			return type + " " + name;
		string returnType = type.Substring(0, open).Trim();
		int close = CodeScanner.FindClosing(type, open);
		if (close == -1 || returnType.Length == 0)
			return type + " " + name;
		string group = type.Substring(open + 1, close - open - 1).Trim();
		string rest = type.Substring(close + 1).Trim();
		if (group.EndsWith("*") && rest.StartsWith("("))
		{
			// "R (*)(P)" or "R (C::*)(P)": the name goes after the '*'.
			return returnType + " (" + group + name + ")" + rest;
		}
		if (rest.Length == 0 || rest.StartsWith("const") || rest.StartsWith("noexcept"))
		{
			// A function type "R(P)" is taken as a pointer to such a function.
			return returnType + " (*" + name + ")(" + group + ")";
		}
		return type + " " + name;
	}
}
