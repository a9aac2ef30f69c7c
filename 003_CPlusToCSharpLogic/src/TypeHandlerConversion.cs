using System;
using System.Collections.Generic;
using CPlusToCSharpLogic;

/// <summary>
/// Rewrites of the uses of a variable whose type needs special handling in C#: custom member
/// handlers, smart pointers, classes that overload "-&gt;" or unary '*', array and char-pointer
/// element access, and copies of value-semantics class objects. start and end always give the
/// span of the variable name; the methods keep them pointing at it.
/// </summary>
internal static class TypeHandlerConversion
{
	/// <summary>
	/// The method name that replaces "operator ()" in a converted class.
	/// </summary>
	public const string FunctorMethodName = "functorMethod";

	/// <summary>
	/// The member handlers registered for a type, or null when there are none. For a template
	/// type the handlers of its name without arguments apply.
	/// </summary>
	public static IReadOnlyList<MemberReplacement>? GetTypeHandlers(string typeName, string genericArguments, IReadOnlyList<BaseTypeInfo>? templateParameters)
	{
		IReadOnlyList<MemberReplacement>? handlers = CustomReplacements.ForClass(typeName);
		if (handlers == null && genericArguments.Length > 0)
			handlers = CustomReplacements.ForClass(typeName + genericArguments);
		return handlers;
	}

	/// <summary>
	/// Element access on an array or std::array that C# writes differently: ".at(i)" becomes
	/// "[i]", ".front()" "[0]", ".back()" "[^1]", ".data()" the array itself, ".fill(v)"
	/// "System.Array.Fill(name, v)". True when the use was rewritten.
	/// </summary>
	public static bool ConvertArrayMemberCall(ref string code, string name, string typeName, int start)
	{
		int end = start + name.Length;
		if (end > code.Length || string.CompareOrdinal(code, start, name, 0, name.Length) != 0)
			return false;
		int dot = CodeScan.SkipSpaces(code, end);
		if (dot >= code.Length || code[dot] != '.')
			return false;
		int memberStart = dot + 1;
		int memberEnd = memberStart;
		while (memberEnd < code.Length && CodeScan.IsIdentifierChar(code[memberEnd]))
			memberEnd++;
		string member = code.Substring(memberStart, memberEnd - memberStart);
		int open = CodeScan.SkipSpaces(code, memberEnd);
		if (open >= code.Length || code[open] != '(')
			return false;
		int close = CodeScan.FindClosing(code, open);
		if (close == -1)
			return false;
		string argument = code.Substring(open + 1, close - open - 1).Trim();

		string? replacement = member switch
		{
			"at" when argument.Length > 0 => name + "[" + argument + "]",
			"front" when argument.Length == 0 => name + "[0]",
			"back" when argument.Length == 0 => name + "[^1]",
			"data" when argument.Length == 0 => name,
			"fill" when argument.Length > 0 => "System.Array.Fill(" + name + ", " + argument + ")",
			_ => null
		};
		if (replacement == null)
			return false;
		code = code.Substring(0, start) + replacement + code.Substring(close + 1);
		return true;
	}

	/// <summary>
	/// Member access on a smart pointer after the name ending at end: ".get()" and ".release()"
	/// are the object itself, ".reset()" assigns null and ".reset(p)" assigns p.
	/// </summary>
	public static void ConvertSmartPointerMember(ref string code, int end)
	{
		int dot = CodeScan.SkipSpaces(code, end);
		if (dot >= code.Length || code[dot] != '.')
			return;
		int memberEnd = dot + 1;
		while (memberEnd < code.Length && CodeScan.IsIdentifierChar(code[memberEnd]))
			memberEnd++;
		string member = code.Substring(dot + 1, memberEnd - dot - 1);
		int open = CodeScan.SkipSpaces(code, memberEnd);
		if (open >= code.Length || code[open] != '(')
			return;
		int close = CodeScan.FindClosing(code, open);
		if (close == -1)
			return;
		string argument = code.Substring(open + 1, close - open - 1).Trim();
		switch (member)
		{
			case "get":
			case "release":
				if (argument.Length == 0)
					code = code.Substring(0, end) + code.Substring(close + 1);
				break;
			case "reset":
				code = code.Substring(0, end) + " = " + (argument.Length == 0 ? "null" : argument) + code.Substring(close + 1);
				break;
		}
	}

	/// <summary>
	/// With copy initialisation on, an assignment "name = other;" of a class object that C++
	/// copies becomes a copy: "name = new Type(other);". Pointers (unless initialised as arrays),
	/// fundamental types, enums and template parameters are assigned as they are.
	/// </summary>
	public static void ConvertCopyAssignment(ref string code, string name, TypeCategory kind, bool isPointer, string typeName, string genericArguments, bool arrayedInitialization)
	{
		if (kind != TypeCategory.ClassicUserDefinedType || (isPointer && !arrayedInitialization))
			return;
		int equals = code.IndexOf('=');
		if (equals == -1 || (equals + 1 < code.Length && code[equals + 1] == '='))
			return;
		string value = code.Substring(equals + 1).Trim().TrimEnd(';').Trim();
		if (!IsCopySource(value))
			return;
		code = code.Substring(0, equals + 1) + " new " + typeName + genericArguments + "(" + value + ");";
	}

	/// <summary>
	/// With copy initialisation on, "return name;" of a class object returns a copy:
	/// "return new Type(name);".
	/// </summary>
	public static void ConvertCopyReturn(ref string code, string name, MemberTypeObject type, ref int start, ref int end)
	{
		if (type.TypeKind != TypeCategory.ClassicUserDefinedType || type.IsPointer || type.IsReference)
			return;
		string copy = "new " + type.TypeName + type.GenericArguments + "(" + name + ")";
		code = code.Substring(0, start) + copy + code.Substring(end);
		start += ("new " + type.TypeName + type.GenericArguments + "(").Length;
		end = start + name.Length;
	}

	/// <summary>
	/// "name-&gt;member" on a class that overloads "-&gt;" becomes "name.dereference().member"
	/// (methodName is the method the operator was converted to).
	/// </summary>
	public static void ConvertOverloadedArrow(ref string code, string typeName, string methodName, int end)
	{
		int arrow = CodeScan.SkipSpaces(code, end);
		if (arrow + 1 < code.Length && code[arrow] == '-' && code[arrow + 1] == '>')
			code = code.Substring(0, end) + "." + methodName + "()." + code.Substring(arrow + 2).TrimStart();
	}

	/// <summary>
	/// A unary "*name" on a class that overloads unary '*' becomes "name.indirection()"
	/// (methodName is the method the operator was converted to).
	/// </summary>
	public static void ConvertOverloadedIndirection(ref string code, string name, string typeName, string methodName, bool parenthesize, ref int start, ref int end)
	{
		int star = start - 1;
		while (star >= 0 && code[star] == ' ')
			star--;
		if (star < 0 || code[star] != '*' || !CodeScan.IsUnaryAt(code, star))
			return;
		string call = name + "." + methodName + "()";
		if (parenthesize)
			call = "(" + call + ")";
		code = code.Substring(0, star) + call + code.Substring(end);
		start = star + (parenthesize ? 1 : 0);
		end = start + name.Length;
	}

	/// <summary>
	/// A char pointer dereferenced with a unary '*' ("*p") becomes its first element ("p[0]").
	/// </summary>
	public static void ConvertCharPointerDereference(ref string code, ref int start, ref int end)
	{
		int star = start - 1;
		while (star >= 0 && code[star] == ' ')
			star--;
		if (star < 0 || code[star] != '*' || !CodeScan.IsUnaryAt(code, star))
			return;
		string name = code.Substring(start, end - start);
		code = code.Substring(0, star) + name + "[0]" + code.Substring(end);
		start = star;
		end = start + name.Length;
	}

	/// <summary>
	/// Pointer-style element access on an array or char pointer: "*(name + i)" becomes
	/// "name[i]" and "*name" becomes "name[0]".
	/// </summary>
	public static void ConvertPointerElementAccess(ref string code, string name, ref int start, ref int end)
	{
		int before = start - 1;
		while (before >= 0 && code[before] == ' ')
			before--;
		if (before >= 0 && code[before] == '(')
		{
			int star = before - 1;
			while (star >= 0 && code[star] == ' ')
				star--;
			int close = CodeScan.FindClosing(code, before);
			if (star >= 0 && code[star] == '*' && CodeScan.IsUnaryAt(code, star) && close > -1)
			{
				string inner = code.Substring(end, close - end).Trim();
				if (inner.StartsWith('+'))
				{
					string offset = inner.Substring(1).Trim();
					string access = name + "[" + offset + "]";
					code = code.Substring(0, star) + access + code.Substring(close + 1);
					start = star;
					end = start + name.Length;
					return;
				}
			}
		}
		ConvertCharPointerDereference(ref code, ref start, ref end);
	}

	private static bool IsCopySource(string value)
	{
		if (value.Length == 0 || value == "null" || value == "nullptr" || value == "NULL")
			return false;
		if (value.StartsWith("new ", StringComparison.Ordinal) || value.Contains('(') || value.StartsWith('"') || value.StartsWith('{') || char.IsDigit(value[0]))
			return false;
		foreach (char c in value)
		{
			if (!(CodeScan.IsIdentifierChar(c) || c == '.' || c == '[' || c == ']'))
				return false;
		}
		return true;
	}
}
