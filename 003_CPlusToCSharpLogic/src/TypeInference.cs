using System;
using System.Collections.Generic;

/// <summary>
/// Built-in type knowledge: which C++ (or already converted C#) type names are primitives, how
/// they are spelled in C#, and what primitive an expression or a registered variable has.
/// </summary>
internal static class TypeInference
{
	private static readonly Dictionary<string, PrimitiveType> _primitiveTypes = new()
	{
		["int"] = PrimitiveType.Int,
		["signed"] = PrimitiveType.Int,
		["signed int"] = PrimitiveType.Int,
		["int32_t"] = PrimitiveType.Int,
		["__int32"] = PrimitiveType.Int,
		// C++ long is 32 bits on the platforms the converted code targets.
		["long"] = PrimitiveType.Int,
		["long int"] = PrimitiveType.Int,
		["signed long"] = PrimitiveType.Int,
		["long long"] = PrimitiveType.Long,
		["long long int"] = PrimitiveType.Long,
		["signed long long"] = PrimitiveType.Long,
		["int64_t"] = PrimitiveType.Long,
		["__int64"] = PrimitiveType.Long,
		["ptrdiff_t"] = PrimitiveType.Long,
		["ssize_t"] = PrimitiveType.Long,
		["short"] = PrimitiveType.Short,
		["short int"] = PrimitiveType.Short,
		["signed short"] = PrimitiveType.Short,
		["int16_t"] = PrimitiveType.Short,
		["unsigned char"] = PrimitiveType.Byte,
		["uint8_t"] = PrimitiveType.Byte,
		["byte"] = PrimitiveType.Byte,
		["BYTE"] = PrimitiveType.Byte,
		["signed char"] = PrimitiveType.SByte,
		["int8_t"] = PrimitiveType.SByte,
		["sbyte"] = PrimitiveType.SByte,
		["double"] = PrimitiveType.Double,
		["long double"] = PrimitiveType.Double,
		["float"] = PrimitiveType.Float,
		["decimal"] = PrimitiveType.Decimal,
		["char"] = PrimitiveType.Char,
		["wchar_t"] = PrimitiveType.Char,
		["char8_t"] = PrimitiveType.Char,
		["char16_t"] = PrimitiveType.Char,
		["char32_t"] = PrimitiveType.Char,
		["TCHAR"] = PrimitiveType.Char,
		["string"] = PrimitiveType.String,
		["wstring"] = PrimitiveType.String,
		["u16string"] = PrimitiveType.String,
		["u32string"] = PrimitiveType.String,
		["String"] = PrimitiveType.String,
		["System.String"] = PrimitiveType.String,
		["bool"] = PrimitiveType.Boolean,
		["Boolean"] = PrimitiveType.Boolean,
		["unsigned"] = PrimitiveType.UnsignedInt,
		["unsigned int"] = PrimitiveType.UnsignedInt,
		["unsigned long"] = PrimitiveType.UnsignedInt,
		["unsigned long int"] = PrimitiveType.UnsignedInt,
		["uint32_t"] = PrimitiveType.UnsignedInt,
		["uint"] = PrimitiveType.UnsignedInt,
		["UINT"] = PrimitiveType.UnsignedInt,
		["DWORD"] = PrimitiveType.UnsignedInt,
		["unsigned long long"] = PrimitiveType.UnsignedLong,
		["unsigned long long int"] = PrimitiveType.UnsignedLong,
		["uint64_t"] = PrimitiveType.UnsignedLong,
		["size_t"] = PrimitiveType.UnsignedInt,
		["ulong"] = PrimitiveType.UnsignedLong,
		["unsigned short"] = PrimitiveType.UnsignedShort,
		["unsigned short int"] = PrimitiveType.UnsignedShort,
		["uint16_t"] = PrimitiveType.UnsignedShort,
		["ushort"] = PrimitiveType.UnsignedShort,
		["WORD"] = PrimitiveType.UnsignedShort,
		["intptr_t"] = PrimitiveType.IntPtr,
		["IntPtr"] = PrimitiveType.IntPtr,
		["nint"] = PrimitiveType.IntPtr,
		["uintptr_t"] = PrimitiveType.UIntPtr,
		["UIntPtr"] = PrimitiveType.UIntPtr,
		["nuint"] = PrimitiveType.UIntPtr,
		["time_t"] = PrimitiveType.Date,
		["DateTime"] = PrimitiveType.Date,
		["System.DateTime"] = PrimitiveType.Date,
		["object"] = PrimitiveType.Object,
		["System.Object"] = PrimitiveType.Object,
		[TempTypeNames.SignedCharTypeName] = PrimitiveType.SByte,
		[TempTypeNames.UnsignedCharTypeName] = PrimitiveType.Byte,
		[TempTypeNames.LongTypeName] = PrimitiveType.Int,
		[TempTypeNames.UnsignedIntTypeName] = PrimitiveType.UnsignedInt,
		[TempTypeNames.UnsignedLongTypeName] = PrimitiveType.UnsignedInt,
		[TempTypeNames.UnsignedShortTypeName] = PrimitiveType.UnsignedShort,
	};

	private static readonly HashSet<string> _wrapperTypes = new()
	{
		"shared_ptr", "unique_ptr", "weak_ptr", "auto_ptr", "optional", "reference_wrapper", "atomic", "Nullable", "System.Nullable"
	};

	/// <summary>
	/// The primitive a type name stands for, None when it is no built-in type. Qualifiers such as
	/// const, a "std::" prefix and a trailing '&amp;' are ignored; a pointer is no primitive.
	/// </summary>
	public static PrimitiveType ParseTypeName(string cppTypeName)
	{
		if (string.IsNullOrWhiteSpace(cppTypeName))
			return PrimitiveType.None;
		string typeName = NormalizeTypeName(cppTypeName);
		if (typeName.IndexOf('*') > -1 || typeName.IndexOf('[') > -1)
			return PrimitiveType.None;
		typeName = typeName.TrimEnd('&').TrimEnd();
		return _primitiveTypes.TryGetValue(typeName, out PrimitiveType primitiveType) ? primitiveType : PrimitiveType.None;
	}

	private static string NormalizeTypeName(string typeName)
	{
		string[] words = typeName.Replace("::", ".").Split(new[] { ' ', '\t' }, StringSplitOptions.RemoveEmptyEntries);
		List<string> kept = new List<string>();
		foreach (string word in words)
		{
			if (word == "const" || word == "volatile" || word == "static" || word == "mutable" || word == "register" || word == "constexpr" || word == "inline")
				continue;
			kept.Add(word.StartsWith("std.") ? word.Substring(4) : word);
		}
		string normalized = string.Join(" ", kept);
		// "unsigned int*" keeps its star apart from the words.
		return normalized.Replace(" *", "*").Replace(" &", "&");
	}

	/// <summary>
	/// The primitive of a literal or a cast, None for anything else.
	/// </summary>
	public static PrimitiveType InferLiteralType(string identifierOrExpression)
	{
		if (string.IsNullOrWhiteSpace(identifierOrExpression))
			return PrimitiveType.None;
		string expression = identifierOrExpression.Trim();
		while (expression.Length > 1 && expression[0] == '(' && MatchingParenthesis(expression, 0) == expression.Length - 1)
			expression = expression.Substring(1, expression.Length - 2).Trim();

		if (expression.StartsWith('"') || expression.StartsWith("L\"") || expression.StartsWith("u8\"") || expression.StartsWith("@\""))
			return PrimitiveType.String;
		if (expression.StartsWith('\'') || expression.StartsWith("L'"))
			return PrimitiveType.Char;
		if (expression == "true" || expression == "false")
			return PrimitiveType.Boolean;
		if (expression.Length > 0 && (char.IsDigit(expression[0]) || (expression[0] == '-' || expression[0] == '.') && expression.Length > 1 && char.IsDigit(expression[1])))
			return NumericLiteralType(expression);

		// "(int)x" and "static_cast<int>(x)" have the cast's type.
		if (expression.StartsWith('('))
		{
			int close = MatchingParenthesis(expression, 0);
			if (close > 0 && close < expression.Length - 1)
			{
				PrimitiveType castType = ParseTypeName(expression.Substring(1, close - 1));
				if (castType != PrimitiveType.None)
					return castType;
			}
		}
		foreach (string cast in new[] { "static_cast<", "const_cast<", "reinterpret_cast<" })
		{
			if (expression.StartsWith(cast))
			{
				int close = expression.IndexOf('>', cast.Length);
				if (close > -1)
					return ParseTypeName(expression.Substring(cast.Length, close - cast.Length));
			}
		}

		return PrimitiveType.None;
	}

	/// <summary>
	/// The primitive of a literal, a cast or a registered variable, None when unknown.
	/// </summary>
	public static PrimitiveType InferVariableType(string identifierOrExpression)
	{
		PrimitiveType literalType = InferLiteralType(identifierOrExpression);
		if (literalType != PrimitiveType.None || string.IsNullOrWhiteSpace(identifierOrExpression))
			return literalType;
		string typeName = GetVariableType(identifierOrExpression.Trim(), false);
		return typeName.Length > 0 ? ParseTypeName(typeName) : PrimitiveType.None;
	}

	public static PrimitiveType InferExpressionType(string expression) => InferVariableType(expression);

	private static PrimitiveType NumericLiteralType(string literal)
	{
		string text = literal.TrimStart('-');
		bool isHex = text.StartsWith("0x", StringComparison.OrdinalIgnoreCase) || text.StartsWith("0b", StringComparison.OrdinalIgnoreCase);
		string suffix = "";
		int end = text.Length;
		while (end > 0 && "uUlLfF".IndexOf(text[end - 1]) > -1 && !(isHex && (text[end - 1] == 'f' || text[end - 1] == 'F')))
			end--;
		suffix = text.Substring(end).ToLowerInvariant();
		string digits = text.Substring(0, end);
		foreach (char c in digits)
			if (!(char.IsLetterOrDigit(c) || c == '.' || c == '\'' || c == '+' || c == '-'))
				return PrimitiveType.None;
		if (!isHex && (digits.IndexOf('.') > -1 || digits.IndexOfAny(new[] { 'e', 'E' }) > -1))
			return suffix.Contains('f') ? PrimitiveType.Float : PrimitiveType.Double;
		bool isUnsigned = suffix.Contains('u');
		bool isLongLong = suffix.Contains("ll");
		if (isLongLong)
			return isUnsigned ? PrimitiveType.UnsignedLong : PrimitiveType.Long;
		return isUnsigned ? PrimitiveType.UnsignedInt : PrimitiveType.Int;
	}

	private static int MatchingParenthesis(string text, int open)
	{
		int depth = 0;
		for (int i = open; i < text.Length; i++)
		{
			if (text[i] == '(')
				depth++;
			else if (text[i] == ')' && --depth == 0)
				return i;
		}
		return -1;
	}

	/// <summary>
	/// The C# keyword or type of a primitive, "" for None.
	/// </summary>
	public static string ToCSharpName(PrimitiveType primitiveType)
	{
		switch (primitiveType)
		{
			case PrimitiveType.Int: return "int";
			case PrimitiveType.Long: return "long";
			case PrimitiveType.Short: return "short";
			case PrimitiveType.Byte: return "byte";
			case PrimitiveType.SByte: return "sbyte";
			case PrimitiveType.Double: return "double";
			case PrimitiveType.Float: return "float";
			case PrimitiveType.Decimal: return "decimal";
			case PrimitiveType.Char: return "char";
			case PrimitiveType.String: return "string";
			case PrimitiveType.Boolean: return "bool";
			case PrimitiveType.UnsignedInt: return "uint";
			case PrimitiveType.UnsignedLong: return "ulong";
			case PrimitiveType.UnsignedShort: return "ushort";
			case PrimitiveType.IntPtr: return "IntPtr";
			case PrimitiveType.UIntPtr: return "UIntPtr";
			case PrimitiveType.Date: return "DateTime";
			case PrimitiveType.Object: return "object";
			default: return "";
		}
	}

	/// <summary>
	/// Whole-number primitives; the floating types, char, bool and string are not integral.
	/// </summary>
	public static bool IsIntegral(PrimitiveType primitiveType)
	{
		switch (primitiveType)
		{
			case PrimitiveType.Int:
			case PrimitiveType.Long:
			case PrimitiveType.Short:
			case PrimitiveType.Byte:
			case PrimitiveType.SByte:
			case PrimitiveType.UnsignedInt:
			case PrimitiveType.UnsignedLong:
			case PrimitiveType.UnsignedShort:
			case PrimitiveType.IntPtr:
			case PrimitiveType.UIntPtr:
				return true;
			default:
				return false;
		}
	}

	public static bool IsIntegral(string typeName) => IsIntegral(ParseTypeName(typeName));

	/// <summary>
	/// Integral or floating.
	/// </summary>
	public static bool IsNumeric(PrimitiveType primitiveType)
	{
		return IsIntegral(primitiveType) || primitiveType == PrimitiveType.Double || primitiveType == PrimitiveType.Float || primitiveType == PrimitiveType.Decimal;
	}

	public static bool IsNumeric(string typeName) => IsNumeric(ParseTypeName(typeName));

	/// <summary>
	/// The first argument of "vector(n, v)" can be an element count: an integral literal or
	/// variable, or an expression whose type is not known to be something else.
	/// </summary>
	public static bool CanBeCount(string argument)
	{
		PrimitiveType argumentType = InferVariableType(argument);
		if (argumentType != PrimitiveType.None)
			return IsIntegral(argumentType);
		string text = argument.Trim();
		return text.Length > 0 && !text.StartsWith('{') && !text.StartsWith('"') && !text.StartsWith('\'');
	}

	/// <summary>
	/// Primitives other than string and object, and the user's enums, are value types.
	/// </summary>
	public static bool IsValueType(string typeName)
	{
		PrimitiveType primitiveType = ParseTypeName(typeName);
		if (primitiveType != PrimitiveType.None)
			return primitiveType != PrimitiveType.String && primitiveType != PrimitiveType.Object;
		return !string.IsNullOrWhiteSpace(typeName) && AppData.Instance.IsKnownEnumType(NormalizeTypeName(typeName).TrimEnd('&'));
	}

	/// <summary>
	/// True when second names the same type as first with part of the qualifier left out, for
	/// example "Ns.Outer.Inner" and "Inner" or "Outer.Inner". "::" and '.' count alike.
	/// </summary>
	public static bool NamesMatch(string first, string second)
	{
		if (first == null || second == null)
			return false;
		string a = first.Replace("::", ".").Trim();
		string b = second.Replace("::", ".").Trim();
		if (a.Length == 0 || b.Length == 0)
			return false;
		return a == b || a.EndsWith("." + b, StringComparison.Ordinal);
	}

	/// <summary>
	/// Smart pointers, optional and the like wrap the type of their single argument.
	/// </summary>
	public static bool IsWrapperType(string typeName)
	{
		string name = typeName.Replace("::", ".").Trim();
		if (name.StartsWith("std."))
			name = name.Substring(4);
		return _wrapperTypes.Contains(name);
	}

	/// <summary>
	/// The declared type of a registered variable, "" when unknown.
	/// </summary>
	public static string GetVariableType(string name, bool withArguments)
	{
		return AppData.Instance.GetVariableType(name, withArguments);
	}

	public static bool TryGetVariableType(string nameOrExpression, out string typeName, out string typeArguments, out string suffix, bool withArguments, bool elementType)
	{
		return AppData.Instance.TryGetVariableType(nameOrExpression, out typeName, out typeArguments, out suffix, withArguments, elementType);
	}

	/// <summary>
	/// A use of a converted optional inside a comparison: comparison rules of System.Nullable
	/// differ from those of C++ optional, so a note asks for a review.
	/// </summary>
	public static void NoteNullableUsage(string line, int start, int end)
	{
		string before = line.Substring(0, Math.Max(0, Math.Min(start, line.Length))).TrimEnd();
		string after = end < line.Length ? line.Substring(end).TrimStart() : "";
		bool comparedAfter = after.StartsWith("==") || after.StartsWith("!=") || after.StartsWith("<") || after.StartsWith(">");
		bool comparedBefore = before.EndsWith("==") || before.EndsWith("!=") || before.EndsWith("<") || before.EndsWith(">") || before.EndsWith("<=") || before.EndsWith(">=");
		if (before.EndsWith("->") || before.EndsWith("<<") || before.EndsWith(">>") || after.StartsWith("<<") || after.StartsWith(">>"))
			return;
		if (comparedAfter || comparedBefore)
			ConversionComments.AddPendingComment(ConversionIssue.ComparisonInvolvingNullableTypeInstances);
	}

	public static bool TrySplitGenericType(string nameOrExpression, out string typeName, out string typeArguments, out string suffix, bool withArguments, bool elementType) => TryGetVariableType(nameOrExpression, out typeName, out typeArguments, out suffix, withArguments, elementType);

	public static PrimitiveType GetKind(string typeName) => ParseTypeName(typeName);
	public static PrimitiveType getEnumType(string identifierOrExpression) => InferVariableType(identifierOrExpression);
	public static bool IsBuiltIn(string typeName) => ParseTypeName(typeName) != PrimitiveType.None;
	public static bool IsPrimitiveType(string typeName) => ParseTypeName(typeName) != PrimitiveType.None;
	public static string GetExpressionType(string expression, bool withArguments) => GetVariableType(expression, withArguments);
	public static bool TryParseTypeExpression(string nameOrExpression, out string typeName, out string typeArguments, out string suffix, bool withArguments, bool elementType) => TryGetVariableType(nameOrExpression, out typeName, out typeArguments, out suffix, withArguments, elementType);
	public static bool IsMatch(string first, string second) => NamesMatch(first, second);

	/// <summary>
	/// A whole-number primitive, or a type C++ converts to one without a cast: char and the user's
	/// enums.
	/// </summary>
	public static bool IsIntegralOrConvertsToIntegral(string typeName)
	{
		PrimitiveType primitiveType = ParseTypeName(typeName);
		if (primitiveType != PrimitiveType.None)
			return IsIntegral(primitiveType) || primitiveType == PrimitiveType.Char;
		return !string.IsNullOrWhiteSpace(typeName) && AppData.Instance.IsKnownEnumType(NormalizeTypeName(typeName).TrimEnd('&'));
	}

	/// <summary>
	/// The expression is one typed value (a literal, variable, member, call or creation); its type
	/// comes back split into name, template arguments and array clause.
	/// </summary>
	public static bool SectionIsVariableDeclarationWithOrWithoutInitializer(string section, out string typeName, out string typeArguments, out string suffix, bool withArguments, bool elementType)
	{
		if (!TryGetVariableType(section, out typeName, out typeArguments, out suffix, withArguments, elementType))
			return false;
		// A pointer to a class is a reference, not a class value: its type keeps the '*', so a
		// condition compares it with null.
		if (AppData.Instance.LookupVariable(section.Trim(), out _, out _)?.Replacement is { IsPointer: true, TypeKind: TypeCategory.ClassicUserDefinedType })
			typeName += "*";
		return true;
	}
	/// <summary>
	/// A type with no null of its own (a value type), so an optional of it becomes Nullable.
	/// </summary>
	public static bool SectionIsValuelessType(string typeName) => IsValueType(typeName);
	public static bool SectionIsIntegralTypeOrConvertsToIntegralType(string typeName) => IsIntegralOrConvertsToIntegral(typeName);
	public static bool SectionIsBuiltInType(string typeName) => IsBuiltIn(typeName);

	/// <summary>
	/// A type name written in code ("new X") resolves to the registered class className.
	/// </summary>
	public static bool ResolvesTo(string typeName, string className)
	{
		CPlusToCSharpLogic.UserCode info = AppData.Instance.ResolveClass(typeName);
		if (info != null)
			return info.FullName == className;
		return NamesMatch(className, typeName.Replace("::", "."));
	}

}
