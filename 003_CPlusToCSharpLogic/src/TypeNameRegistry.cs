using System;
using System.Collections.Generic;

/// <summary>
/// Generic parameter lists and bases of the types converted so far, used to write type names the
/// way C# needs them: inside a class template its bare name means the generic type, and the
/// template arguments of an out-of-class member definition ("Foo&lt;T&gt;::f") are not part of
/// the qualifier.
/// </summary>
internal static class TypeNameRegistry
{
	// Type name -> generic parameter list ("<T, U>"), for template types.
	private static readonly Dictionary<string, string> genericParameters = new Dictionary<string, string>();
	// Type name -> base type names, as written.
	private static readonly Dictionary<string, List<string>> baseNames = new Dictionary<string, List<string>>();
	private static string lastTypeName = "";

	/// <summary>
	/// Forgets the types of the previous conversion.
	/// </summary>
	internal static void Reset()
	{
		genericParameters.Clear();
		baseNames.Clear();
		lastTypeName = "";
	}

	/// <summary>
	/// Rewrites the registered type names on a line. Typedef names become their types.
	/// "Foo&lt;T&gt;::" becomes "Foo::" for every
	/// template type. Unless the line is only scanned for a declaration (declarationScan), a bare
	/// use of the current class template's name ("Foo&amp; other") becomes "Foo&lt;T&gt;"; its
	/// constructor and destructor names stay as they are.
	/// </summary>
	public static void RewriteTypeNames(ref string line, bool declarationScan)
	{
		ReplaceTypedefNames(ref line);

		if (genericParameters.Count == 0)
			return;

		foreach (string typeName in genericParameters.Keys)
		{
			int index = 0;
			while ((index = CodeScan.IndexOfWord(line, typeName, index)) > -1)
			{
				int open = CodeScan.SkipSpaces(line, index + typeName.Length);
				if (open < line.Length && line[open] == '<')
				{
					int close = CodeScan.FindClosing(line, open);
					if (close > -1 && close + 2 < line.Length + 1 && close + 2 <= line.Length && line.Substring(close + 1).TrimStart().StartsWith("::", StringComparison.Ordinal))
					{
						line = line.Substring(0, index + typeName.Length) + line.Substring(close + 1).TrimStart();
					}
				}
				index += typeName.Length;
			}
		}

		if (declarationScan)
			return;

		string currentType = CustomScope.Current.GetCurrentTypeName();
		if (currentType.Length == 0 || !genericParameters.TryGetValue(currentType, out string? parameters))
			return;

		int position = 0;
		while ((position = CodeScan.IndexOfWord(line, currentType, position)) > -1)
		{
			int after = CodeScan.SkipSpaces(line, position + currentType.Length);
			char next = after < line.Length ? line[after] : '\0';
			int before = position - 1;
			while (before >= 0 && line[before] == ' ')
				before--;
			char previous = before >= 0 ? line[before] : '\0';
			bool keep = next == '<' || next == '(' || next == ':' || previous == '~' || previous == ':' || previous == '.' ||
				(previous == '>' && before > 0 && line[before - 1] == '-') || IsTypeHeader(line, position);
			if (!keep)
			{
				line = line.Substring(0, position + currentType.Length) + parameters + line.Substring(position + currentType.Length);
				position += parameters.Length;
			}
			position += currentType.Length;
		}
	}

	/// <summary>
	/// Records the generic parameter list ("&lt;T, U&gt;", "" for a type that is no template) of the
	/// type whose header is being converted.
	/// </summary>
	public static void RecordGenericParameters(string typeName, string genericParameterList)
	{
		lastTypeName = typeName;
		string list = genericParameterList?.Trim() ?? "";
		if (list.Length > 0 && !list.StartsWith('<'))
			list = "<" + list + ">";
		if (list.Length > 2)
			genericParameters[typeName] = list;
		else
			genericParameters.Remove(typeName);
	}

	/// <summary>
	/// Records the base type names of the type recorded last.
	/// </summary>
	public static void RecordBaseNames(List<string> bases)
	{
		if (lastTypeName.Length > 0)
			baseNames[lastTypeName] = new List<string>(bases);
	}

	/// <summary>
	/// Renames a method whose name C# does not allow in the current type: a method named like
	/// the type itself or like one of its bases (members cannot be named like their enclosing
	/// type, and a base name would hide the base's constructor chain), and a parameterless
	/// instance "Finalize", which is the C# destructor. methodName and the header follow.
	/// </summary>
	public static void RenameClashingMethod(ref string line, ref string methodName, int parameterCount, bool isInstance)
	{
		string currentType = CustomScope.Current.GetCurrentTypeName();
		if (methodName.Length == 0 || methodName.StartsWith('~') || methodName.StartsWith("operator", StringComparison.Ordinal))
			return;

		bool clashes = methodName == currentType;
		if (!clashes && baseNames.TryGetValue(currentType, out List<string>? bases))
		{
			foreach (string baseName in bases)
			{
				string simple = baseName;
				int angle = simple.IndexOf('<');
				if (angle > -1)
					simple = simple.Substring(0, angle);
				int separator = simple.LastIndexOf("::", StringComparison.Ordinal);
				if (separator > -1)
					simple = simple.Substring(separator + 2);
				if (simple == methodName)
					clashes = true;
			}
		}
		if (!clashes && isInstance && parameterCount == 0 && methodName == "Finalize")
			clashes = true;
		if (!clashes)
			return;

		string newName = methodName + "Method";
		int index = CodeScan.IndexOfWord(line, methodName, 0);
		while (index > -1)
		{
			int after = CodeScan.SkipSpaces(line, index + methodName.Length);
			if (after < line.Length && line[after] == '(')
			{
				line = line.Substring(0, index) + newName + line.Substring(index + methodName.Length);
				break;
			}
			index = CodeScan.IndexOfWord(line, methodName, index + methodName.Length);
		}
		ConversionComments.AddPendingComment(ConversionIssue.MembersCannotBeNamedSameAsEnclosingType);
		methodName = newName;
	}

	/// <summary>
	/// Replaces each use of a typedef name recorded for this file by its type. Member names
	/// ("x.Name", "p-&gt;Name", "A::Name") are not typedef names.
	/// </summary>
	private static void ReplaceTypedefNames(ref string line)
	{
		int i = 0;
		while ((i = CodeScan.NextIdentifier(line, i, out int end)) > -1)
		{
			string word = line.Substring(i, end - i);
			bool member = i > 0 && (line[i - 1] == '.' || line[i - 1] == ':' || (line[i - 1] == '>' && i > 1 && line[i - 2] == '-'));
			bool qualifier = end + 1 < line.Length && line[end] == ':' && line[end + 1] == ':';
			if (!member && !qualifier && TypedefLogic.TryGetTypedef(word, out string type) && type != word)
			{
				line = line.Substring(0, i) + type + line.Substring(end);
				end = i + type.Length;
			}
			i = end;
		}
	}

	private static bool IsTypeHeader(string line, int nameIndex)
	{
		string before = line.Substring(0, nameIndex).TrimEnd();
		return before.EndsWith("class", StringComparison.Ordinal) || before.EndsWith("struct", StringComparison.Ordinal) || before.EndsWith("union", StringComparison.Ordinal);
	}
}
