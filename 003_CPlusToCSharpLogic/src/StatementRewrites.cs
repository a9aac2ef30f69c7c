using System;
using System.Text;

/// <summary>
/// Statement rewrites for C++ forms C# writes differently or not at all: the Windows TRUE/FALSE
/// macros, functional casts ("int(x)"), static assertions and calling-convention keywords in
/// casts and pointer types.
/// </summary>
internal static class StatementRewrites
{
	private static readonly string[] FunctionalCastTypes =
	{
		"int", "long", "short", "char", "float", "double", "bool", "unsigned", "signed", "size_t", "wchar_t",
		"int8_t", "int16_t", "int32_t", "int64_t", "uint8_t", "uint16_t", "uint32_t", "uint64_t"
	};

	private static readonly string[] CallingConventions =
	{
		"__cdecl", "_cdecl", "__stdcall", "_stdcall", "__fastcall", "_fastcall", "__thiscall", "__vectorcall", "__clrcall"
	};

	/// <summary>
	/// The Windows macros TRUE and FALSE become true and false.
	/// </summary>
	public static void ConvertTrueFalseMacros(ref string line)
	{
		line = CodeScan.ReplaceWord(line, "TRUE", "true");
		line = CodeScan.ReplaceWord(line, "FALSE", "false");
	}

	/// <summary>
	/// A functional cast to a built-in type ("int(x)", "double(a + b)") becomes a C# cast
	/// ("(int)(x)"). Declarations such as "int(x);" at statement start are left alone.
	/// </summary>
	public static void ConvertFunctionalCasts(ref string line)
	{
		foreach (string type in FunctionalCastTypes)
		{
			int index = 0;
			while ((index = CodeScan.IndexOfWord(line, type, index)) > -1)
			{
				int open = CodeScan.SkipSpaces(line, index + type.Length);
				bool atStatementStart = line.Substring(0, index).Trim().Length == 0;
				int before = index - 1;
				while (before >= 0 && line[before] == ' ')
					before--;
				// "unsigned int(x)" and "long long(x)" are one type name; "::int" or ".int" never occur.
				bool partOfType = before >= 0 && (CodeScan.IsIdentifierChar(line[before]) && !IsOperatorWord(line, before));
				if (open >= line.Length || line[open] != '(' || atStatementStart || partOfType)
				{
					index += type.Length;
					continue;
				}
				int close = CodeScan.FindClosing(line, open);
				if (close == -1)
					break;
				string operand = line.Substring(open + 1, close - open - 1).Trim();
				if (operand.Length == 0)
				{
					// "int()" value-initialises: zero (false for bool).
					string zero = type == "bool" ? "false" : type == "float" ? "0.0f" : type == "double" ? "0.0" : "0";
					line = line.Substring(0, index) + zero + line.Substring(close + 1);
					index += zero.Length;
					continue;
				}
				string cast = "(" + type + ")(" + operand + ")";
				line = line.Substring(0, index) + cast + line.Substring(close + 1);
				index += cast.Length;
			}
		}
	}

	/// <summary>
	/// Calling-convention keywords ("__stdcall", "__cdecl", ...) are removed from statements;
	/// they appear in function pointer casts and declarations and mean nothing in C#.
	/// </summary>
	public static void RemoveCallingConventions(ref string line)
	{
		foreach (string keyword in CallingConventions)
		{
			int index;
			while ((index = CodeScan.IndexOfWord(line, keyword, 0)) > -1)
			{
				int end = index + keyword.Length;
				if (end < line.Length && line[end] == ' ')
					end++;
				line = line.Remove(index, end - index);
			}
		}
	}

	/// <summary>
	/// A static assertion ("static_assert(...);") is checked by the C++ compiler only; C# has no
	/// compile-time assertion, so the statement is commented out with a note.
	/// </summary>
	public static void CommentOutStaticAssert(ref string line)
	{
		string s = line.TrimStart();
		if ((s.StartsWith("static_assert", StringComparison.Ordinal) || s.StartsWith("_Static_assert", StringComparison.Ordinal)) &&
			s.Substring(s.IndexOf("assert", StringComparison.Ordinal) + "assert".Length).TrimStart().StartsWith('('))
		{
			ConversionComments.AddPendingComment(ConversionIssue.StaticAssert);
			line = Comments.CommentOut(line);
		}
	}

	// "return int(x)" and "new ::T" have a keyword, not a type or scope, before them.
	private static bool IsOperatorWord(string line, int wordEnd)
	{
		int start = wordEnd;
		while (start > 0 && CodeScan.IsIdentifierChar(line[start - 1]))
			start--;
		string word = line.Substring(start, wordEnd - start + 1);
		return word is "return" or "new" or "delete" or "throw" or "case" or "co_return" or "co_yield" or "else" or "do";
	}
}
