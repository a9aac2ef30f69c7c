/// <summary>
/// Reading type names and constant expressions in declarations.
/// </summary>
internal static class TypeParser
{
	/// <summary>
	/// The type that starts at start (-1: the start of the line), without the declared name.
	/// </summary>
	public static string ReadTypeName(string line, int start, OperatorPrecedence options) => DeclarationScanner.GetTypeAt(line, start, options);

	/// <summary>
	/// The name of a type without cv words, template arguments, pointer and reference marks and
	/// array dimensions: "const std::vector&lt;int&gt;&amp;" gives "std::vector".
	/// </summary>
	public static string GetBaseTypeName(string typeName)
	{
		if (string.IsNullOrEmpty(typeName))
			return "";
		string name = typeName;
		int angle = name.IndexOf('<');
		if (angle > -1)
			name = name.Substring(0, angle);
		int bracket = name.IndexOf('[');
		if (bracket > -1)
			name = name.Substring(0, bracket);
		return TypeAnalysis.GetTypeName(name).Trim();
	}

	/// <summary>
	/// The expression is made only of literals, enum values, sizeof, operators and parentheses,
	/// so its value is known when compiling.
	/// </summary>
	public static bool IsConstantExpression(string expression)
	{
		string text = expression.Trim();
		if (text.Length == 0)
			return false;
		int i = 0;
		while (i < text.Length)
		{
			char c = text[i];
			if (c == '"' || c == '\'')
			{
				int end = i + 1;
				while (end < text.Length && text[end] != c)
					end += text[end] == '\\' ? 2 : 1;
				if (end >= text.Length)
					return false;
				i = end + 1;
				continue;
			}
			if (char.IsDigit(c) || c == '.' && i + 1 < text.Length && char.IsDigit(text[i + 1]))
			{
				while (i < text.Length && (char.IsLetterOrDigit(text[i]) || text[i] == '.' || text[i] == '\''))
					i++;
				continue;
			}
			if (char.IsLetter(c) || c == '_')
			{
				int end = i;
				while (end < text.Length && (char.IsLetterOrDigit(text[end]) || text[end] == '_' || text[end] == ':' || text[end] == '.'))
					end++;
				string word = text.Substring(i, end - i);
				if (word == "sizeof")
				{
					// The operand of sizeof is a type or an expression; either way the result is
					// constant.
					int open = text.IndexOf('(', end);
					int close = open > -1 ? text.IndexOf(')', open) : -1;
					if (close == -1)
						return false;
					i = close + 1;
					continue;
				}
				if (word != "true" && word != "false" && word != "nullptr" && word != "NULL" && !AppData.Instance.IsEnumIdentifier(word.Replace("::", ".")))
					return false;
				i = end;
				continue;
			}
			if ("+-*/%()<>=!&|^~?: ".IndexOf(c) == -1)
				return false;
			i++;
		}
		return true;
	}
}
