using System.Collections.Generic;

/// <summary>
/// Type questions the declaration converter asks about a declared variable.
/// </summary>
internal static class TypeAnalysis
{
	/// <summary>
	/// The name declared by line after typeText; qualifier receives a class qualifier written
	/// before it ("C" for "C::name"), "" when none.
	/// </summary>
	public static string GetDeclaredName(string line, string typeText, out string qualifier)
	{
		string name = LineClassifier.GetDeclaredVariableName(line, typeText, out qualifier);
		if (qualifier.EndsWith("::"))
			qualifier = qualifier.Substring(0, qualifier.Length - 2);
		return name;
	}

	/// <summary>
	/// The type name of a type text without storage and cv words and without pointer and
	/// reference marks: "static const char *" gives "char".
	/// </summary>
	public static string GetTypeName(string typeText)
	{
		typeText = RemoveTemplateArgumentMarks(typeText);
		List<string> kept = new List<string>();
		foreach (string word in typeText.Replace("*", " ").Replace("&", " ").Split(' ', System.StringSplitOptions.RemoveEmptyEntries))
		{
			if (word == "const" || word == "volatile" || word == "static" || word == "mutable" || word == "extern" || word == "inline" || word == "constexpr" || word == "register" || word == "thread_local")
				continue;
			kept.Add(word);
		}
		return string.Join(" ", kept);
	}

	/// <summary>
	/// The type text without pointer and reference marks inside its template arguments; each
	/// mark goes with the spaces before it: "vector<Node *>" gives "vector<Node>".
	/// </summary>
	public static string RemoveTemplateArgumentMarks(string typeText)
	{
		System.Text.StringBuilder unmarked = new System.Text.StringBuilder(typeText.Length);
		int angleDepth = 0;
		foreach (char c in typeText)
		{
			if (c == '<')
				angleDepth++;
			else if (c == '>')
				angleDepth--;
			if (angleDepth > 0 && (c == '*' || c == '&'))
			{
				while (unmarked.Length > 0 && unmarked[unmarked.Length - 1] == ' ')
					unmarked.Length--;
				continue;
			}
			unmarked.Append(c);
		}
		return unmarked.ToString();
	}

	public static bool IsValueType(string typeName) => TypeInference.IsValueType(typeName);

	public static bool IsStructType(string typeName) => MemberConverter.IsStructType(typeName);

	/// <summary>
	/// The declarator with levels of its pointer stars turned into jagged array levels; the other
	/// stars stay pointers.
	/// </summary>
	public static string RemovePointerLevels(string declarator, string typeName, int levels) => DeclarationParser.ConvertMultiplePointers(declarator, typeName, levels);

	public static bool HasPointerArithmetic(string name, List<string> lines, int index, bool isLocal) => DeclarationParser.HasPointerArithmetic(name, lines, index, isLocal);
}
