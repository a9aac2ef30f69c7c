using System;
using System.Collections.Generic;

/// <summary>
/// Small analyses of C++ text used by the source-info passes.
/// </summary>
internal static class CodeAnalysis
{
	private static readonly HashSet<string> primitiveWords = new HashSet<string>
	{
		"void", "bool", "char", "wchar_t", "char8_t", "char16_t", "char32_t", "short", "int", "long", "float", "double",
		"signed", "unsigned", "auto", "size_t", "const", "volatile", "struct", "class", "enum", "union", "typename"
	};

	/// <summary>
	/// The bare type name: namespaces and "::" or "." qualifiers and template arguments go, so
	/// "A::B&lt;int&gt;" gives "B".
	/// </summary>
	internal static string GetSimpleTypeName(string typeName)
	{
		string name = typeName.Trim();
		int angle = name.IndexOf('<');
		if (angle > -1)
			name = name.Substring(0, angle).TrimEnd();
		int colon = name.LastIndexOf("::", StringComparison.Ordinal);
		if (colon > -1)
			name = name.Substring(colon + 2);
		int dot = name.LastIndexOf('.');
		if (dot > -1)
			name = name.Substring(dot + 1);
		return name.Trim();
	}

	/// <summary>
	/// For the #if whose body starts at firstBodyLine: true when the conditional has another
	/// branch (#else or #elif) and some branch opens or closes a brace or declares a type, so the
	/// type context at the #if must be kept for the other branch to restart from. A conditional
	/// without braces cannot upset the brace counts, and false is returned.
	/// </summary>
	internal static bool IsConditionActive(List<string> lines, int firstBodyLine)
	{
		int depth = 1;
		bool hasOtherBranch = false;
		bool hasBlocks = false;
		for (int index = firstBodyLine; index < lines.Count; index++)
		{
			string trimmed = lines[index].Trim();
			if (trimmed.StartsWith("#"))
			{
				string directive = MixedRealResults.NormalizeDirective(trimmed);
				if (directive.StartsWith("#if"))
					depth++;
				else if (directive.StartsWith("#endif"))
				{
					depth--;
					if (depth == 0)
						break;
				}
				else if (depth == 1 && (directive.StartsWith("#else") || directive.StartsWith("#elif")))
					hasOtherBranch = true;
				continue;
			}
			if (trimmed.StartsWith("{") || trimmed.StartsWith("}") || MultiLineStatementLogic.StartsWithWord(trimmed, "class") || MultiLineStatementLogic.StartsWithWord(trimmed, "struct") || MultiLineStatementLogic.StartsWithWord(trimmed, "namespace"))
				hasBlocks = true;
		}
		return hasOtherBranch && hasBlocks;
	}

	/// <summary>
	/// True when text (one declaration ending in ';', such as a parameter with ";" added) declares
	/// a variable: a type followed by a name ("const std::string&amp; s;", "int a = 5;"), or a
	/// type alone as in an unnamed parameter ("int;"). isDeclaration gives the same answer and
	/// hasInitializer tells whether "= value" follows the name. An expression ("x;", "a + b;",
	/// "f(1);", "5;") is no declaration.
	/// </summary>
	internal static bool IsVariableDeclaration(string text, out bool isDeclaration, out bool hasInitializer)
	{
		isDeclaration = false;
		hasInitializer = false;
		string declaration = text.Trim().TrimEnd(';').Trim();
		if (declaration.Length == 0 || declaration == "...")
			return false;

		int equals = TopLevelIndex(declaration, '=');
		if (equals > -1 && (equals + 1 >= declaration.Length || declaration[equals + 1] != '=') && (equals == 0 || "!<>=".IndexOf(declaration[equals - 1]) == -1))
		{
			hasInitializer = true;
			declaration = declaration.Substring(0, equals).TrimEnd();
		}

		// Array extents belong to the name.
		while (declaration.EndsWith("]"))
		{
			int open = declaration.LastIndexOf('[');
			if (open == -1)
				return false;
			declaration = declaration.Substring(0, open).TrimEnd();
		}

		List<string> words = new List<string>();
		int index = 0;
		while (index < declaration.Length)
		{
			char c = declaration[index];
			if (c == ' ' || c == '\t' || c == '*' || c == '&')
			{
				index++;
				continue;
			}
			if (char.IsLetter(c) || c == '_' || c == ':')
			{
				int start = index;
				while (index < declaration.Length && (CodeScanner.IsIdentifierChar(declaration[index]) || declaration[index] == ':'))
					index++;
				if (index < declaration.Length && declaration[index] == '<')
				{
					int close = CodeScanner.FindClosing(declaration, index);
					if (close == -1)
						return false;
					index = close + 1;
				}
				words.Add(declaration.Substring(start, index - start));
				continue;
			}
			// A literal, an operator or a call: an expression.
			return false;
		}

		if (words.Count == 0)
			return false;
		if (words.Count == 1)
		{
			// An unnamed parameter of a built-in type, or a pointer/reference to any type.
			isDeclaration = (primitiveWords.Contains(words[0]) || declaration.IndexOfAny(new[] { '*', '&' }) > -1) && !hasInitializer;
			return isDeclaration;
		}
		isDeclaration = true;
		return true;
	}

	private static int TopLevelIndex(string text, char value)
	{
		int depth = 0;
		for (int index = 0; index < text.Length; index++)
		{
			char c = text[index];
			if (c == '"' || c == '\'')
			{
				index = CodeScanner.FindLiteralEnd(text, index) - 1;
				continue;
			}
			if (c == '(' || c == '[' || c == '{' || c == '<')
				depth++;
			else if (c == ')' || c == ']' || c == '}' || c == '>')
				depth--;
			else if (c == value && depth == 0)
				return index;
		}
		return -1;
	}
}
