using System.Collections.Generic;
using System.Linq;

/// <summary>
/// Reads the parts of a C++ method or parameter declaration: where the parameter list and a throw
/// specification start, the parameter types and names, and what kind of type a name is.
/// </summary>
internal static class DeclarationParser
{
	public const string VoidTypeName = "void";

	/// <summary>
	/// Prefixes of the accessor methods that a __declspec(property) names ("get_Size",
	/// "set_Size", "getprop"); such methods are turned into the property's accessors.
	/// </summary>
	public const string GetterPrefix = "get";
	public const string SetterPrefix = "set";

	private static readonly HashSet<string> ValueTypeNames = new()
	{
		"bool", "char", "wchar_t", "char8_t", "char16_t", "char32_t", "short", "int", "long", "float", "double",
		"signed", "unsigned", "__int8", "__int16", "__int32", "__int64", "size_t", "ptrdiff_t", "intptr_t", "uintptr_t",
		"int8_t", "int16_t", "int32_t", "int64_t", "uint8_t", "uint16_t", "uint32_t", "uint64_t",
		"BYTE", "WORD", "DWORD", "BOOL", "UINT", "INT", "LONG", "ULONG", "SHORT", "USHORT", "FLOAT", "CHAR", "WCHAR", "TCHAR",
		"byte", "sbyte", "ushort", "uint", "ulong", "decimal"
	};

	private static readonly HashSet<string> CharTypeNames = new() { "char", "wchar_t", "char8_t", "char16_t", "char32_t", "TCHAR", "WCHAR", "CHAR", "_TCHAR" };

	private static readonly string[] CallingConventions = { "__stdcall", "__cdecl", "__fastcall", "__thiscall", "__vectorcall", "__clrcall", "WINAPI", "CALLBACK", "APIENTRY", "PASCAL" };

	private static readonly string[] TypeModifiers = { "const", "volatile", "struct", "class", "enum", "typename", "std::", "signed" };

	/// <summary>
	/// Index of the "throw" that starts a throw(...) specification after the parameter list; -1
	/// when the declaration has none.
	/// </summary>
	public static int FindThrowClause(string declaration)
	{
		int parameterList = FindParameterListOffset(declaration);
		if (parameterList < 0)
			return -1;
		int closeParen = SourceScan.FindClosing(declaration, parameterList);
		if (closeParen < 0)
			return -1;
		int index = SourceScan.IndexOfWord(declaration, "throw", closeParen + 1);
		while (index > -1)
		{
			int next = SourceScan.SkipSpaces(declaration, index + "throw".Length);
			if (next < declaration.Length && declaration[next] == '(')
				return index;
			index = SourceScan.IndexOfWord(declaration, "throw", index + 1);
		}
		return -1;
	}

	/// <summary>
	/// Index of the '(' that opens the parameter list; the "()" of an "operator()" name, and
	/// parentheses inside template arguments, attributes and __declspec, are passed over. -1 when
	/// there is none.
	/// </summary>
	public static int FindParameterListOffset(string declaration)
	{
		int angleDepth = 0;
		int i = 0;
		while (i < declaration.Length)
		{
			int next = SourceScan.SkipLiteral(declaration, i);
			if (next != i)
			{
				i = next;
				continue;
			}
			char c = declaration[i];
			if (c == '<' && i > 0 && (SourceScan.IsIdentifierChar(declaration[i - 1]) || declaration[i - 1] == ' ') && !IsOperatorSymbol(declaration, i))
				angleDepth++;
			else if (c == '>' && angleDepth > 0 && declaration[i - 1] != '-')
				angleDepth--;
			else if (c == '[' && i + 1 < declaration.Length && declaration[i + 1] == '[')
			{
				int close = SourceScan.FindClosing(declaration, i);
				if (close < 0)
					return -1;
				i = close + 1;
				continue;
			}
			else if (c == '(' && angleDepth == 0)
			{
				string before = SourceScan.IdentifierBefore(declaration, i, out _);
				if (before == "operator")
				{
					// "operator()(" : the first pair is the operator's name.
					int close = SourceScan.FindClosing(declaration, i);
					if (close > -1 && SourceScan.SkipSpaces(declaration, close + 1) < declaration.Length && declaration[SourceScan.SkipSpaces(declaration, close + 1)] == '(')
						return SourceScan.SkipSpaces(declaration, close + 1);
					return i;
				}
				if (before == "__declspec" || before == "__attribute__" || before == "alignas")
				{
					int close = SourceScan.FindClosing(declaration, i);
					if (close < 0)
						return -1;
					i = close + 1;
					continue;
				}
				return i;
			}
			i++;
		}
		return -1;
	}

	private static bool IsOperatorSymbol(string declaration, int index)
	{
		int start = index;
		while (start > 0 && (declaration[start - 1] == '<' || declaration[start - 1] == ' '))
			start--;
		return SourceScan.IdentifierBefore(declaration, start, out _) == "operator";
	}

	/// <summary>
	/// True when the parameter is just the word "struct".
	/// </summary>
	public static bool IsStructOnly(string parameter) => parameter.Trim() == "struct";

	/// <summary>
	/// True for a function pointer declaration "ret (*name)(args)". normalized is the text with
	/// calling conventions removed from the pointer part, or "" when nothing needed changing.
	/// </summary>
	public static bool IsFunctionPointer(string parameter, bool isParameter, out string normalized)
	{
		normalized = "";
		int openParen = parameter.IndexOf('(');
		if (openParen < 0)
			return false;
		int closeParen = SourceScan.FindClosing(parameter, openParen);
		if (closeParen < 0)
			return false;
		string inner = parameter.Substring(openParen + 1, closeParen - openParen - 1);
		string cleaned = inner;
		foreach (string convention in CallingConventions)
			cleaned = SourceScan.ReplaceWord(cleaned, convention, "");
		cleaned = cleaned.Trim();
		// "(*name)", "(*)" for an unnamed parameter, or "(Cls::*name)" for a member pointer.
		int star = cleaned.IndexOf('*');
		if (star < 0 || cleaned.Substring(0, star).Trim().TrimEnd(':').Any(c => !SourceScan.IsIdentifierChar(c) && c != ':'))
			return false;
		string name = cleaned.Substring(star + 1).Trim();
		if (name.Length > 0 && !name.All(c => SourceScan.IsIdentifierChar(c) || c == '[' || c == ']'))
			return false;
		if (!isParameter && name.Length == 0)
			return false;
		int argumentsOpen = SourceScan.SkipSpaces(parameter, closeParen + 1);
		if (argumentsOpen >= parameter.Length || parameter[argumentsOpen] != '(')
			return false;
		if (parameter.Substring(0, openParen).Trim().Length == 0)
			return false;
		if (cleaned != inner.Trim())
			normalized = parameter.Substring(0, openParen + 1) + SourceScan.NormalizeSpaces(cleaned) + parameter.Substring(closeParen);
		return true;
	}

	/// <summary>
	/// The name of a converted function pointer "ret name(params)": the identifier before its
	/// parameter list; "" when there is none.
	/// </summary>
	public static string GetFunctionPointerName(string text)
	{
		int openParen = FindParameterListOffset(text);
		if (openParen < 0)
			return "";
		return SourceScan.IdentifierBefore(text, openParen, out _);
	}

	/// <summary>
	/// True for a built-in C++ arithmetic type (with or without sign and const words).
	/// </summary>
	public static bool IsValueType(string typeName)
	{
		string baseName = BaseTypeName(typeName);
		if (baseName.Length == 0)
			return false;
		return baseName.Split(' ').All(word => ValueTypeNames.Contains(word));
	}

	public static bool IsVoidType(string typeName) => BaseTypeName(typeName) == VoidTypeName;

	public static bool IsCharType(string typeName)
	{
		string baseName = BaseTypeName(typeName);
		return CharTypeNames.Contains(baseName) || baseName == "signed char";
	}

	/// <summary>
	/// Rewrites a pointer portion such as "** name": arrayLevels stars become "[]" (jagged
	/// levels), the remaining stars are kept, and the name follows.
	/// </summary>
	public static string ConvertMultiplePointers(string pointerPortion, string typeName, int arrayLevels)
	{
		int stars = 0;
		int i = 0;
		while (i < pointerPortion.Length && (pointerPortion[i] == '*' || pointerPortion[i] == ' '))
		{
			if (pointerPortion[i] == '*')
				stars++;
			i++;
		}
		string rest = pointerPortion.Substring(i).Trim();
		int levels = System.Math.Clamp(arrayLevels, 0, stars);
		string clause = new string('*', stars - levels) + string.Concat(Enumerable.Repeat("[]", levels));
		return rest.Length > 0 ? clause + " " + rest : clause;
	}

	/// <summary>
	/// True when the method body starting at startIndex moves the pointer name: ++/--, += / -=,
	/// an assignment from an expression that adds to it, or "name + n" used as an address.
	/// isLocal scans to the end of the enclosing block instead of one body.
	/// </summary>
	public static bool HasPointerArithmetic(string name, List<string> lines, int startIndex, bool isLocal)
	{
		if (name.Length == 0)
			return false;
		int depth = 0;
		bool bodyStarted = isLocal;
		// A body opened on the line before startIndex (the header line) has already started.
		if (!isLocal && startIndex > 0 && startIndex - 1 < lines.Count)
		{
			string header = StripComment(lines[startIndex - 1]);
			if (header.IndexOf('{') > -1)
			{
				bodyStarted = true;
				depth = header.Count(c => c == '{') - header.Count(c => c == '}');
				if (depth <= 0)
					return UsesPointerArithmetic(header.Substring(header.IndexOf('{')), name);
			}
		}
		for (int i = System.Math.Max(startIndex, 0); i < lines.Count; i++)
		{
			string line = StripComment(lines[i]);
			// A declaration without a body (a prototype) ends at its ';'.
			if (!bodyStarted && line.IndexOf(';') > -1 && (line.IndexOf('{') < 0 || line.IndexOf(';') < line.IndexOf('{')))
				return false;
			if (UsesPointerArithmetic(line, name))
				return true;
			foreach (char c in line)
			{
				if (c == '{')
				{
					depth++;
					bodyStarted = true;
				}
				else if (c == '}')
					depth--;
			}
			if (bodyStarted && depth <= 0 && (!isLocal || depth < 0))
				return false;
		}
		return false;
	}

	private static bool UsesPointerArithmetic(string line, string name)
	{
		int index = SourceScan.IndexOfWord(line, name, 0);
		while (index > -1)
		{
			int after = SourceScan.SkipSpaces(line, index + name.Length);
			int before = index - 1;
			while (before >= 0 && line[before] == ' ')
				before--;
			bool memberOrIndexed = (before >= 0 && (line[before] == '.' || line[before] == '>')) || (after < line.Length && line[after] == '[');
			if (!memberOrIndexed)
			{
				// "*name += n" changes the value pointed to; "*name++" still moves the pointer.
				bool dereferenced = before >= 0 && line[before] == '*' && CodeScan.IsUnaryAt(line, before);
				if (Starts(line, after, "++") || Starts(line, after, "--") || (!dereferenced && (Starts(line, after, "+=") || Starts(line, after, "-="))))
					return true;
				if (before >= 1 && ((line[before] == '+' && line[before - 1] == '+') || (line[before] == '-' && line[before - 1] == '-')))
					return true;
				// "name + n" or "name - n" not inside an index or dereference of a value.
				if (after < line.Length && (line[after] == '+' || line[after] == '-') && !Starts(line, after, "->"))
				{
					int operand = SourceScan.SkipSpaces(line, after + 1);
					if (operand < line.Length && (char.IsDigit(line[operand]) || SourceScan.IsIdentifierChar(line[operand])))
						return before < 0 || line[before] != '*';
				}
			}
			index = SourceScan.IndexOfWord(line, name, index + name.Length);
		}
		return false;
	}

	private static bool Starts(string text, int index, string value) => index + value.Length <= text.Length && string.CompareOrdinal(text, index, value, 0, value.Length) == 0;

	private static string StripComment(string line)
	{
		int i = 0;
		while (i < line.Length)
		{
			int next = SourceScan.SkipLiteral(line, i);
			if (next != i)
			{
				i = next;
				continue;
			}
			if (line[i] == '/' && i + 1 < line.Length && line[i + 1] == '/')
				return line.Substring(0, i);
			i++;
		}
		return line;
	}

	/// <summary>
	/// Works out the type of an "auto" return from the first return statement of the body that
	/// follows lineIndex whose value has a recognisable type (a literal, "new T(...)", a cast or a
	/// constructor call). All outputs are "" when no type is found.
	/// </summary>
	public static void DetermineAutoReturnType(List<string> lines, int lineIndex, out string typeName, out string templateClause, out string arrayClause)
	{
		typeName = "";
		templateClause = "";
		arrayClause = "";
		int depth = 0;
		bool bodyStarted = false;
		for (int i = lineIndex; i < lines.Count; i++)
		{
			string line = StripComment(lines[i]);
			int returnIndex = SourceScan.IndexOfWord(line, "return", 0);
			if (returnIndex > -1 && (bodyStarted || line.IndexOf('{') > -1))
			{
				string value = line.Substring(returnIndex + "return".Length).Trim();
				int semicolon = value.LastIndexOf(';');
				if (semicolon > -1)
					value = value.Substring(0, semicolon).Trim();
				if (TypeOfValue(value, out typeName, out templateClause, out arrayClause))
					return;
			}
			foreach (char c in line)
			{
				if (c == '{')
				{
					depth++;
					bodyStarted = true;
				}
				else if (c == '}')
					depth--;
			}
			if (bodyStarted && depth <= 0)
				return;
		}
	}

	private static bool TypeOfValue(string value, out string typeName, out string templateClause, out string arrayClause)
	{
		typeName = "";
		templateClause = "";
		arrayClause = "";
		if (value.Length == 0)
			return false;
		while (value.StartsWith('(') && SourceScan.FindClosing(value, 0) == value.Length - 1)
			value = value.Substring(1, value.Length - 2).Trim();
		if (value == "true" || value == "false")
			typeName = "bool";
		else if (value[0] == '"' || value.StartsWith("L\"") || value.StartsWith("u8\""))
			typeName = "string";
		else if (value[0] == '\'' || value.StartsWith("L'"))
			typeName = "char";
		else if (char.IsDigit(value[0]) || (value[0] == '-' && value.Length > 1 && char.IsDigit(value[1])))
			typeName = NumericLiteralType(value);
		else if (value.StartsWith("new "))
		{
			string rest = value.Substring(4).Trim();
			SplitTypeText(rest, out typeName, out templateClause, out string remainder);
			if (remainder.StartsWith('['))
				arrayClause = "[]";
		}
		else if (value.StartsWith("static_cast<"))
		{
			int close = SourceScan.FindClosing(value, value.IndexOf('<'));
			if (close > -1)
				SplitTypeText(value.Substring(value.IndexOf('<') + 1, close - value.IndexOf('<') - 1).Trim(), out typeName, out templateClause, out _);
		}
		else if (value.StartsWith("std::string(") || value.StartsWith("std::to_string(") || value.StartsWith("std::wstring("))
			typeName = "string";
		return typeName.Length > 0;
	}

	private static string NumericLiteralType(string value)
	{
		string literal = value.TrimStart('-');
		int end = 0;
		while (end < literal.Length && (char.IsLetterOrDigit(literal[end]) || literal[end] == '.' || literal[end] == '\'' || ((literal[end] == '+' || literal[end] == '-') && end > 0 && (literal[end - 1] == 'e' || literal[end - 1] == 'E'))))
			end++;
		// Only a value that is a single literal has a known type.
		if (end != literal.Length)
			return "";
		string lower = literal.ToLowerInvariant();
		bool isHex = lower.StartsWith("0x");
		bool isFloating = !isHex && (lower.Contains('.') || lower.Contains('e'));
		if (isFloating)
			return lower.EndsWith('f') ? "float" : "double";
		string suffix = new string(lower.Reverse().TakeWhile(c => c == 'u' || c == 'l').Reverse().ToArray());
		if (suffix.Contains('u'))
			return suffix.Contains('l') ? "ulong" : "uint";
		return suffix.Contains('l') ? "long" : "int";
	}

	private static void SplitTypeText(string text, out string typeName, out string templateClause, out string remainder)
	{
		int i = 0;
		while (i < text.Length && (SourceScan.IsIdentifierChar(text[i]) || text[i] == ':' || text[i] == '.'))
			i++;
		typeName = text.Substring(0, i);
		templateClause = "";
		int next = SourceScan.SkipSpaces(text, i);
		if (next < text.Length && text[next] == '<')
		{
			int close = SourceScan.FindClosing(text, next);
			if (close > -1)
			{
				templateClause = text.Substring(next, close - next + 1);
				next = close + 1;
			}
		}
		remainder = text.Substring(System.Math.Min(next, text.Length)).Trim();
	}

	/// <summary>
	/// The type of each top-level parameter, default values removed; empty for "()" and
	/// "(void)".
	/// </summary>
	public static IReadOnlyList<string> GetParameterTypes(string declaration)
	{
		List<string> types = new();
		foreach (string parameter in GetParameters(declaration))
		{
			SplitParameter(parameter, out string type, out _);
			types.Add(type);
		}
		return types;
	}

	/// <summary>
	/// The name of each top-level parameter ("" for an unnamed one); empty for "()" and "(void)".
	/// </summary>
	public static IReadOnlyList<string> GetParameterNames(string declaration)
	{
		List<string> names = new();
		foreach (string parameter in GetParameters(declaration))
		{
			SplitParameter(parameter, out _, out string name);
			names.Add(name);
		}
		return names;
	}

	private static List<string> GetParameters(string declaration)
	{
		List<string> parameters = new();
		int openParen = FindParameterListOffset(declaration);
		if (openParen < 0)
			return parameters;
		int closeParen = SourceScan.FindClosing(declaration, openParen);
		if (closeParen < 0)
			return parameters;
		string list = declaration.Substring(openParen + 1, closeParen - openParen - 1).Trim();
		if (list.Length == 0 || list == VoidTypeName)
			return parameters;
		foreach (string part in SourceScan.SplitTopLevel(list, ',', true))
		{
			string parameter = part;
			int equals = SourceScan.SplitTopLevel(parameter, '=', true).Count > 1 ? parameter.IndexOf('=') : -1;
			if (equals > -1)
				parameter = parameter.Substring(0, equals);
			parameters.Add(parameter.Trim());
		}
		return parameters;
	}

	private static void SplitParameter(string parameter, out string type, out string name)
	{
		string text = parameter.Trim();
		string arraySuffix = "";
		int bracket = text.IndexOf('[');
		if (bracket > -1 && text.EndsWith(']'))
		{
			arraySuffix = "[]";
			text = text.Substring(0, bracket).TrimEnd();
		}
		name = SourceScan.IdentifierBefore(text, text.Length, out int nameStart);
		string before = text.Substring(0, nameStart).Trim();
		// A single word (or a type ending in a symbol) has no name.
		bool beforeIsType = before.Length > 0 && !TypeModifiers.Contains(before) && before.TrimEnd('*', '&', ' ').Length > 0 && before != "unsigned" && before != "signed" && before != "long" && before != "short";
		if (name.Length == 0 || !beforeIsType || text.EndsWith('>'))
		{
			type = text + arraySuffix;
			name = "";
		}
		else
			type = before + arraySuffix;
	}

	/// <summary>
	/// The type's name without const/volatile words, pointer or reference marks and template
	/// arguments.
	/// </summary>
	private static string BaseTypeName(string typeName)
	{
		string text = typeName.Replace('*', ' ').Replace('&', ' ');
		int angle = text.IndexOf('<');
		if (angle > -1)
			text = text.Substring(0, angle);
		text = SourceScan.ReplaceWord(text, "const", "");
		text = SourceScan.ReplaceWord(text, "volatile", "");
		text = SourceScan.ReplaceWord(text, "constexpr", "");
		if (text.TrimStart().StartsWith("std::"))
			text = text.TrimStart().Substring(5);
		return SourceScan.NormalizeSpaces(text);
	}
}
