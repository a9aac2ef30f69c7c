using System;
using System.Collections.Generic;
using System.Text;
using CPlusToCSharpLogic.Language.CodeFix;

/// <summary>
/// What the user's own code defines, as far as the conversion of library calls and of names
/// depends on it.
/// </summary>
internal static class UserDefinitions
{
	// C# keywords that are ordinary identifiers in C++. A user name spelled like one of them
	// needs the '@' prefix in C#. C# type keywords (uint, byte, string, ...) are left out: in C++
	// code they are usually typedefs of those very types, which the type conversion handles.
	private static readonly HashSet<string> CSharpOnlyKeywords = new HashSet<string>
	{
		"as", "base", "checked", "delegate", "event", "foreach", "implicit", "in", "internal", "is",
		"lock", "object", "out", "params", "readonly", "ref", "stackalloc", "unchecked", "unsafe"
	};

	/// <summary>
	/// True when the user's code defines a free function name (in namespace ns, "std" or the
	/// global namespace) that takes argCount arguments; the standard-library rewrite of a call
	/// with that name is then skipped.
	/// </summary>
	public static bool IsFunctionDefined(string name, string ns, int argCount) =>
		GlobalClassConversion.IsFunctionDefined(name, ns, argCount);

	/// <summary>
	/// True when the user's code defines a free function name with argCount arguments in the
	/// global namespace or "std".
	/// </summary>
	public static bool IsFunctionDefined(string name, int argCount) =>
		GlobalClassConversion.IsFunctionDefined(name, "", argCount);



	/// <summary>
	/// Puts '@' before user identifiers that are C# keywords ("int base = 0;" becomes
	/// "int @base = 0;"). Text in literals and comments, calls ("m.lock()", "ref(x)") and names
	/// after "::" are left unchanged. "fixed" is left alone too: with "using namespace std" it is
	/// the stream manipulator.
	/// </summary>
	public static void EscapeKeywordIdentifiers(ref string line)
	{
		if (line.Length == 0 || line.TrimStart().StartsWith('#'))
			return;

		StringBuilder result = null;
		int copied = 0;
		for (int i = 0; i < line.Length; i++)
		{
			char c = line[i];
			if (c == '"' || c == '\'')
			{
				i = CodeScan.SkipLiteral(line, i);
				continue;
			}
			if (c == '/' && i + 1 < line.Length && (line[i + 1] == '/' || line[i + 1] == '*'))
				break;
			if (!(char.IsLetter(c) || c == '_') || (i > 0 && (char.IsLetterOrDigit(line[i - 1]) || line[i - 1] == '_' || line[i - 1] == '@')))
				continue;

			int end = i;
			while (end < line.Length && (char.IsLetterOrDigit(line[end]) || line[end] == '_'))
				end++;
			string word = line.Substring(i, end - i);
			if (CSharpOnlyKeywords.Contains(word) && NeedsEscape(line, i, end))
			{
				result ??= new StringBuilder(line.Length + 4);
				result.Append(line, copied, i - copied);
				result.Append('@');
				copied = i;
			}
			i = end - 1;
		}

		if (result != null)
		{
			result.Append(line, copied, line.Length - copied);
			line = result.ToString();
		}
	}

	private static bool NeedsEscape(string line, int start, int end)
	{
		int before = start - 1;
		while (before >= 0 && line[before] == ' ')
			before--;
		bool afterMemberAccess = before >= 0 && (line[before] == '.' || (line[before] == '>' && before > 0 && line[before - 1] == '-'));
		bool afterScope = before > 0 && line[before] == ':' && line[before - 1] == ':';
		int after = end;
		while (after < line.Length && line[after] == ' ')
			after++;
		bool isCall = after < line.Length && line[after] == '(';
		// Calls ("m.lock()", "ref(x)", "std::lock(a, b)") are library functions that later steps
		// convert by name.
		if (afterScope || isCall)
			return false;
		return true;
	}
}
