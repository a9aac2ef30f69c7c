using System;
using System.Collections.Generic;
using System.Text;

/// <summary>
/// The small per-line steps of the line converter: marker and directive lines, using lines, and
/// the token rewrites every statement goes through (literals, null, "this-&gt;", "-&gt;", base
/// class calls, std::move). Text in string and character literals is never changed by the token
/// rewrites.
/// </summary>
internal static class LineConversionSteps
{
	private const string OriginalFileStart = "Dorbevo Original File Option Start";
	private const string OriginalFileEnd = "Dorbevo Original File Option End";
	private const string ProcessOnlyStart = "Dorbevo Process Only Start";
	private const string ProcessOnlyEnd = "Dorbevo Process Only End";
	private const string ProcessOnlySuspendStart = "Dorbevo Process Only Suspend Start";
	private const string ProcessOnlySuspendEnd = "Dorbevo Process Only Suspend End";
	private const string AnonymousNamespaceEnd = "Dorbevo Anonymous Namespace End";

	// True between "Process Only Suspend Start" and "... Suspend End": lines there are written
	// as they are.
	private static bool suspended;

	/// <summary>
	/// Leaves a suspended region; called when a new file starts.
	/// </summary>
	internal static void Reset()
	{
		suspended = false;
	}

	/// <summary>
	/// Tracks the include-origin marker lines: "...Original File Option Start:&lt;file&gt;" pushes the
	/// file name, "...Option End" pops it. Marker lines are not written (skipLine).
	/// </summary>
	public static void TrackIncludeMarkers(string line, Stack<string> includeStack, out bool skipLine)
	{
		skipLine = false;
		if (line.Contains(OriginalFileStart, StringComparison.Ordinal))
		{
			int colon = line.IndexOf(':', line.IndexOf(OriginalFileStart, StringComparison.Ordinal));
			includeStack.Push(colon > -1 ? line.Substring(colon + 1).Trim() : "");
			skipLine = true;
		}
		else if (line.Contains(OriginalFileEnd, StringComparison.Ordinal))
		{
			if (includeStack.Count > 0)
				includeStack.Pop();
			skipLine = true;
		}
	}

	/// <summary>
	/// Decides what happens to a line before any conversion. Process-only marker lines and the
	/// end marker of an anonymous namespace are dropped (skipStatement). Blank lines, whole-line
	/// comments and every line inside a suspended process-only region are written unconverted
	/// (alreadyHandled).
	/// </summary>
	public static void CheckLineBeforeConversion(string line, bool inMethod, bool inInterface, bool inEnum, int lineIndex, List<string> directiveLines,
		out bool skipStatement, out bool alreadyHandled)
	{
		skipStatement = false;
		alreadyHandled = false;

		string trimmed = line.TrimEnd();
		if (trimmed.EndsWith(ProcessOnlySuspendStart, StringComparison.Ordinal))
		{
			suspended = true;
			skipStatement = true;
		}
		else if (trimmed.EndsWith(ProcessOnlySuspendEnd, StringComparison.Ordinal))
		{
			suspended = false;
			skipStatement = true;
		}
		else if (trimmed.EndsWith(ProcessOnlyStart, StringComparison.Ordinal) || trimmed.EndsWith(ProcessOnlyEnd, StringComparison.Ordinal)
			|| trimmed.EndsWith(AnonymousNamespaceEnd, StringComparison.Ordinal))
		{
			skipStatement = true;
		}
		else if (suspended || trimmed.Trim().Length == 0 || trimmed.TrimStart().StartsWith("//", StringComparison.Ordinal))
		{
			// Blank lines and whole-line comments have nothing to convert; they are written as
			// they are.
			alreadyHandled = true;
		}
	}

	/// <summary>
	/// Handles "using" lines and returns true for one; the namespace or name it brings into scope
	/// is recorded. "using namespace X;" becomes a C# using
	/// directive in preStatements ("using namespace std;" becomes "using std;" and is dropped);
	/// "using std::name;" is dropped; "using A = B;" becomes a using alias in preStatements (a
	/// template alias has none and is commented out); "using enum" is commented out. finishNow
	/// means the (commented) line is written as it is; continueConversion false means nothing
	/// is written. "using Base::member;" is left to the rest of the conversion.
	/// </summary>
	public static bool ConvertUsingLine(ref string line, List<string> directiveLines, StringBuilder preStatements, string trailingComment,
		out bool finishNow, out bool continueConversion, ref int outputLineCount, ref string templateClause)
	{
		finishNow = false;
		continueConversion = true;

		string s = line.Trim();
		if (!s.StartsWith("using ", StringComparison.Ordinal))
			return false;

		string body = s.Substring("using".Length).Trim().TrimEnd(';').Trim();

		if (body.StartsWith("namespace ", StringComparison.Ordinal))
		{
			NamespaceRegistry.AddUsingNamespace(body.Substring("namespace".Length).Trim());
			string ns = body.Substring("namespace".Length).Trim().Replace("::", ".");
			if (ns == "std" || ns.StartsWith("std.", StringComparison.Ordinal))
			{
				line = "using std;";
			}
			else
			{
				line = "using " + ns + ";";
				AddUsing(preStatements, line);
			}
			continueConversion = false;
			return true;
		}

		if (body.StartsWith("enum ", StringComparison.Ordinal))
		{
			ConversionComments.AddPendingComment(ConversionIssue.UsingEnum);
			line = Comments.CommentOut(line);
			finishNow = true;
			return true;
		}

		int equals = body.IndexOf('=');
		if (equals > 0)
		{
			string alias = body.Substring(0, equals).Trim();
			string target = body.Substring(equals + 1).Trim();
			if (templateClause.Length > 0 || target.Length == 0)
			{
				ConversionComments.AddPendingComment(ConversionIssue.NoEquivalentToCPlusTemplatesAliases);
				line = Comments.CommentOut(line);
				templateClause = "";
				finishNow = true;
				return true;
			}
			target = target.Replace("typename ", "").Replace("::", ".");
			if (target.StartsWith("std.", StringComparison.Ordinal))
				target = target.Substring(4);
			UsingAliasDirectiveLogic.Add(alias, target);
			AddUsing(preStatements, "using " + alias + " = " + target + ";");
			continueConversion = false;
			return true;
		}

		if (body.StartsWith("std::", StringComparison.Ordinal) || body.StartsWith("::std::", StringComparison.Ordinal))
		{
			UsingDeclarations.AddUsingDeclaration(body);
			continueConversion = false;
			return true;
		}

		return false;
	}

	/// <summary>
	/// Writes the collected directive lines to output, one line each, and empties the list.
	/// outputLineCount grows by the number of lines written.
	/// </summary>
	public static void FlushDirectiveLines(List<string> directiveLines, StringBuilder output, bool inStaticWrapper, ref int outputLineCount)
	{
		foreach (string directive in directiveLines)
		{
			output.Append((output.Length > 0 ? "\r\n" : "") + directive.Trim());
			outputLineCount++;
		}
		directiveLines.Clear();
	}

	/// <summary>
	/// Handles deleted and defaulted members ("= delete;", "= default;") before their header is
	/// converted: C# has neither, so the declaration is commented out with a note. Returns true
	/// when the line is done.
	/// </summary>
	public static bool ConvertDeletedOrDefaultedMember(ref string line, List<string> lines, int lineIndex)
	{
		string s = RemoveSpaces(line.Trim().TrimEnd(';'));
		if (s.EndsWith("=delete", StringComparison.Ordinal))
		{
			ConversionComments.AddPendingComment(ConversionIssue.NoEquivalentToEqualsDelete);
			line = Comments.CommentOut(line);
			return true;
		}
		if (s.EndsWith("=default", StringComparison.Ordinal))
		{
			ConversionComments.AddPendingComment(ConversionIssue.NoEquivalentToEqualsDefault);
			line = Comments.CommentOut(line);
			return true;
		}
		return false;
	}

	/// <summary>
	/// Adjusts the reference to a class member at cursor: a "Class::" or "-&gt;" before the name
	/// becomes '.', and baseReference (the text before the name) follows. end and cursor move with
	/// the text.
	/// </summary>
	public static void AdjustMemberReference(ref string code, ref string baseReference, string name, string instanceName, ref int end, ref int cursor)
	{
		if (cursor < 2 || cursor > code.Length)
			return;

		string before = code.Substring(cursor - 2, 2);
		if (before == "::" || before == "->")
		{
			code = code.Substring(0, cursor - 2) + "." + code.Substring(cursor);
			cursor--;
			end--;
			baseReference = baseReference.Replace("::", ".").Replace("->", ".");
		}
	}

	public static void Adjust(ref string code, ref string baseReference, string name, string instanceName, ref int end, ref int cursor) =>
		AdjustMemberReference(ref code, ref baseReference, name, instanceName, ref end, ref cursor);

	/// <summary>
	/// Rewrites C++ string and character literals into C# ones: the prefixes L, u, U and u8 are
	/// dropped, a raw string R"(...)" becomes a verbatim string (a C# raw string when
	/// useRawStringLiterals), octal escapes become \u escapes, "\?" becomes "?", and adjacent
	/// literals ("a" "b") are joined with '+'.
	/// </summary>
	public static void ConvertStringLiterals(ref string line, bool useRawStringLiterals)
	{
		if (line.IndexOf('"') == -1 && line.IndexOf('\'') == -1)
			return;

		StringBuilder result = new StringBuilder(line.Length);
		int i = 0;
		bool previousWasString = false;
		while (i < line.Length)
		{
			char c = line[i];

			if (c == '/' && i + 1 < line.Length && line[i + 1] == '/')
			{
				result.Append(line, i, line.Length - i);
				break;
			}

			int prefixLength = LiteralPrefixLength(line, i);
			if (prefixLength >= 0)
			{
				int quote = i + prefixLength;
				bool isRaw = prefixLength > 0 && line[quote - 1] == 'R';
				if (isRaw && line[quote] == '"')
				{
					int open = line.IndexOf('(', quote);
					string delimiter = open > -1 ? line.Substring(quote + 1, open - quote - 1) : "";
					int close = open > -1 ? line.IndexOf(")" + delimiter + "\"", open, StringComparison.Ordinal) : -1;
					if (close > -1)
					{
						string content = line.Substring(open + 1, close - open - 1);
						if (previousWasString)
							AppendConcatenation(result);
						if (useRawStringLiterals)
							result.Append("\"\"\"" + content + "\"\"\"");
						else
							result.Append("@\"" + content.Replace("\"", "\"\"") + "\"");
						i = close + delimiter.Length + 2;
						previousWasString = true;
						continue;
					}
				}

				int end = CodeScan.SkipLiteral(line, quote);
				string literal = line.Substring(quote, end - quote + 1);
				literal = ConvertEscapes(literal);
				if (line[quote] == '"')
				{
					if (previousWasString)
						AppendConcatenation(result);
					previousWasString = true;
				}
				else
				{
					previousWasString = false;
				}
				result.Append(literal);
				i = end + 1;
				continue;
			}

			if (!char.IsWhiteSpace(c))
				previousWasString = false;
			result.Append(c);
			i++;
		}
		line = result.ToString();
	}

	/// <summary>
	/// Numeric literals: digit separators (1'000) become '_', "LL"/"ll" suffixes become "L",
	/// "ULL" becomes "UL", Microsoft "i64"/"ui64" suffixes become "L"/"UL", and octal literals
	/// (0755), which C# has not, become decimal.
	/// </summary>
	public static void ConvertNumericLiterals(ref string line)
	{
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
			if (c == '/' && i + 1 < line.Length && line[i + 1] == '/')
				break;
			if (!char.IsDigit(c) || (i > 0 && (char.IsLetterOrDigit(line[i - 1]) || line[i - 1] == '_' || line[i - 1] == '.')))
				continue;

			int end = i;
			while (end < line.Length && (char.IsLetterOrDigit(line[end]) || line[end] == '_' || line[end] == '.' ||
				(line[end] == '\'' && end + 1 < line.Length && char.IsLetterOrDigit(line[end + 1]) && end > i)))
				end++;
			string number = line.Substring(i, end - i);
			string converted = ConvertNumber(number);
			if (converted != number)
			{
				result ??= new StringBuilder(line.Length);
				result.Append(line, copied, i - copied);
				result.Append(converted);
				copied = end;
			}
			i = end - 1;
		}
		if (result != null)
		{
			result.Append(line, copied, line.Length - copied);
			line = result.ToString();
		}
	}

	/// <summary>
	/// The null pointer constants nullptr and NULL become null.
	/// </summary>
	public static void ConvertNullLiterals(ref string line)
	{
		line = ReplaceWord(line, "nullptr", "null");
		line = ReplaceWord(line, "NULL", "null");
	}

	/// <summary>
	/// A discarded value "(void)expr;" becomes the C# discard "_ = expr;".
	/// </summary>
	public static void ConvertVoidCast(ref string line)
	{
		string indent = line.Substring(0, line.Length - line.TrimStart().Length);
		string s = line.Trim();
		string compact = s.Replace(" ", "");
		if (compact.StartsWith("(void)", StringComparison.Ordinal) && s.EndsWith(';'))
		{
			int close = s.IndexOf(')');
			string expression = s.Substring(close + 1).Trim().TrimEnd(';').Trim();
			if (expression.Length > 0)
				line = indent + "_ = " + expression + ";";
		}
		else if (compact.StartsWith("static_cast<void>(", StringComparison.Ordinal) && s.EndsWith(");"))
		{
			int open = s.IndexOf('(');
			string expression = s.Substring(open + 1, s.LastIndexOf(')') - open - 1).Trim();
			if (expression.Length > 0)
				line = indent + "_ = " + expression + ";";
		}
	}

	/// <summary>
	/// A call qualified with one of the current class's base classes ("Base::f(x)") becomes
	/// "base.f(x)"; in a static method, where there is no base instance, "Base.f(x)". A
	/// qualification with the class's own name (className) is dropped. Declarations keep the
	/// qualified type before the declared name.
	/// </summary>
	public static void ConvertBaseClassCalls(ref string line, IReadOnlyList<BaseTypeInfo> baseTypes, bool isStaticMethod, string className, bool isDeclaration)
	{
		if (line.IndexOf("::", StringComparison.Ordinal) == -1)
			return;

		List<string> qualifiers = new List<string>();
		if (baseTypes != null)
		{
			foreach (BaseTypeInfo baseType in baseTypes)
			{
				if (baseType.QualifiedName.Length > 0)
					qualifiers.Add(baseType.QualifiedName + baseType.TemplateArguments);
			}
		}

		foreach (string qualifier in qualifiers)
		{
			int index = 0;
			while ((index = IndexOfWord(line, qualifier + "::", index)) > -1)
			{
				int nameStart = index + qualifier.Length + 2;
				int nameEnd = nameStart;
				while (nameEnd < line.Length && (char.IsLetterOrDigit(line[nameEnd]) || line[nameEnd] == '_'))
					nameEnd++;
				int after = nameEnd;
				while (after < line.Length && line[after] == ' ')
					after++;
				bool isCall = after < line.Length && line[after] == '(';
				// "Base::Base(" is a constructor call and "Base::Type x" a declaration.
				if (!isCall || line.Substring(nameStart, nameEnd - nameStart) == qualifier || (isDeclaration && index == line.Length - line.TrimStart().Length))
				{
					index = nameStart;
					continue;
				}
				string replacement = isStaticMethod ? qualifier.Replace("::", ".") + "." : "base.";
				line = line.Substring(0, index) + replacement + line.Substring(nameStart);
				index += replacement.Length;
			}
		}

		if (className.Length > 0)
		{
			int index = 0;
			while ((index = IndexOfWord(line, className + "::", index)) > -1)
			{
				int nameStart = index + className.Length + 2;
				line = line.Substring(0, index) + line.Substring(nameStart);
			}
		}
	}

	/// <summary>
	/// "this-&gt;x" becomes "this.x" and "(*this)" / "*this" becomes "this"; in a static method,
	/// which has no instance, "this-&gt;" is dropped.
	/// </summary>
	public static void ConvertThisPointer(ref string line, bool isStaticMethod)
	{
		if (IndexOfWord(line, "this", 0) == -1)
			return;
		line = ReplaceText(line, "this->", isStaticMethod ? "" : "this.");
		line = ReplaceText(line, "(*this)", "this");
		int index = 0;
		while ((index = line.IndexOf("*this", index, StringComparison.Ordinal)) > -1)
		{
			int before = index - 1;
			while (before >= 0 && line[before] == ' ')
				before--;
			// A unary '*' follows an operator or an opening bracket, never an operand.
			bool unary = before < 0 || "=(,!&|?:;+-<>{[return".IndexOf(line[before]) > -1;
			if (unary && (index + 5 >= line.Length || !(char.IsLetterOrDigit(line[index + 5]) || line[index + 5] == '_')))
				line = line.Remove(index, 1);
			else
				index++;
		}
	}

	/// <summary>
	/// The member access operator "-&gt;" becomes '.'.
	/// </summary>
	public static void ConvertArrowOperator(ref string line)
	{
		if (line.IndexOf("->", StringComparison.Ordinal) == -1)
			return;
		line = ReplaceText(line, "->", ".");
	}

	/// <summary>
	/// std::move(x) and std::forward&lt;T&gt;(x) become x: C# copies references and values without
	/// move semantics.
	/// </summary>
	public static void RemoveMoveAndForward(ref string line)
	{
		foreach (string function in new[] { "std::move", "std::forward", "move", "forward" })
		{
			int index = 0;
			while ((index = IndexOfWord(line, function, index)) > -1)
			{
				bool qualifiedElsewhere = !function.StartsWith("std::") && index >= 2 && (line[index - 1] == ':' || line[index - 1] == '.' || line[index - 1] == '>');
				int open = index + function.Length;
				if (!qualifiedElsewhere && open < line.Length && line[open] == '<')
				{
					int closeAngle = CodeScan.FindClosing(line, open);
					open = closeAngle > -1 ? closeAngle + 1 : -1;
				}
				if (qualifiedElsewhere || open == -1 || open >= line.Length || line[open] != '(' || (!function.StartsWith("std::") && !LineClassifier.IsStdNameImported(function)))
				{
					index += function.Length;
					continue;
				}
				int close = CodeScan.FindClosing(line, open);
				if (close == -1)
					break;
				string argument = line.Substring(open + 1, close - open - 1).Trim();
				if (argument.Contains(','))
				{
					index += function.Length;
					continue;
				}
				line = line.Substring(0, index) + argument + line.Substring(close + 1);
				index += argument.Length;
			}
		}
	}

	/// <summary>
	/// Converts the type in "sizeof(type)" to its C# name ("unsigned int" to "uint", "long long"
	/// to "long", ...). Other operands are left unchanged.
	/// </summary>
	public static void ConvertSizeofType(ref string typeText)
	{
		string type = string.Join(" ", typeText.Trim().Split(new[] { ' ', '\t' }, StringSplitOptions.RemoveEmptyEntries));
		if (type.StartsWith("std::", StringComparison.Ordinal))
			type = type.Substring(5);
		string? converted = type switch
		{
			"char" or "signed char" or "int8_t" => "sbyte",
			"unsigned char" or "uint8_t" or "BYTE" => "byte",
			"wchar_t" or "char16_t" => "char",
			"short" or "short int" or "signed short" or "int16_t" => "short",
			"unsigned short" or "unsigned short int" or "uint16_t" or "WORD" => "ushort",
			"int" or "signed" or "signed int" or "long" or "long int" or "int32_t" or "char32_t" => "int",
			"unsigned" or "unsigned int" or "unsigned long" or "uint32_t" or "DWORD" or "UINT" or "size_t" => "uint",
			"long long" or "long long int" or "int64_t" or "__int64" => "long",
			"unsigned long long" or "uint64_t" or "unsigned __int64" => "ulong",
			"float" => "float",
			"double" => "double",
			"long double" => "double",
			"bool" => "bool",
			_ => null
		};
		if (converted != null)
			typeText = converted;
	}

	// Helpers.

	private static void AddUsing(StringBuilder preStatements, string usingLine)
	{
		string text = preStatements.ToString();
		foreach (string existing in text.Split('\n'))
		{
			if (existing.Trim() == usingLine)
				return;
		}
		preStatements.Append((preStatements.Length > 0 ? "\r\n" : "") + usingLine);
	}

	private static void AppendConcatenation(StringBuilder result)
	{
		while (result.Length > 0 && result[result.Length - 1] == ' ')
			result.Length--;
		result.Append(" + ");
	}

	/// <summary>
	/// Length of the prefix (L, u, U, u8, R, LR, uR, UR, u8R) of a literal starting at index, 0
	/// for an unprefixed literal, -1 when no literal starts there.
	/// </summary>
	private static int LiteralPrefixLength(string line, int index)
	{
		if (line[index] == '"' || line[index] == '\'')
			return 0;
		if (index > 0 && (char.IsLetterOrDigit(line[index - 1]) || line[index - 1] == '_'))
			return -1;
		foreach (string prefix in new[] { "u8R", "LR", "uR", "UR", "u8", "L", "u", "U", "R" })
		{
			if (string.CompareOrdinal(line, index, prefix, 0, prefix.Length) == 0 && index + prefix.Length < line.Length &&
				(line[index + prefix.Length] == '"' || (line[index + prefix.Length] == '\'' && !prefix.Contains('R'))))
				return prefix.Length;
		}
		return -1;
	}

	/// <summary>
	/// Octal escapes ("\012", "\0" excepted) become "\u000A"; "\?" becomes "?".
	/// </summary>
	private static string ConvertEscapes(string literal)
	{
		if (literal.IndexOf('\\') == -1)
			return literal;
		StringBuilder result = new StringBuilder(literal.Length);
		for (int i = 0; i < literal.Length; i++)
		{
			char c = literal[i];
			if (c != '\\' || i + 1 >= literal.Length)
			{
				result.Append(c);
				continue;
			}
			char next = literal[i + 1];
			if (next == '?')
			{
				result.Append('?');
				i++;
				continue;
			}
			if (next >= '0' && next <= '7')
			{
				int end = i + 1;
				while (end < literal.Length && end < i + 4 && literal[end] >= '0' && literal[end] <= '7')
					end++;
				string digits = literal.Substring(i + 1, end - i - 1);
				if (digits == "0")
				{
					result.Append("\\0");
				}
				else
				{
					result.Append("\\u" + Convert.ToInt32(digits, 8).ToString("X4"));
				}
				i = end - 1;
				continue;
			}
			result.Append(c);
			result.Append(next);
			i++;
		}
		return result.ToString();
	}

	private static string ConvertNumber(string number)
	{
		string n = number.Replace('\'', '_');
		string lower = n.ToLowerInvariant();
		if (lower.StartsWith("0x") || lower.StartsWith("0b"))
		{
			// Hexadecimal and binary literals exist in C#; only the suffixes change.
		}
		else if (n.Length > 1 && n[0] == '0' && char.IsDigit(n[1]) && !lower.Contains('.') && !lower.Contains('e'))
		{
			// An octal literal.
			int digitsEnd = 0;
			while (digitsEnd < n.Length && (char.IsDigit(n[digitsEnd]) || n[digitsEnd] == '_'))
				digitsEnd++;
			string digits = n.Substring(0, digitsEnd).Replace("_", "");
			bool octal = true;
			foreach (char d in digits)
			{
				if (d > '7')
					octal = false;
			}
			if (octal)
				n = Convert.ToInt64(digits, 8).ToString() + n.Substring(digitsEnd);
		}

		string suffixLower = n.ToLowerInvariant();
		if (suffixLower.EndsWith("ui64"))
			n = n.Substring(0, n.Length - 4) + "UL";
		else if (suffixLower.EndsWith("i64"))
			n = n.Substring(0, n.Length - 3) + "L";
		else if (suffixLower.EndsWith("ull") || suffixLower.EndsWith("llu"))
			n = n.Substring(0, n.Length - 3) + "UL";
		else if (suffixLower.EndsWith("ll"))
			n = n.Substring(0, n.Length - 2) + "L";
		return n;
	}

	private static string RemoveSpaces(string text) => text.Replace(" ", "").Replace("\t", "");

	/// <summary>
	/// Index of word at or after start, outside literals, not part of a longer identifier.
	/// </summary>
	private static int IndexOfWord(string text, string word, int start)
	{
		for (int i = Math.Max(0, start); i <= text.Length - word.Length; i++)
		{
			char c = text[i];
			if (c == '"' || c == '\'')
			{
				i = CodeScan.SkipLiteral(text, i);
				continue;
			}
			if (string.CompareOrdinal(text, i, word, 0, word.Length) != 0)
				continue;
			bool before = i == 0 || !CodeScan.IsIdentifierChar(text[i - 1]) || !CodeScan.IsIdentifierChar(word[0]);
			bool after = i + word.Length >= text.Length || !CodeScan.IsIdentifierChar(text[i + word.Length]) || !CodeScan.IsIdentifierChar(word[word.Length - 1]);
			if (before && after)
				return i;
		}
		return -1;
	}

	private static string ReplaceWord(string text, string word, string replacement)
	{
		int index = 0;
		while ((index = IndexOfWord(text, word, index)) > -1)
		{
			text = text.Substring(0, index) + replacement + text.Substring(index + word.Length);
			index += replacement.Length;
		}
		return text;
	}

	private static string ReplaceText(string text, string find, string replacement)
	{
		StringBuilder result = new StringBuilder(text.Length);
		for (int i = 0; i < text.Length; i++)
		{
			char c = text[i];
			if (c == '"' || c == '\'')
			{
				int end = CodeScan.SkipLiteral(text, i);
				result.Append(text, i, end - i + 1);
				i = end;
				continue;
			}
			if (string.CompareOrdinal(text, i, find, 0, find.Length) == 0)
			{
				result.Append(replacement);
				i += find.Length - 1;
				continue;
			}
			result.Append(c);
		}
		return result.ToString();
	}
}
