using System.Collections.Generic;
using CPlusToCSharpLogic;
using CSharpLogic;

/// <summary>
/// Rewrites a member operator's body for the static method it becomes: the instance members of
/// its class are reached through the object parameter.
/// </summary>
internal static class TemplateConversionHelpers
{
	/// <summary>
	/// Prefixes each bare use of an instance member variable or instance template function of
	/// currentType with objectName + ".". Uses already qualified ("a.x", "a->x", "A::x") are left
	/// alone, and so is text in string or character literals and in a trailing comment. In a local
	/// declaration (isDeclaration) the declared name itself is no member use and stays.
	/// </summary>
	public static void AddTemplateMethod(ref string code, string objectName, UserCode currentType, bool isDeclaration, Dictionary<string, List<Struct>> templateFunctions, Dictionary<string, List<VariableConversion>> members)
	{
		if (currentType == null || objectName.Length == 0)
			return;
		HashSet<string> instanceNames = new HashSet<string>();
		if (members.TryGetValue(currentType.FullName, out List<VariableConversion> classMembers))
			foreach (VariableConversion member in classMembers)
				if (!member.IsClassMember && !member.IsSpecial)
					instanceNames.Add(member.OriginalName);
		if (templateFunctions.TryGetValue(currentType.FullName, out List<Struct> functions))
			foreach (Struct function in functions)
				if (!function.Definition.IsStatic)
					instanceNames.Add(function.Definition.Name);
		if (instanceNames.Count == 0)
			return;

		int declaredNameStart = isDeclaration ? DeclaredNamePosition(code) : -1;
		int i = 0;
		while (i < code.Length)
		{
			char c = code[i];
			// A trailing comment is no code.
			if (c == '/' && i + 1 < code.Length && code[i + 1] == '/')
				break;
			if (c == '"' || c == '\'')
			{
				int end = i + 1;
				while (end < code.Length && code[end] != c)
					end += code[end] == '\\' ? 2 : 1;
				i = end + 1;
				continue;
			}
			if (char.IsLetter(c) || c == '_')
			{
				int end = i;
				while (end < code.Length && (char.IsLetterOrDigit(code[end]) || code[end] == '_'))
					end++;
				string word = code.Substring(i, end - i);
				bool qualified = IsQualified(code, i);
				if (!qualified && i != declaredNameStart && instanceNames.Contains(word))
				{
					code = code.Insert(i, objectName + ".");
					end += objectName.Length + 1;
					if (declaredNameStart > i)
						declaredNameStart += objectName.Length + 1;
				}
				i = end;
				continue;
			}
			i++;
		}
	}

	private static bool IsQualified(string code, int index)
	{
		int before = index - 1;
		while (before >= 0 && code[before] == ' ')
			before--;
		if (before < 0)
			return false;
		if (code[before] == '.')
			return true;
		return before > 0 && (code[before] == '>' && code[before - 1] == '-' || code[before] == ':' && code[before - 1] == ':');
	}

	/// <summary>
	/// The start of the first name after the type in "Type name = ...", -1 when there is none.
	/// </summary>
	private static int DeclaredNamePosition(string code)
	{
		int equalsIndex = code.IndexOf('=');
		string declaration = equalsIndex > -1 ? code.Substring(0, equalsIndex) : code;
		declaration = declaration.TrimEnd(' ', ';');
		int end = declaration.Length;
		int start = end;
		while (start > 0 && (char.IsLetterOrDigit(declaration[start - 1]) || declaration[start - 1] == '_'))
			start--;
		return start < end ? start : -1;
	}
}
