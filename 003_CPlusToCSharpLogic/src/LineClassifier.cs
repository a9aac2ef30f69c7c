using System;
using System.Collections.Generic;
using System.Text;

/// <summary>
/// Text tests on one C++ source line: what kind of line it is (type, method or namespace header,
/// field, access label, ...) and the names and parts it declares. Nothing here changes the line;
/// string and character literals are skipped where brackets or separators are searched.
/// </summary>
internal static class LineClassifier
{
	private static readonly string[] TypeKeywords = { "class", "struct", "union", "enum" };

	// Words that can come before "(" without the line being a method header.
	private static readonly HashSet<string> StatementWords = new HashSet<string>
	{
		"if", "while", "for", "switch", "return", "sizeof", "catch", "do", "else", "throw", "case",
		"new", "delete", "decltype", "typeid", "alignof", "static_assert", "co_return", "co_await", "goto"
	};

	// Groups that may stand before the parameter list without being it.
	private static readonly HashSet<string> AttributeWords = new HashSet<string>
	{
		"__declspec", "__attribute__", "alignas", "decltype", "_declspec"
	};

	private static readonly HashSet<string> FundamentalTypes = new HashSet<string>
	{
		"void", "bool", "char", "wchar_t", "char8_t", "char16_t", "char32_t", "short", "int", "long",
		"float", "double", "signed", "unsigned", "size_t", "auto", "const", "..."
	};

	private static readonly HashSet<string> ValueTypeNames = new HashSet<string>
	{
		"bool", "char", "wchar_t", "char8_t", "char16_t", "char32_t", "short", "int", "long", "float", "double",
		"signed", "unsigned", "size_t", "int8_t", "int16_t", "int32_t", "int64_t", "uint8_t", "uint16_t",
		"uint32_t", "uint64_t", "byte", "sbyte", "ushort", "uint", "ulong", "decimal", "std::byte",
		"std::size_t", "ptrdiff_t", "intptr_t", "uintptr_t", "std::pair", "pair", "std::tuple", "tuple",
		"std::complex", "complex", "std::chrono::duration", "std::optional", "optional"
	};

	/// <summary>
	/// Arithmetic, relational and logical operator characters.
	/// </summary>
	public static IReadOnlyCollection<char> OperatorCharacters { get; } = new HashSet<char> { '+', '-', '*', '/', '%', '<', '>', '=', '!', '&', '|', '^', '~', '?' };

	/// <summary>
	/// The method name that replaces "operator =" (a copy assignment becomes a CopyFrom method).
	/// </summary>
	public const string CopyAssignmentMethodName = "CopyFrom";

	/// <summary>
	/// True for a standard container that holds one value of its type argument (optional and the
	/// smart pointers behave alike here).
	/// </summary>
	public static bool IsSingleValueContainer(string typeName)
	{
		string name = StripStd(typeName.Trim());
		return name == "optional" || name == "atomic" || name == "reference_wrapper";
	}

	/// <summary>
	/// Returns the kind of header the line is, or LineKind.None for a plain statement or
	/// declaration that is no header. hasBody is true when a '{' follows the line.
	/// </summary>
	public static LineKind ClassifyLine(string line, bool hasBody, string currentTypeName, List<string> lines, int index, bool afterClosedType, string attributes)
	{
		string s = line.Trim();
		if (s.Length == 0)
			return LineKind.None;

		if (StartsWithWord(s, "export"))
			s = s.Substring("export".Length).TrimStart();

		if (StartsWithWord(s, "namespace") || StartsWithWord(s, "inline namespace"))
		{
			int equals = IndexOfTopLevel(s, '=', 0);
			return equals > -1 ? LineKind.NamespaceAlias : LineKind.NamespaceStatement;
		}

		if (s.Contains("__declspec(property(") || s.Contains("__declspec( property("))
			return LineKind.DeclspecProperty;

		bool opensBody = hasBody || s.EndsWith('{') || s.Contains('{');
		string typeKeyword = GetTypeKeyword(s);
		if (typeKeyword.Length > 0)
		{
			int paren = IndexOfTopLevel(s, '(', 0);
			int brace = s.IndexOf('{');
			bool parenBeforeBody = paren > -1 && (brace == -1 || paren < brace);
			if (opensBody && !parenBeforeBody)
			{
				switch (typeKeyword)
				{
					case "struct":
						return LineKind.StructureHeader;
					case "union":
						return LineKind.UnionHeader;
					case "enum":
						return LineKind.EnumHeader;
					default:
						return LineKind.ClassHeader;
				}
			}
		}

		if (IsAccessRedeclaration(s, currentTypeName))
			return LineKind.AccessRedeclaration;

		string methodName = GetMethodName(s);
		if (methodName.Length > 0 && !IsAfterAssignment(s))
		{
			// A K&R header ("f(a, b)" followed by "int a;" ... and the body) is a declaration whose
			// parameter types are joined in later.
			if (!opensBody && !s.EndsWith(';') && IsOldStyleHeader(lines, index))
				return LineKind.StandardMethodHeaderDeclaration;

			bool isDeclaration = !opensBody && IsPrototype(s);
			// "X();" inside class X declares its default constructor; it is no call there.
			if (!opensBody && !isDeclaration && s.EndsWith(';') && GetParameters(s).Count == 0 && IsConstructorName(s, methodName, currentTypeName))
				isDeclaration = true;
			if (opensBody || isDeclaration)
			{
				if (isDeclaration && IsApiDeclaration(s))
					return LineKind.APIDeclaration;

				if (IsConstructorName(s, methodName, currentTypeName))
					return isDeclaration ? LineKind.ConstructorMethodHeaderDeclaration : LineKind.ConstructorMethodHeader;

				// A pure virtual declaration ("... = 0;") is complete without a definition: it is
				// a header with no body (an abstract member), not a declaration to be joined. A
				// pure virtual destructor still has its definition elsewhere.
				if (isDeclaration && IsAbstractDeclaration(s) && !methodName.StartsWith('~'))
					return LineKind.StandardMethodHeader;

				// The definition of a method that a __declspec(property) names as its accessor
				// becomes the property.
				if (!isDeclaration && SourcePreScanner.IsPropertyAccessor(methodName, out _))
					return LineKind.DeclspecProperty;

				return isDeclaration ? LineKind.StandardMethodHeaderDeclaration : LineKind.StandardMethodHeader;
			}
		}

		if (s.EndsWith(';') || s.EndsWith(','))
		{
			// "} name;" leaves only the instance names of the type just closed.
			if (afterClosedType && IsNameList(s.TrimEnd(';', ',')))
				return LineKind.FieldDeclaration;

			if (IsFieldDeclaration(s))
				return LineKind.FieldDeclaration;
		}

		return LineKind.None;
	}


	/// <summary>
	/// True for lines that produce no output at all: lines marked "ignore" by an earlier step,
	/// lone "extern" linkage markers, "__pragma(...)" lines and the declaration lines of declspec
	/// properties (the property is written where its first accessor is defined).
	/// </summary>
	public static bool IsIgnorableLine(string line)
	{
		string s = line.Trim();
		if (s == "ignore")
			return true;
		if (s == "extern \"C\"" || s == "extern \"C++\"")
			return true;
		if (SourcePreScanner.IsPropertyDeclaration(s))
			return true;
		return s.StartsWith("__pragma(") || s.StartsWith("_Pragma(");
	}


	/// <summary>
	/// True for a lone linkage marker ('extern "C"', 'extern "C++"'); before a brace it opens a
	/// linkage block, whose braces C# has no use for.
	/// </summary>
	public static bool IsLinkageSpecification(string line)
	{
		string s = line.Trim();
		return s == "extern \"C\"" || s == "extern \"C++\"";
	}

	/// <summary>
	/// True when the line is a template header on its own ("template&lt;typename T&gt;", with at
	/// most a requires clause after it).
	/// </summary>
	public static bool IsTemplateHeader(string line)
	{
		string s = line.Trim();
		if (!StartsWithWord(s, "template"))
			return false;
		int open = s.IndexOf('<');
		if (open == -1 || s.Substring("template".Length, open - "template".Length).Trim().Length > 0)
			return false;
		int close = FindClosing(s, open);
		if (close == -1)
			return false;
		string rest = s.Substring(close + 1).Trim();
		return rest.Length == 0 || StartsWithWord(rest, "requires");
	}


	/// <summary>
	/// Splits a template header into the names of its type parameters (non-type parameters are
	/// left out, since they have no generic equivalent), the generic parameter list built from
	/// them ("&lt;T, U&gt;", "" when there are none) and the requires clause ("" when there is
	/// none).
	/// </summary>
	public static void ParseTemplateHeader(string line, out string templateClause, out List<string> typeParameters, out string requiresClause)
	{
		templateClause = "";
		typeParameters = new List<string>();
		requiresClause = "";

		string s = line.Trim();
		int open = s.IndexOf('<');
		int close = open > -1 ? FindClosing(s, open) : -1;
		if (close == -1)
			return;

		string rest = s.Substring(close + 1).Trim();
		if (StartsWithWord(rest, "requires"))
			requiresClause = rest.Substring("requires".Length).Trim().TrimEnd(';');

		foreach (string parameter in SplitTopLevel(s.Substring(open + 1, close - open - 1), ','))
		{
			string p = parameter;
			int equals = IndexOfTopLevel(p, '=', 0);
			if (equals > -1)
				p = p.Substring(0, equals);
			p = p.Trim();
			if (p.Length == 0)
				continue;

			// "typename T", "class T", "typename... Ts" and constrained "Concept T" declare types;
			// "int N" does not.
			string[] words = p.Replace("...", " ").Split(new[] { ' ', '\t' }, StringSplitOptions.RemoveEmptyEntries);
			if (words.Length < 2)
				continue;
			string kind = words[0];
			bool isType = kind == "typename" || kind == "class" || (!FundamentalTypes.Contains(kind) && !p.Contains('*') && !p.Contains('&') && words.Length == 2 && kind != "template");
			if (StartsWithWord(p, "template"))
				isType = true;
			if (isType)
				typeParameters.Add(words[words.Length - 1]);
		}

		if (typeParameters.Count > 0)
			templateClause = "<" + string.Join(", ", typeParameters) + ">";
	}


	/// <summary>
	/// True for "class X;", "struct X;", "union X;" and "enum class X : int;".
	/// </summary>
	public static bool IsForwardDeclaration(string line)
	{
		string s = line.Trim();
		if (!s.EndsWith(';') || s.IndexOfAny(new[] { '{', '(', '=', ',' }) > -1)
			return false;
		if (StartsWithWord(s, "friend"))
			return false;
		string keyword = GetTypeKeyword(s);
		if (keyword.Length == 0)
			return false;
		string name = GetForwardDeclaredName(s, keyword);
		if (name.Length == 0)
			return false;
		// Nothing but a name (and for enums an underlying type) may follow the keyword.
		int nameEnd = s.IndexOf(name, s.IndexOf(keyword, StringComparison.Ordinal) + keyword.Length, StringComparison.Ordinal) + name.Length;
		string rest = s.Substring(nameEnd).Trim().TrimEnd(';').Trim();
		return rest.Length == 0 || (keyword == "enum" && rest.StartsWith(':'));
	}


	/// <summary>
	/// The name declared after keyword (class, struct, enum or union), "" when there is none. An
	/// "enum class" or "enum struct" is read past its second keyword.
	/// </summary>
	public static string GetForwardDeclaredName(string line, string keyword)
	{
		int start = Identifiers.IndexOfWholeWord(line, keyword, 0);
		if (start == -1)
			return "";
		int i = start + keyword.Length;
		while (true)
		{
			i = CodeScan.SkipSpaces(line, i);
			string word = ReadQualifiedName(line, i);
			if (word.Length == 0)
			{
				// An attribute group such as "__declspec(dllexport)" or "[[nodiscard]]" may stand
				// between the keyword and the name.
				if (i < line.Length && line[i] == '[')
				{
					int close = FindClosing(line, i);
					if (close == -1)
						return "";
					i = close + 1;
					continue;
				}
				return "";
			}
			if (word == "class" || word == "struct" || word == "final" || word == "alignas" || word == "__declspec" || word == "_declspec" || word == "__attribute__")
			{
				i += word.Length;
				i = CodeScan.SkipSpaces(line, i);
				if (i < line.Length && line[i] == '(')
				{
					int close = FindClosing(line, i);
					if (close == -1)
						return "";
					i = close + 1;
				}
				continue;
			}
			return word;
		}
	}


	public static bool IsStructHeader(string line) => GetTypeKeyword(line.Trim()) == "struct" && !line.Contains('(');
	public static bool IsClassHeader(string line) => GetTypeKeyword(line.Trim()) == "class" && !line.Contains('(');
	public static bool IsEnumHeader(string line) => GetTypeKeyword(line.Trim()) == "enum";
	public static bool IsUnionHeader(string line) => GetTypeKeyword(line.Trim()) == "union";

	/// <summary>
	/// For "public:", "protected:" and "private:" (also with a space before the colon) returns
	/// true and the access keyword.
	/// </summary>
	public static bool IsAccessSpecifier(string line, out string access)
	{
		access = "";
		string s = line.Trim();
		if (!s.EndsWith(':') || s.EndsWith("::"))
			return false;
		string word = s.TrimEnd(':').Trim();
		if (word == "public" || word == "protected" || word == "private")
		{
			access = word;
			return true;
		}
		return false;
	}


	/// <summary>
	/// True when the line declares a function pointer: "int (*name)(int)", with an optional
	/// calling convention or class qualifier before the '*'.
	/// </summary>
	public static bool IsFunctionPointerDeclaration(string line) => FindFunctionPointerGroup(line, out _, out _) > -1;


	/// <summary>
	/// The name inside "(*name)" and the index in line just after it; "" and -1 when the line
	/// declares no function pointer.
	/// </summary>
	public static string GetFunctionPointerName(string line, out int nameIndex)
	{
		nameIndex = -1;
		int open = FindFunctionPointerGroup(line, out int star, out _);
		if (open == -1)
			return "";
		int i = CodeScan.SkipSpaces(line, star + 1);
		if (StartsWithWordAt(line, i, "const"))
			i = CodeScan.SkipSpaces(line, i + "const".Length);
		string name = ReadIdentifier(line, i);
		if (name.Length == 0)
			return "";
		nameIndex = i + name.Length;
		return name;
	}


	/// <summary>
	/// For a function that returns a function pointer ("int (*get(int code))(double)") gives the
	/// pointer type as a declaration of its own ("int (*get)(double);") and returns true.
	/// </summary>
	public static bool TryGetFunctionPointerType(string line, out string pointerDeclaration)
	{
		pointerDeclaration = "";
		int open = FindFunctionPointerGroup(line, out int star, out int close);
		if (open == -1)
			return false;
		string name = GetFunctionPointerName(line, out int nameIndex);
		if (name.Length == 0)
			return false;
		int afterName = CodeScan.SkipSpaces(line, nameIndex);
		if (afterName >= line.Length || line[afterName] != '(')
			return false;
		int afterGroup = CodeScan.SkipSpaces(line, close + 1);
		if (afterGroup >= line.Length || line[afterGroup] != '(')
			return false;
		int parametersEnd = FindClosing(line, afterGroup);
		if (parametersEnd == -1)
			return false;
		pointerDeclaration = line.Substring(0, open) + "(*" + name + ")" + line.Substring(afterGroup, parametersEnd - afterGroup + 1) + ";";
		return true;
	}


	/// <summary>
	/// The unqualified name of the method the header declares, "" when there is none. Operators
	/// come back with one space ("operator ()", "operator =", "operator ->").
	/// </summary>
	public static string GetMethodName(string line)
	{
		string s = line.Trim();
		int operatorIndex = Identifiers.IndexOfWholeWord(s, "operator", 0);
		if (operatorIndex > -1)
		{
			int i = CodeScan.SkipSpaces(s, operatorIndex + "operator".Length);
			if (i < s.Length)
			{
				string symbol;
				if (s[i] == '(')
				{
					symbol = "()";
				}
				else
				{
					int paren = s.IndexOf('(', i);
					if (paren == -1)
						return "";
					symbol = s.Substring(i, paren - i).Trim();
					if (symbol.Length == 0)
						return "";
				}
				return "operator " + symbol;
			}
		}

		int open = FindParameterList(s, out string name);
		if (open == -1 || StatementWords.Contains(name))
			return "";
		int separator = name.LastIndexOf("::", StringComparison.Ordinal);
		if (separator > -1)
			name = name.Substring(separator + 2);
		return name;
	}


	/// <summary>
	/// The name of the enum the header declares, "" for an anonymous enum.
	/// </summary>
	public static string GetEnumName(string line)
	{
		string name = GetForwardDeclaredName(line, "enum");
		return name == "class" || name == "struct" ? "" : name;
	}


	/// <summary>
	/// The (possibly "a::b" nested) name after "namespace", "" for an anonymous namespace.
	/// </summary>
	public static string GetNamespaceName(string line)
	{
		int start = Identifiers.IndexOfWholeWord(line, "namespace", 0);
		if (start == -1)
			return "";
		int i = CodeScan.SkipSpaces(line, start + "namespace".Length);
		return ReadQualifiedName(line, i);
	}


	/// <summary>
	/// Reads a type header: the type keyword, the type name ("" for an anonymous type), whether
	/// the header is a template type (a template clause precedes it or it is a partial
	/// specialisation "X&lt;...&gt;") and whether it is nested in another type.
	/// </summary>
	public static void ParseTypeHeader(string line, LineKind kind, out bool isTemplateType, out bool isNestedType, out string typeKeyword, out string typeName)
	{
		string s = line.Trim();
		typeKeyword = kind switch
		{
			LineKind.StructureHeader => "struct",
			LineKind.UnionHeader => "union",
			LineKind.EnumHeader => "enum",
			_ => "class"
		};
		string found = GetTypeKeyword(s);
		if (found.Length > 0)
			typeKeyword = found;

		typeName = GetForwardDeclaredName(s, typeKeyword);
		if (typeName == "final")
			typeName = "";

		isTemplateType = false;
		int nameIndex = typeName.Length > 0 ? Identifiers.IndexOfWholeWord(s, typeName, 0) : -1;
		if (nameIndex > -1)
		{
			int after = CodeScan.SkipSpaces(s, nameIndex + typeName.Length);
			isTemplateType = after < s.Length && s[after] == '<';
		}
		if (StartsWithWord(s, "template"))
			isTemplateType = true;

		isNestedType = typeName.Contains("::") || CustomScope.Current.TypeDepth > 0;
	}


	/// <summary>
	/// Counts the parameters of a header: max is every parameter, min leaves out the ones with a
	/// default value. A "..." parameter is not counted.
	/// </summary>
	public static void CountParameters(string line, out int min, out int max)
	{
		min = 0;
		max = 0;
		foreach (string parameter in GetParameters(line))
		{
			string p = parameter.Trim();
			if (p.Length == 0 || p == "void" || p == "...")
				continue;
			max++;
			if (IndexOfTopLevel(p, '=', 0) == -1)
				min++;
		}
	}

	public static int GetParameterCount(string line)
	{
		CountParameters(line, out _, out int max);
		return max;
	}

	/// <summary>
	/// True for a pure virtual declaration ("... = 0;").
	/// </summary>
	public static bool IsAbstractDeclaration(string line)
	{
		string s = line.Trim().TrimEnd(';').TrimEnd();
		if (!s.EndsWith('0'))
			return false;
		string before = s.Substring(0, s.Length - 1).TrimEnd();
		return before.EndsWith('=') && Identifiers.IndexOfWholeWord(s, "virtual", 0) > -1 || before.EndsWith(")=") || before.EndsWith(") =") || before.EndsWith("override =") || before.EndsWith("const =");
	}

	/// <summary>
	/// True for methods that are not converted: deleted and defaulted members ("= delete",
	/// "= default") and, inside a type, the destructor of a nested type, which C# has no use for.
	/// </summary>
	public static bool ShouldSkipMethod(string line, int typeDepth)
	{
		string s = line.Trim().TrimEnd(';', '{').TrimEnd();
		if (s.EndsWith("= delete") || s.EndsWith("=delete") || s.EndsWith("= default") || s.EndsWith("=default"))
			return true;
		return typeDepth > 1 && GetMethodName(s).StartsWith('~');
	}

	/// <summary>
	/// True for a line that can only be a statement inside a method body (a control keyword, a
	/// call, an assignment or an increment), which means the text is a code snippet and not a
	/// whole source file.
	/// </summary>
	public static bool IsExecutableStatement(string line)
	{
		string s = line.Trim();
		if (s.Length == 0)
			return false;
		string first = ReadIdentifier(s, 0);
		if (first is "if" or "for" or "while" or "switch" or "return" or "do" or "break" or "continue" or "goto" or "throw" or "delete" or "try")
			return true;
		if (s.StartsWith("++") || s.StartsWith("--") || s.StartsWith("std::cout") || s.StartsWith("cout") || s.StartsWith("printf("))
			return true;
		if (!s.EndsWith(';'))
			return false;
		int equals = IndexOfTopLevel(s, '=', 0);
		if (equals > 0 && s[equals - 1] is not ('=' or '!' or '<' or '>') && (equals + 1 >= s.Length || s[equals + 1] != '='))
		{
			// "x = 1;" and "a.b = c;" are assignments; "int x = 1;" is a declaration.
			string target = s.Substring(0, equals).Trim().TrimEnd('+', '-', '*', '/', '|', '&', '^', '%').Trim();
			return target.IndexOf(' ') == -1;
		}
		// A call such as "f(1);" or "obj.run();" has no type before the callee.
		int paren = IndexOfTopLevel(s, '(', 0);
		if (paren > 0)
		{
			string callee = s.Substring(0, paren).Trim();
			return callee.IndexOf(' ') == -1 && (callee.Contains('.') || callee.Contains("->") || !s.Substring(paren).Contains(' '));
		}
		return false;
	}

	/// <summary>
	/// True for a method header that ends in ';' (a declaration with no body).
	/// </summary>
	public static bool IsBodilessMethodHeader(string line)
	{
		string s = line.Trim();
		return s.EndsWith(';') && !s.Contains('{') && GetMethodName(s).Length > 0;
	}

	/// <summary>
	/// True for "operator[]" headers, which become indexers.
	/// </summary>
	public static bool IsIndexerOperator(string line) => GetMethodName(line).Replace(" ", "") == "operator[]";

	/// <summary>
	/// True when the method header declares a property accessor (a method that a declspec
	/// property of the file names as its get or put accessor) or carries "__property". A method
	/// that is merely named GetX or SetX is an ordinary method.
	/// </summary>
	public static bool IsPropertyAccessorHeader(string line)
	{
		if (Identifiers.IndexOfWholeWord(line, "__property", 0) > -1)
			return true;
		return SourcePreScanner.IsPropertyAccessor(GetMethodName(line), out _);
	}

	/// <summary>
	/// The name of the getter method of a property.
	/// </summary>
	public static string GetGetterName(string name) => "Get" + name;

	/// <summary>
	/// The name of the setter method of a property.
	/// </summary>
	public static string GetSetterName(string name) => "Set" + name;

	/// <summary>
	/// True for header kinds (types, methods, namespaces, access labels); false for lines that
	/// are statements (MethodLogic, which LineKind.None names too) or field declarations.
	/// </summary>
	public static bool IsHeaderKind(LineKind kind)
	{
		switch (kind)
		{
			case LineKind.MethodLogic:
			case LineKind.FieldDeclaration:
				return false;
			default:
				return true;
		}
	}

	/// <summary>
	/// True when line is a method header (any name): it has a parameter list and is no
	/// statement. typeName is the class the method belongs to ("" when not known), as the join
	/// of a declaration with its definition passes it. isConstructor tells whether the name is
	/// the class's own ("X::X", or X inside class X).
	/// </summary>
	public static bool IsMethodHeader(string line, string typeName, bool hasBody, out bool isConstructor)
	{
		isConstructor = false;
		string s = line.Trim();
		string name = GetMethodName(s);
		if (name.Length == 0 || IsAfterAssignment(s))
			return false;
		if (typeName.Length > 0 && name == typeName)
			isConstructor = true;
		if (!hasBody && !IsPrototype(s))
			return false;
		FindParameterList(s, out string qualifiedName);
		int separator = qualifiedName.LastIndexOf("::", StringComparison.Ordinal);
		if (separator > -1)
		{
			string qualifier = qualifiedName.Substring(0, separator);
			int innerSeparator = qualifier.LastIndexOf("::", StringComparison.Ordinal);
			if (innerSeparator > -1)
				qualifier = qualifier.Substring(innerSeparator + 2);
			int angle = qualifier.IndexOf('<');
			if (angle > -1)
				qualifier = qualifier.Substring(0, angle);
			isConstructor = isConstructor || qualifier == name;
		}
		return true;
	}

	/// <summary>
	/// Splits the parameter list of a header into the parameter types, names and default values
	/// (" = value"; "" where a name or default is missing). "void" alone is no parameter.
	/// </summary>
	public static void SplitParameters(string line, out List<string> types, out List<string> names, out List<string> defaults)
	{
		types = new List<string>();
		names = new List<string>();
		defaults = new List<string>();
		foreach (string parameter in GetParameters(line))
		{
			string p = parameter.Trim();
			if (p.Length == 0 || p == "void")
				continue;
			string defaultValue = "";
			int equals = IndexOfTopLevel(p, '=', 0);
			if (equals > -1)
			{
				defaultValue = " = " + p.Substring(equals + 1).Trim();
				p = p.Substring(0, equals).Trim();
			}
			SplitDeclarator(p, out string type, out string name);
			types.Add(type);
			names.Add(name);
			defaults.Add(defaultValue);
		}
	}

	/// <summary>
	/// True when both lists hold the same parameter types in the same order (spacing ignored).
	/// A definition may name a type with more or fewer scope qualifiers than its declaration
	/// ("const shapes::Outer&amp;" for "const Outer&amp;"), so types that differ only in those match.
	/// </summary>
	public static bool ParameterTypesMatch(List<string> first, List<string> second)
	{
		if (first.Count != second.Count)
			return false;
		for (int i = 0; i < first.Count; i++)
		{
			if (TextEdit.RemoveWhitespace(first[i]) != TextEdit.RemoveWhitespace(second[i])
				&& TextEdit.RemoveWhitespace(WithoutScopeQualifiers(first[i])) != TextEdit.RemoveWhitespace(WithoutScopeQualifiers(second[i])))
				return false;
		}
		return true;
	}

	// The type text with every "name::" qualifier taken off ("const std::string&" gives "const string&").
	private static string WithoutScopeQualifiers(string type)
	{
		StringBuilder result = new StringBuilder(type.Length);
		int index = 0;
		while (index < type.Length)
		{
			if (CodeScan.IsIdentifierChar(type[index]))
			{
				int end = index;
				while (end < type.Length && CodeScan.IsIdentifierChar(type[end]))
					end++;
				if (end + 1 < type.Length && type[end] == ':' && type[end + 1] == ':')
				{
					index = end + 2;
					continue;
				}
				result.Append(type, index, end - index);
				index = end;
				continue;
			}
			if (type[index] == ':' && index + 1 < type.Length && type[index + 1] == ':')
			{
				index += 2;
				continue;
			}
			result.Append(type[index]);
			index++;
		}
		return result.ToString();
	}

	/// <summary>
	/// The initial values of the variables one declaration declares ("int a = 1, b(2);" gives 1
	/// and 2); variables without one are left out.
	/// </summary>
	public static List<string> GetInitialValues(string line)
	{
		List<string> values = new List<string>();
		foreach (string declarator in GetDeclarators(line))
		{
			int equals = IndexOfTopLevel(declarator, '=', 0);
			if (equals > -1)
			{
				values.Add(declarator.Substring(equals + 1).Trim());
				continue;
			}
			int open = IndexOfTopLevel(declarator, '(', 0);
			if (open == -1)
				open = IndexOfTopLevel(declarator, '{', 0);
			if (open > -1)
			{
				int close = FindClosing(declarator, open);
				if (close > -1)
					values.Add(declarator.Substring(open + 1, close - open - 1).Trim());
			}
		}
		return values;
	}

	/// <summary>
	/// The names of the variables one declaration declares.
	/// </summary>
	public static List<string> GetDeclaredNames(string line)
	{
		List<string> names = new List<string>();
		foreach (string declarator in GetDeclarators(line))
		{
			string d = declarator;
			int cut = IndexOfTopLevel(d, '=', 0);
			if (cut == -1)
				cut = IndexOfTopLevel(d, '(', 0);
			if (cut == -1)
				cut = IndexOfTopLevel(d, '{', 0);
			if (cut > -1)
				d = d.Substring(0, cut);
			d = d.Trim().TrimStart('*', '&', ' ');
			int bracket = d.IndexOf('[');
			if (bracket > -1)
				d = d.Substring(0, bracket);
			if (d.Trim().Length > 0)
				names.Add(d.Trim());
		}
		return names;
	}

	/// <summary>
	/// True for method headers that are commented out instead of converted: Managed C++
	/// "__gc"/"__nogc" headers and coroutine headers returning "co_await"able generator types are
	/// not, but headers of macros that expand to methods ("ALL_CAPS(...)" with no return type) are.
	/// </summary>
	public static bool IsMacroMethodHeader(string line)
	{
		string s = line.Trim();
		int open = FindParameterList(s, out string name);
		if (open == -1)
			return false;
		// A macro call at type level: the whole text before '(' is one upper-case word ("~A()" is
		// a destructor).
		string before = s.Substring(0, open).Trim();
		if (before == name && name.Length > 1 && !name.StartsWith('~') && name.ToUpperInvariant() == name && name.Any(char.IsLetter) && !s.Contains('{') && !s.EndsWith(';'))
			return true;
		return false;
	}

	/// <summary>
	/// True for a friend declaration ending in ';' ("friend class X;", "friend void f(A&amp;);"):
	/// C# has no friends, so the line is commented out with a note.
	/// </summary>
	public static bool IsFriendDeclaration(string line)
	{
		string s = line.Trim();
		return StartsWithWord(s, "friend") && s.EndsWith(';');
	}

	/// <summary>
	/// Reports inline assembly ("__asm", "asm(...)"), which C# cannot hold; true when the
	/// statement contains some. The statement itself is converted on as usual.
	/// </summary>
	public static bool ReportInlineAssembly(string line)
	{
		string s = line.Trim();
		if (Identifiers.IndexOfWholeWord(s, "__asm", 0) > -1 || Identifiers.IndexOfWholeWord(s, "_asm", 0) > -1 || Identifiers.IndexOfWholeWord(s, "__asm__", 0) > -1 ||
			(Identifiers.IndexOfWholeWord(s, "asm", 0) > -1 && s.Substring(Identifiers.IndexOfWholeWord(s, "asm", 0) + 3).TrimStart().StartsWith('(')))
		{
			ConversionComments.AddPendingComment(ConversionIssue.TargetLanguageDoesNotAllowEmbeddedAssemblyInstructions);
			return true;
		}
		return false;
	}

	/// <summary>
	/// True when the header of the orphan implementation at lineIndex is skipped: an explicit
	/// specialisation of a template member ("template&lt;&gt; void X&lt;int&gt;::f()"), which has no
	/// class to go to. An orphan of a class that this file does not declare is kept (with its
	/// note), so none of its code is lost.
	/// </summary>
	public static bool IsTemplateSpecializationImplementation(string line, List<string> lines, int lineIndex)
	{
		FindParameterList(line.Trim(), out string qualifiedName);
		int separator = qualifiedName.LastIndexOf("::", StringComparison.Ordinal);
		if (separator == -1)
			return false;
		string className = qualifiedName.Substring(0, separator);
		return className.Contains('<');
	}

	/// <summary>
	/// True when the line holds more than one statement ("a = 1; b = 2;", "label: x++;"), which
	/// the caller splits into one line per statement. A for header and a trailing comment do not
	/// count.
	/// </summary>
	public static bool HasMultipleStatements(string line)
	{
		string s = line.Trim();
		if (s.Length == 0 || StartsWithWord(s, "for") || s.StartsWith('#'))
			return false;
		int semicolon = IndexOfTopLevel(s, ';', 0);
		if (semicolon > -1)
		{
			string rest = s.Substring(semicolon + 1).Trim();
			if (rest.Length > 0 && !rest.StartsWith("//") && !rest.StartsWith("/*") && rest != ";")
				return true;
		}
		// "label: statement;" (not "case", "default" or an access label).
		int colon = s.IndexOf(':');
		if (colon > 0 && (colon + 1 >= s.Length || s[colon + 1] != ':') && (colon == 0 || s[colon - 1] != ':'))
		{
			string label = s.Substring(0, colon).Trim();
			string rest = s.Substring(colon + 1).Trim();
			if (Identifiers.IsIdentifier(label) && label is not ("default" or "public" or "private" or "protected") && rest.Length > 0 && !rest.StartsWith("//"))
				return true;
		}
		return false;
	}

	/// <summary>
	/// False when typeName needs reference handling (a class, a pointer or a container); true for
	/// built-in value types, enums and the standard value-like types.
	/// </summary>
	public static bool IsValueTypeName(string typeName)
	{
		string name = typeName.Trim();
		if (name.EndsWith('*') || name.EndsWith('&'))
			return false;
		int angle = name.IndexOf('<');
		if (angle > -1)
			name = name.Substring(0, angle).Trim();
		if (ValueTypeNames.Contains(name))
			return true;
		foreach (string word in name.Split(' ', StringSplitOptions.RemoveEmptyEntries))
		{
			if (!FundamentalTypes.Contains(word) && !ValueTypeNames.Contains(word))
				return AppData.Instance.IsKnownType(name, 0, out UserCode info) && info != null && info.Kind == TypeKind.EnumType;
		}
		return true;
	}

	/// <summary>
	/// True for a std::lock_guard / std::unique_lock / std::scoped_lock declaration, which
	/// becomes a lock statement.
	/// </summary>
	public static bool IsLockGuardDeclaration(string line)
	{
		string s = line.Trim();
		return s.StartsWith("std::lock_guard") || s.StartsWith("lock_guard") || s.StartsWith("std::scoped_lock") || s.StartsWith("scoped_lock")
			|| s.StartsWith("std::unique_lock") || s.StartsWith("unique_lock");
	}

	/// <summary>
	/// Removes from baseTypes the bases that are template parameters of the type: C# cannot
	/// derive from a type parameter.
	/// </summary>
	public static void RemoveTemplateParameterBases(List<BaseTypeInfo> baseTypes, List<string>? templateParameters)
	{
		if (templateParameters == null || templateParameters.Count == 0)
			return;
		baseTypes.RemoveAll(baseType => templateParameters.Contains(baseType.QualifiedName));
	}

	/// <summary>
	/// Moves a declaration inside an if, else-if, while or switch condition ("if (int n =
	/// f(); n > 0)" or "while (T* p = next())") onto a line of its own before the statement.
	/// split is true when lines was changed, so the caller converts the rewritten lines again.
	/// </summary>
	public static void SplitConditionDeclaration(string line, List<string> lines, int index, BlockKind kind, out bool split)
	{
		split = false;
		int open = line.IndexOf('(');
		if (open == -1)
			return;
		int close = FindClosing(line, open);
		if (close == -1)
			return;
		string condition = line.Substring(open + 1, close - open - 1);
		string indent = MultiLineStatementLogic.LeadingWhitespace(line);

		// C++17 init-statement: "if (init; condition)".
		int semicolon = IndexOfTopLevel(condition, ';', 0);
		string declaration;
		string newCondition;
		if (semicolon > -1)
		{
			declaration = condition.Substring(0, semicolon).Trim();
			newCondition = condition.Substring(semicolon + 1).Trim();
		}
		else
		{
			int equals = IndexOfTopLevel(condition, '=', 0);
			if (equals <= 0 || condition[equals - 1] is '=' or '!' or '<' or '>' || (equals + 1 < condition.Length && condition[equals + 1] == '='))
				return;
			declaration = condition.Trim();
			string target = condition.Substring(0, equals).Trim();
			SplitDeclarator(target, out string type, out string name);
			if (type.Length == 0 || name.Length == 0)
				return;
			newCondition = kind == BlockKind.SwitchBlock ? name : name + (type.Contains('*') ? " != nullptr" : "");
		}
		if (declaration.Length == 0)
			return;
		// A while condition is tested again on every pass, so its declaration is only split off
		// when it is a plain init-statement.
		if (kind == BlockKind.WhileBlock && semicolon == -1)
			return;

		string keywordPart = line.Substring(0, open + 1);
		lines[index] = keywordPart + newCondition + line.Substring(close);
		if (kind == BlockKind.ElseIfBlock)
		{
			// "else if" cannot be preceded by a statement, so it becomes "else { decl; if ... }"
			// is avoided by declaring the variable before the whole if chain: the line goes right
			// before the statement and the variable's scope widens.
			lines.Insert(index, indent + declaration + ";");
		}
		else
		{
			lines.Insert(index, indent + declaration + ";");
		}
		split = true;
	}

	/// <summary>
	/// Works out the C++ type of an expression used as the first element of a brace list: type is
	/// "" when it cannot be told; indirection holds trailing '*'; arrayPart holds "[]" for a
	/// nested brace list.
	/// </summary>
	public static void InferInitializerType(string expression, out string type, out string indirection, out string arrayPart)
	{
		type = "";
		indirection = "";
		arrayPart = "";
		string e = expression.Trim();
		if (e.Length == 0)
			return;
		if (e.StartsWith('{'))
		{
			int close = FindClosing(e, 0);
			string inner = close > -1 ? e.Substring(1, close - 1) : e.Substring(1);
			List<string> parts = SplitTopLevel(inner, ',');
			if (parts.Count > 0)
			{
				InferInitializerType(parts[0], out type, out indirection, out string innerArray);
				arrayPart = "[]" + innerArray;
			}
			return;
		}
		if (e.StartsWith("L\"") || e.StartsWith("u8\""))
		{
			type = e.StartsWith("L") ? "wchar_t" : "char";
			indirection = "*";
			return;
		}
		if (e.StartsWith('"'))
		{
			type = "char";
			indirection = "*";
			return;
		}
		if (e.StartsWith('\''))
		{
			type = "char";
			return;
		}
		if (e == "true" || e == "false")
		{
			type = "bool";
			return;
		}
		if (e == "nullptr" || e == "NULL")
			return;
		string number = e.TrimStart('-', '+');
		if (number.Length > 0 && char.IsDigit(number[0]))
		{
			string lower = number.ToLowerInvariant();
			if (!lower.StartsWith("0x") && (lower.Contains('.') || lower.Contains('e')))
				type = lower.EndsWith('f') ? "float" : "double";
			else if (lower.EndsWith("ull") || lower.EndsWith("llu"))
				type = "unsigned long long";
			else if (lower.EndsWith("ll"))
				type = "long long";
			else if (lower.EndsWith("ul") || lower.EndsWith("lu"))
				type = "unsigned long";
			else if (lower.EndsWith('u'))
				type = "unsigned int";
			else if (lower.EndsWith('l'))
				type = "long";
			else
				type = "int";
			return;
		}
		// "T(args)" and "T{args}" construct a T.
		int open = e.IndexOfAny(new[] { '(', '{' });
		if (open > 0)
		{
			string callee = e.Substring(0, open).Trim();
			if (callee.Length > 0 && (char.IsUpper(UnqualifiedName(callee)[0]) || callee.StartsWith("std::")) && FindClosing(e, open) == e.Length - 1)
				type = callee;
		}
	}

	/// <summary>
	/// True when a member operator with operandCount parameters (the object itself not counted)
	/// is one the converter rewrites: a unary or conversion operator with none, a binary one with
	/// one. "->" and unary '*' are among them (they become methods); the others become static
	/// operators.
	/// </summary>
	public static bool IsConvertibleMemberOperator(string operatorSymbol, int operandCount)
	{
		string symbol = operatorSymbol.Trim();
		switch (operandCount)
		{
			case 0:
				return symbol is "+" or "-" or "*" or "!" or "~" or "++" or "--" or "->" || (symbol.Length > 0 && Identifiers.IsIdentifierStart(symbol[0]));
			case 1:
				return symbol is "+" or "-" or "*" or "/" or "%" or "^" or "&" or "|" or "<<" or ">>" or "<" or ">" or "==" or "!=" or "<=" or ">=";
			default:
				return false;
		}
	}

	/// <summary>
	/// True when name can be used without "std::": "using namespace std;" is in effect, or
	/// "using std::name;" was seen. With name "" only the using directive counts.
	/// </summary>
	public static bool IsStdNameImported(string name) => UsingDeclarations.IsUsing(name);

	/// <summary>
	/// Converts the for-loops that have a direct C# form of their own: "for (;;)" becomes
	/// "while (true)" and "for (; condition;)" becomes "while (condition)". replaceLoop tells the
	/// caller that replacementLoop is the loop header to emit. Returns true when the loop was
	/// handled.
	/// </summary>
	public static bool TryConvertForToWhile(string line, List<string> forParts, int blockDepth, List<string> lines, int index, out bool replaceLoop, out string replacementLoop, out string declaredType)
	{
		replaceLoop = false;
		replacementLoop = "";
		declaredType = "";

		if (forParts.Count != 3 || forParts[0].Trim().Length > 0 || forParts[2].Trim().Length > 0)
			return false;

		string condition = forParts[1].Trim();
		replaceLoop = true;
		replacementLoop = MultiLineStatementLogic.LeadingWhitespace(line) + "while (" + (condition.Length == 0 ? "true" : condition) + ")";
		return true;
	}

	/// <summary>
	/// True when baseName names an interface (a type registered as one, or a type whose members
	/// are all abstract), which a C# class lists after its base class.
	/// </summary>
	public static bool IsInterfaceType(string baseName, int typeArgumentCount)
	{
		if (!AppData.Instance.IsKnownType(baseName, typeArgumentCount, out UserCode info) || info == null)
			return false;
		return info.Kind == TypeKind.InterfaceType || info.IsInterfaceCandidate;
	}

	/// <summary>
	/// Classifies a line that holds braces or a block keyword: isBrace when the line is "{",
	/// "}", "try", "else" or "do" (optionally with a brace); isOpenBrace / isCloseBrace tell
	/// which brace it holds. Inside an enum a closing brace may carry ";" and enum members.
	/// </summary>
	public static void ClassifyBraceLine(string line, bool inEnum, out bool isBrace, out bool isTry, out bool isElse, out bool isDo,
		out bool isCloseAndOpen, out bool hasTrailingText, out bool isOpenBrace, out bool isCloseBrace)
	{
		isBrace = false;
		isTry = false;
		isElse = false;
		isDo = false;
		isCloseAndOpen = false;
		hasTrailingText = false;
		isOpenBrace = false;
		isCloseBrace = false;

		string s = line.Trim();
		if (s.Length == 0)
			return;

		if (s == "{")
		{
			isBrace = true;
			isOpenBrace = true;
			return;
		}
		if (s.StartsWith('}'))
		{
			isBrace = true;
			isCloseBrace = true;
			string rest = s.Substring(1).Trim();
			hasTrailingText = rest.Length > 0 && rest != ";";
			if (rest.EndsWith('{'))
			{
				isCloseAndOpen = true;
			}
			if (!inEnum && StartsWithWord(rest, "else"))
				isElse = true;
			return;
		}

		string word = ReadIdentifier(s, 0);
		string after = s.Substring(word.Length).Trim();
		if (word == "try" && (after.Length == 0 || after == "{"))
		{
			isBrace = true;
			isTry = true;
			isOpenBrace = after == "{";
		}
		else if (word == "else" && (after.Length == 0 || after == "{"))
		{
			isBrace = true;
			isElse = true;
			isOpenBrace = after == "{";
		}
		else if (word == "do" && (after.Length == 0 || after == "{"))
		{
			isBrace = true;
			isDo = true;
			isOpenBrace = after == "{";
		}
	}

	/// <summary>
	/// The name of the (first) variable declared by declaration (whose type is typeName). qualifier
	/// receives a "Class::" prefix the name carried, "" when none.
	/// </summary>
	public static string GetDeclaredVariableName(string declaration, string typeName, out string qualifier)
	{
		qualifier = "";
		string s = declaration.Trim().TrimEnd(';').Trim();
		int typeIndex = typeName.Length > 0 ? s.IndexOf(typeName, StringComparison.Ordinal) : -1;
		string rest = typeIndex > -1 ? s.Substring(typeIndex + typeName.Length) : s;
		int cut = IndexOfTopLevel(rest, '=', 0);
		if (cut > -1)
			rest = rest.Substring(0, cut);
		// Of "x, y" the first declarator is named; the others are split off later.
		int comma = IndexOfTopLevelOutsideAngles(rest, ',', 0);
		if (comma > -1)
			rest = rest.Substring(0, comma);
		int paren = IndexOfTopLevel(rest, '(', 0);
		if (paren > -1)
			rest = rest.Substring(0, paren);
		int brace = IndexOfTopLevel(rest, '{', 0);
		if (brace > -1)
			rest = rest.Substring(0, brace);
		int bracket = rest.IndexOf('[');
		if (bracket > -1)
			rest = rest.Substring(0, bracket);
		rest = rest.Trim().TrimStart('*', '&', ' ').Trim();
		if (typeIndex == -1)
		{
			SplitDeclarator(rest, out _, out string name);
			rest = name;
		}
		int separator = rest.LastIndexOf("::", StringComparison.Ordinal);
		if (separator > -1)
		{
			qualifier = rest.Substring(0, separator + 2);
			rest = rest.Substring(separator + 2);
		}
		return rest;
	}

	// Helpers.

	private static string StripStd(string name) => name.StartsWith("std::") ? name.Substring(5) : name;

	private static string UnqualifiedName(string name)
	{
		int separator = name.LastIndexOf("::", StringComparison.Ordinal);
		return separator > -1 ? name.Substring(separator + 2) : name;
	}

	private static bool StartsWithWord(string text, string word) => StartsWithWordAt(text, 0, word);

	private static bool StartsWithWordAt(string text, int index, string word)
	{
		if (index < 0 || string.CompareOrdinal(text, index, word, 0, word.Length) != 0 || index + word.Length > text.Length)
			return false;
		return index + word.Length == text.Length || !CodeScan.IsIdentifierChar(text[index + word.Length]);
	}

	private static string ReadIdentifier(string text, int index)
	{
		int i = index;
		if (i < text.Length && text[i] == '~')
			i++;
		while (i < text.Length && CodeScan.IsIdentifierChar(text[i]))
			i++;
		return index < text.Length ? text.Substring(index, i - index) : "";
	}

	private static string ReadQualifiedName(string text, int index)
	{
		int i = index;
		while (i < text.Length)
		{
			if (CodeScan.IsIdentifierChar(text[i]))
				i++;
			else if (text[i] == ':' && i + 1 < text.Length && text[i + 1] == ':')
				i += 2;
			else
				break;
		}
		return index < text.Length ? text.Substring(index, i - index).TrimEnd(':') : "";
	}

	/// <summary>
	/// Index of the bracket matching the one at open, skipping literals; a '&lt;' list ends at ';' or '{'.
	/// </summary>
	private static int FindClosing(string text, int open) => CodeScan.FindClosing(text, open, true);

	/// <summary>
	/// First c at nesting depth zero (outside (), [], {} and literals) from start.
	/// </summary>
	private static int IndexOfTopLevel(string text, char c, int start)
	{
		int depth = 0;
		for (int i = Math.Max(start, 0); i < text.Length; i++)
		{
			char ch = text[i];
			if (ch == '"' || ch == '\'')
			{
				i = CodeScan.SkipLiteral(text, i);
				continue;
			}
			if (depth == 0 && ch == c)
				return i;
			if (ch == '(' || ch == '[' || ch == '{')
				depth++;
			else if (ch == ')' || ch == ']' || ch == '}')
				depth--;
		}
		return -1;
	}

	private static List<string> SplitTopLevel(string text, char separator)
	{
		List<string> parts = new List<string>();
		int depth = 0;
		int angle = 0;
		int start = 0;
		for (int i = 0; i < text.Length; i++)
		{
			char c = text[i];
			if (c == '"' || c == '\'')
			{
				i = CodeScan.SkipLiteral(text, i);
				continue;
			}
			if (c == '(' || c == '[' || c == '{')
				depth++;
			else if (c == ')' || c == ']' || c == '}')
				depth--;
			else if (c == '<')
				angle++;
			else if (c == '>' && angle > 0)
				angle--;
			else if (c == separator && depth == 0 && angle == 0)
			{
				parts.Add(text.Substring(start, i - start));
				start = i + 1;
			}
		}
		if (text.Substring(start).Trim().Length > 0 || parts.Count > 0)
			parts.Add(text.Substring(start));
		return parts;
	}

	/// <summary>
	/// The type keyword a line starts with (after export, typedef, template clause and
	/// attributes), "" when it starts with none. "enum class" gives "enum".
	/// </summary>
	private static string GetTypeKeyword(string s)
	{
		string text = s;
		bool changed = true;
		while (changed)
		{
			changed = false;
			foreach (string prefix in new[] { "export", "typedef", "extern", "static", "inline", "constexpr", "const", "volatile" })
			{
				if (StartsWithWord(text, prefix))
				{
					text = text.Substring(prefix.Length).TrimStart();
					changed = true;
				}
			}
			if (StartsWithWord(text, "template"))
			{
				int open = text.IndexOf('<');
				int close = open > -1 ? FindClosing(text, open) : -1;
				if (close == -1)
					return "";
				text = text.Substring(close + 1).TrimStart();
				changed = true;
			}
			if (text.StartsWith("[["))
			{
				int close = text.IndexOf("]]", StringComparison.Ordinal);
				if (close == -1)
					return "";
				text = text.Substring(close + 2).TrimStart();
				changed = true;
			}
		}
		foreach (string keyword in TypeKeywords)
		{
			if (StartsWithWord(text, keyword))
			{
				// "struct X x;" and "class X* p;" declare variables of the type; callers tell
				// them apart by the brace.
				return keyword;
			}
		}
		return "";
	}

	/// <summary>
	/// Index of the '(' that opens the parameter list, and the (possibly qualified) name before
	/// it; -1 when the line has none. Attribute groups such as __declspec(...) are skipped.
	/// </summary>
	private static int FindParameterList(string s, out string name)
	{
		name = "";
		int from = 0;
		while (true)
		{
			int open = IndexOfTopLevelOutsideAngles(s, '(', from);
			if (open == -1)
				return -1;
			int end = open - 1;
			while (end >= 0 && char.IsWhiteSpace(s[end]))
				end--;
			// Skip template arguments of the name ("f<int>(" or "X<T>::X(").
			if (end >= 0 && s[end] == '>')
			{
				int depth = 0;
				int i = end;
				for (; i >= 0; i--)
				{
					if (s[i] == '>')
						depth++;
					else if (s[i] == '<')
					{
						depth--;
						if (depth == 0)
							break;
					}
				}
				end = i - 1;
			}
			int start = end;
			while (start >= 0 && (CodeScan.IsIdentifierChar(s[start]) || s[start] == ':' || s[start] == '~' || s[start] == '<' || s[start] == '>'))
				start--;
			string candidate = end >= 0 ? s.Substring(start + 1, end - start).Trim(':') : "";
			if (candidate.Length == 0 || !(char.IsLetter(candidate[0]) || candidate[0] == '_' || candidate[0] == '~'))
				return -1;
			string simple = UnqualifiedName(candidate);
			if (AttributeWords.Contains(simple))
			{
				int close = FindClosing(s, open);
				if (close == -1)
					return -1;
				from = close + 1;
				continue;
			}
			name = candidate;
			return open;
		}
	}

	private static int IndexOfTopLevelOutsideAngles(string text, char c, int start)
	{
		int depth = 0;
		for (int i = start; i < text.Length; i++)
		{
			char ch = text[i];
			if (ch == '"' || ch == '\'')
			{
				i = CodeScan.SkipLiteral(text, i);
				continue;
			}
			if (ch == '<' && i > 0 && (CodeScan.IsIdentifierChar(text[i - 1]) || text[i - 1] == ' ') && i + 1 < text.Length && text[i + 1] != '<' && text[i + 1] != '=')
			{
				int close = FindClosing(text, i);
				if (close > -1 && !text.Substring(i, close - i).Contains('('))
				{
					i = close;
					continue;
				}
			}
			if (depth == 0 && ch == c)
				return i;
			if (ch == '[' || ch == '{')
				depth++;
			else if (ch == ']' || ch == '}')
				depth--;
		}
		return -1;
	}

	private static List<string> GetParameters(string line)
	{
		string s = line.Trim();
		int open;
		string name = GetMethodName(s);
		if (name.StartsWith("operator "))
		{
			int operatorIndex = Identifiers.IndexOfWholeWord(s, "operator", 0);
			open = s.IndexOf('(', operatorIndex + "operator".Length + (name == "operator ()" ? s.IndexOf(')', operatorIndex) - operatorIndex - "operator".Length + 1 : 0));
		}
		else
		{
			open = FindParameterList(s, out _);
		}
		if (open == -1)
			return new List<string>();
		int close = FindClosing(s, open);
		if (close == -1)
			return new List<string>();
		return SplitTopLevel(s.Substring(open + 1, close - open - 1), ',');
	}

	/// <summary>
	/// Splits "const T&amp; name[3]" into its type ("const T&amp;") and name ("name"); a lone type
	/// gives an empty name.
	/// </summary>
	private static void SplitDeclarator(string declarator, out string type, out string name)
	{
		string d = declarator.Trim();
		int bracket = d.IndexOf('[');
		string arrayPart = "";
		if (bracket > -1)
		{
			arrayPart = d.Substring(bracket);
			d = d.Substring(0, bracket).TrimEnd();
		}
		int end = d.Length - 1;
		int start = end;
		while (start >= 0 && CodeScan.IsIdentifierChar(d[start]))
			start--;
		// A qualified name ("Shape::count") is one declarator name.
		while (start >= 1 && d[start] == ':' && d[start - 1] == ':' && start >= 2 && CodeScan.IsIdentifierChar(d[start - 2]))
		{
			start -= 2;
			while (start >= 0 && CodeScan.IsIdentifierChar(d[start]))
				start--;
		}
		string last = d.Substring(start + 1);
		string before = d.Substring(0, start + 1).TrimEnd();
		if (last.Length == 0 || before.Length == 0 || before.EndsWith("::") || FundamentalTypes.Contains(last) && !before.EndsWith('*') && !before.EndsWith('&') && (before == "unsigned" || before == "signed" || before == "long" || before == "short" || before == "const"))
		{
			type = d + arrayPart;
			name = "";
			return;
		}
		type = before + (arrayPart.Length > 0 ? arrayPart.Replace(arrayPart, "[]") : "");
		name = last;
	}

	private static List<string> GetDeclarators(string line)
	{
		string s = line.Trim().TrimEnd(';').Trim();
		List<string> parts = SplitTopLevel(s, ',');
		List<string> declarators = new List<string>();
		if (parts.Count == 0)
			return declarators;
		// The first part carries the type: "int a = 1" gives "a = 1".
		string first = parts[0].Trim();
		int cut = IndexOfTopLevel(first, '=', 0);
		string head = cut > -1 ? first.Substring(0, cut) : first;
		int paren = IndexOfTopLevel(head, '(', 0);
		if (paren > -1)
			head = head.Substring(0, paren);
		SplitDeclarator(head.Trim(), out string type, out string name);
		if (name.Length == 0)
			return declarators;
		declarators.Add(first.Substring(first.IndexOf(name, type.Length > 0 ? Math.Min(type.Length, first.Length) - 0 : 0, StringComparison.Ordinal) is int at && at > -1 ? at : 0));
		for (int i = 1; i < parts.Count; i++)
			declarators.Add(parts[i].Trim());
		return declarators;
	}

	private static bool IsAfterAssignment(string s)
	{
		int equals = IndexOfTopLevel(s, '=', 0);
		int paren = IndexOfTopLevel(s, '(', 0);
		if (equals == -1 || paren == -1 || equals > paren)
			return false;
		// "operator=(" is a name, not an assignment.
		return Identifiers.IndexOfWholeWord(s.Substring(0, equals), "operator", 0) == -1 && !(equals > 0 && s[equals - 1] is '=' or '!' or '<' or '>') && !(equals + 1 < s.Length && s[equals + 1] == '=');
	}

	/// <summary>
	/// True for a bodiless header that declares a function (and not a variable constructed with
	/// arguments, as in "Widget w(1, 2);").
	/// </summary>
	private static bool IsPrototype(string s)
	{
		if (!s.EndsWith(';'))
			return false;
		string text = s.TrimEnd(';').TrimEnd();
		if (text.EndsWith("= 0") || text.EndsWith("=0") || text.EndsWith("delete") || text.EndsWith("default") || text.EndsWith("override") || text.EndsWith("const") || text.EndsWith("noexcept") || text.EndsWith("final"))
			return true;
		List<string> parameters = GetParameters(s);
		if (parameters.Count == 0)
		{
			// "T f();" declares a function (the most vexing parse reads it so, as C++ does).
			return GetMethodName(s).Length > 0 && IndexOfTopLevel(s, '(', 0) > 0 && s.Substring(0, IndexOfTopLevel(s, '(', 0)).Trim().Contains(' ')
				|| GetMethodName(s).StartsWith('~') || GetMethodName(s).StartsWith("operator ");
		}
		foreach (string parameter in parameters)
		{
			string p = parameter.Trim();
			int equals = IndexOfTopLevel(p, '=', 0);
			if (equals > -1)
				p = p.Substring(0, equals).Trim();
			if (p == "void" || p == "...")
				continue;
			if (p.Length == 0 || p[0] == '"' || p[0] == '\'' || char.IsDigit(p[0]) || p[0] == '-' || p[0] == '&' || p[0] == '(')
				return false;
			string[] words = p.Split(new[] { ' ', '\t' }, StringSplitOptions.RemoveEmptyEntries);
			bool typeLike = words.Length > 1 || p.Contains('*') || p.Contains('&') || p.Contains('<') || FundamentalTypes.Contains(p) || ValueTypeNames.Contains(p);
			if (!typeLike && !AppData.Instance.IsKnownType(p))
				return false;
			if (p.Contains('.') || p.Contains("->") || p.Contains('+') || p.Contains('/'))
				return false;
		}
		return true;
	}

	/// <summary>
	/// True when the lines after index are parameter declarations ending in ';' followed by the
	/// opening brace of the body, as after a K&amp;R function header.
	/// </summary>
	private static bool IsOldStyleHeader(List<string>? lines, int index)
	{
		if (lines == null)
			return false;
		int declarations = 0;
		for (int i = index + 1; i < lines.Count; i++)
		{
			string next = lines[i].Trim();
			if (next.Length == 0 || next.StartsWith("//"))
				continue;
			if (next.StartsWith('{'))
				return declarations > 0;
			if (!next.EndsWith(';') || !IsFieldDeclaration(next))
				return false;
			declarations++;
		}
		return false;
	}

	private static bool IsApiDeclaration(string s)
	{
		return s.Contains("__declspec(dllimport)") || s.Contains("__declspec( dllimport )") || Identifiers.IndexOfWholeWord(s, "WINAPI", 0) > -1
			|| Identifiers.IndexOfWholeWord(s, "APIENTRY", 0) > -1 || (Identifiers.IndexOfWholeWord(s, "__stdcall", 0) > -1 && StartsWithWord(s, "extern"));
	}

	private static bool IsConstructorName(string s, string methodName, string currentTypeName)
	{
		if (methodName.StartsWith('~') || methodName.StartsWith("operator "))
			return false;
		FindParameterList(s, out string qualifiedName);
		int separator = qualifiedName.LastIndexOf("::", StringComparison.Ordinal);
		if (separator > -1)
		{
			string qualifier = UnqualifiedName(qualifiedName.Substring(0, separator));
			int angle = qualifier.IndexOf('<');
			if (angle > -1)
				qualifier = qualifier.Substring(0, angle);
			return qualifier == methodName;
		}
		if (currentTypeName.Length == 0 || methodName != UnqualifiedName(currentTypeName))
			return false;
		// A constructor has no return type: only specifiers may come before its name.
		string before = s.Substring(0, s.IndexOf(methodName, StringComparison.Ordinal)).Trim();
		foreach (string word in before.Split(' ', StringSplitOptions.RemoveEmptyEntries))
		{
			if (word is not ("explicit" or "inline" or "constexpr" or "virtual" or "public:" or "private:" or "protected:") && !word.StartsWith("__declspec") && !word.StartsWith("[["))
				return false;
		}
		return true;
	}

	private static bool IsAccessRedeclaration(string s, string currentTypeName)
	{
		if (currentTypeName.Length == 0 || !s.EndsWith(';'))
			return false;
		string text = s.TrimEnd(';').Trim();
		if (StartsWithWord(text, "using"))
		{
			text = text.Substring("using".Length).Trim();
			if (text.Contains('=') || StartsWithWord(text, "namespace"))
				return false;
		}
		if (!text.Contains("::") || text.Contains(' ') || text.Contains('('))
			return false;
		return ReadQualifiedName(text, 0) == text;
	}

	private static bool IsNameList(string text)
	{
		foreach (string part in text.Split(','))
		{
			string name = part.Trim().TrimStart('*', '&').Trim();
			int bracket = name.IndexOf('[');
			if (bracket > -1)
				name = name.Substring(0, bracket);
			int equals = name.IndexOf('=');
			if (equals > -1)
				name = name.Substring(0, equals).Trim();
			if (!Identifiers.IsIdentifier(name))
				return false;
		}
		return true;
	}

	/// <summary>
	/// True for "Type name;", "Type name = value;", "Type a, b;" and the like: a type followed by
	/// at least one name, with no call or assignment to an existing variable.
	/// </summary>
	private static bool IsFieldDeclaration(string s)
	{
		if (IsExecutableStatement(s))
			return false;
		string text = s.TrimEnd(';', ',').Trim();
		int equals = IndexOfTopLevel(text, '=', 0);
		string head = equals > -1 ? text.Substring(0, equals).Trim() : text;
		int brace = IndexOfTopLevel(head, '{', 0);
		if (brace > -1)
			head = head.Substring(0, brace).Trim();
		int comma = IndexOfTopLevel(head, ',', 0);
		if (comma > -1)
			head = head.Substring(0, comma).Trim();
		int paren = IndexOfTopLevel(head, '(', 0);
		if (paren > -1)
			head = head.Substring(0, paren).Trim();
		SplitDeclarator(head, out string type, out string name);
		if (type.Length == 0 || name.Length == 0)
			return false;
		string firstWord = ReadIdentifier(type, 0);
		return !StatementWords.Contains(firstWord) && firstWord != "using" && firstWord != "typedef" && firstWord != "friend";
	}

	/// <summary>
	/// Finds a function pointer group "(*name)" / "(__stdcall *name)" / "(X::*name)": returns the
	/// index of its '(' with the '*' index and the closing ')' index, or -1.
	/// </summary>
	private static int FindFunctionPointerGroup(string line, out int starIndex, out int closeIndex)
	{
		starIndex = -1;
		closeIndex = -1;
		for (int open = line.IndexOf('('); open > -1; open = line.IndexOf('(', open + 1))
		{
			int i = CodeScan.SkipSpaces(line, open + 1);
			// Calling convention or class qualifier.
			while (i < line.Length && CodeScan.IsIdentifierChar(line[i]))
			{
				int wordEnd = i;
				while (wordEnd < line.Length && (CodeScan.IsIdentifierChar(line[wordEnd]) || line[wordEnd] == ':'))
					wordEnd++;
				string word = line.Substring(i, wordEnd - i);
				if (!(word.EndsWith("::") || word.StartsWith("__") || word is "CALLBACK" or "WINAPI" or "APIENTRY"))
					break;
				i = CodeScan.SkipSpaces(line, wordEnd);
			}
			if (i >= line.Length || line[i] != '*')
				continue;
			int close = FindClosing(line, open);
			if (close == -1)
				continue;
			int next = CodeScan.SkipSpaces(line, close + 1);
			if (next < line.Length && (line[next] == '(' || line[next] == '['))
			{
				starIndex = i;
				closeIndex = close;
				return open;
			}
		}
		return -1;
	}
}
