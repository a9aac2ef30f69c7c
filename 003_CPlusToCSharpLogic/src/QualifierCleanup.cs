using System.Linq;
using System.Text;

/// <summary>
/// Removes C++ qualifiers that C# has no place for, and rewrites C++ literal forms.
/// </summary>
internal static class QualifierCleanup
{
	// Storage, inlining, calling convention and SAL annotation words, dropped wherever they
	// stand in a header or parameter.
	private static readonly string[] UnsupportedWords =
	{
		"inline", "__inline", "_inline", "__forceinline", "register", "mutable", "_Noreturn", "__restrict", "__restrict__",
		"__cdecl", "__stdcall", "__fastcall", "__thiscall", "__vectorcall", "__clrcall", "WINAPI", "APIENTRY", "CALLBACK",
		"_In_", "_Out_", "_Inout_", "_In_opt_", "_Out_opt_", "_Inout_opt_", "_In_z_", "_Outptr_", "_Ret_", "IN", "OUT", "OPTIONAL"
	};

	/// <summary>
	/// Removes storage, inlining and calling convention words, SAL annotations and
	/// __declspec(...) from a method header or parameter. The text is only reassigned when
	/// something was removed.
	/// </summary>
	public static void RemoveQualifiers(ref string text)
	{
		string result = text;
		foreach (string word in UnsupportedWords)
		{
			if (SourceScan.IndexOfWord(result, word, 0) > -1)
				result = SourceScan.ReplaceWord(result, word, "");
		}
		int declspec = SourceScan.IndexOfWord(result, "__declspec", 0);
		while (declspec > -1)
		{
			int open = SourceScan.SkipSpaces(result, declspec + "__declspec".Length);
			int close = open < result.Length && result[open] == '(' ? SourceScan.FindClosing(result, open) : -1;
			if (close < 0)
				break;
			result = result.Remove(declspec, close + 1 - declspec);
			declspec = SourceScan.IndexOfWord(result, "__declspec", declspec);
		}
		if (result != text)
		{
			string indentation = text.Substring(0, text.Length - text.TrimStart().Length);
			text = indentation + SourceScan.NormalizeSpaces(result);
		}
	}

	/// <summary>
	/// Removes every "const" of a pointer parameter that qualifies the pointed-to value ("const
	/// char *s", "char const *s"); a "const" right after a '*' is left for
	/// PointerQualifierCleanup.
	/// </summary>
	public static void RemoveConstQualifiers(ref string parameter)
	{
		int index = SourceScan.IndexOfWord(parameter, "const", 0);
		while (index > -1)
		{
			int before = index - 1;
			while (before >= 0 && parameter[before] == ' ')
				before--;
			if (before >= 0 && parameter[before] == '*')
			{
				index = SourceScan.IndexOfWord(parameter, "const", index + 5);
				continue;
			}
			parameter = RemoveWordAt(parameter, index, 5);
			index = SourceScan.IndexOfWord(parameter, "const", index);
		}
	}

	/// <summary>
	/// Rewrites the C++ forms of a literal in a default value or initializer: NULL and nullptr
	/// become null, TRUE/FALSE become true/false, string and character prefixes (L, u, U, u8) are
	/// dropped, digit separators become '_', octal numbers become decimal and integer and real
	/// suffixes take their C# spelling.
	/// </summary>
	public static void ConvertLiteralExpression(ref string value, bool isDefaultArgument)
	{
		string trimmed = value.Trim();
		if (trimmed == "NULL" || trimmed == "nullptr")
		{
			value = "null";
			return;
		}
		StringBuilder result = new();
		int i = 0;
		while (i < value.Length)
		{
			char c = value[i];
			// Literal prefixes: L"x", u"x", U"x", u8"x", L'x'.
			int prefixLength = LiteralPrefixLength(value, i);
			if (prefixLength > 0)
			{
				i += prefixLength;
				continue;
			}
			int literalEnd = SourceScan.SkipLiteral(value, i);
			if (literalEnd != i)
			{
				result.Append(value, i, literalEnd - i);
				i = literalEnd;
				continue;
			}
			if (char.IsDigit(c) && (i == 0 || !SourceScan.IsIdentifierChar(value[i - 1]) && value[i - 1] != '.'))
			{
				int end = i;
				while (end < value.Length && (char.IsLetterOrDigit(value[end]) || value[end] == '.' || value[end] == '\'' || value[end] == '_' || ((value[end] == '+' || value[end] == '-') && end > i && "eEpP".IndexOf(value[end - 1]) > -1 && !value.Substring(i, end - i).StartsWith("0x", System.StringComparison.OrdinalIgnoreCase))))
					end++;
				result.Append(ConvertNumber(value.Substring(i, end - i)));
				i = end;
				continue;
			}
			if (SourceScan.IsIdentifierChar(c) && (i == 0 || !SourceScan.IsIdentifierChar(value[i - 1])))
			{
				string word = SourceScan.IdentifierAfter(value, i, out int end);
				result.Append(word switch { "NULL" => "null", "nullptr" => "null", "TRUE" => "true", "FALSE" => "false", _ => word });
				i = end;
				continue;
			}
			result.Append(c);
			i++;
		}
		// A default argument is written after " = ", so surrounding space is not kept.
		value = isDefaultArgument ? result.ToString().Trim() : result.ToString();
	}

	private static int LiteralPrefixLength(string text, int index)
	{
		if (index > 0 && SourceScan.IsIdentifierChar(text[index - 1]))
			return 0;
		foreach (string prefix in new[] { "u8", "L", "u", "U" })
		{
			int quote = index + prefix.Length;
			if (quote < text.Length && string.CompareOrdinal(text, index, prefix, 0, prefix.Length) == 0 && (text[quote] == '"' || text[quote] == '\''))
				return prefix.Length;
		}
		return 0;
	}

	private static string ConvertNumber(string number)
	{
		string text = number.Replace('\'', '_');
		string lower = text.ToLowerInvariant();
		bool isHex = lower.StartsWith("0x");
		bool isBinary = lower.StartsWith("0b");
		bool isReal = !isHex && (lower.Contains('.') || lower.Contains('e'));
		if (isReal)
		{
			// long double has no C# suffix; it is read as double.
			if (lower.EndsWith('l'))
				return text.Substring(0, text.Length - 1);
			return text;
		}
		int suffixStart = text.Length;
		while (suffixStart > 0 && "uUlL".IndexOf(text[suffixStart - 1]) > -1)
			suffixStart--;
		string digits = text.Substring(0, suffixStart);
		string suffix = text.Substring(suffixStart).ToUpperInvariant();
		if (digits.EndsWith("i64", System.StringComparison.OrdinalIgnoreCase))
		{
			digits = digits.Substring(0, digits.Length - 3);
			suffix = suffix.Contains('U') ? "UL" : "L";
		}
		if (!isHex && !isBinary && digits.Length > 1 && digits[0] == '0' && digits.All(d => d >= '0' && d <= '7' || d == '_'))
			digits = System.Convert.ToInt64(digits.Replace("_", ""), 8).ToString();
		bool unsigned = suffix.Contains('U');
		bool isLong = suffix.Contains('L');
		return digits + (unsigned ? "U" : "") + (isLong ? "L" : "");
	}

	private static string RemoveWordAt(string text, int index, int length)
	{
		int end = index + length;
		// One neighbouring space goes with the word so that no double space is left.
		if (end < text.Length && text[end] == ' ')
			end++;
		else if (index > 0 && text[index - 1] == ' ')
			index--;
		return text.Remove(index, end - index);
	}
}
