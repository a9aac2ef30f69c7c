using System;
using System.Text;

/// <summary>
/// Final-pass rewrite of C++ literal forms that C# spells differently.
/// </summary>
internal static class LiteralConversion
{
	/// <summary>
	/// Digit separators (') become '_', the "ll"/"LL" suffixes become "L" ("ull" becomes "UL"), a
	/// long double suffix on a real number is dropped, octal literals (0755) become decimal, and
	/// the L, u, U and u8 prefixes of string and character literals are removed. Last, the
	/// converted arguments of an output statement go into the holes of its interpolated string.
	/// </summary>
	internal static void ConvertLiterals(ref string line)
	{
		if (line.Trim().StartsWith("#"))
			return;
		line = RemoveLiteralPrefixes(line);
		line = FinalPassText.EditCode(line, ConvertNumbers);
		CoutConverter.FillHoles(ref line);
	}

	private static string RemoveLiteralPrefixes(string line)
	{
		StringBuilder result = new StringBuilder(line.Length);
		for (int index = 0; index < line.Length; index++)
		{
			char c = line[index];
			if (c == '"' || (c == '\'' && !IsInNumber(line, index)))
			{
				string before = result.ToString();
				foreach (string prefix in new[] { "u8", "L", "u", "U" })
				{
					if (before.EndsWith(prefix) && (before.Length == prefix.Length || !CodeScanner.IsIdentifierChar(before[before.Length - prefix.Length - 1])))
					{
						result.Length -= prefix.Length;
						break;
					}
				}
				// Verbatim strings end only at a single quote character.
				int end = c == '"' && result.Length > 0 && result[result.Length - 1] == '@' ? VerbatimEnd(line, index) : CodeScanner.FindLiteralEnd(line, index);
				result.Append(line, index, end - index);
				index = end - 1;
				continue;
			}
			result.Append(c);
		}
		return result.ToString();
	}

	private static int VerbatimEnd(string line, int quote)
	{
		for (int index = quote + 1; index < line.Length; index++)
		{
			if (line[index] != '"')
				continue;
			if (index + 1 < line.Length && line[index + 1] == '"')
			{
				index++;
				continue;
			}
			return index + 1;
		}
		return line.Length;
	}

	private static bool IsInNumber(string line, int index)
	{
		if (index == 0 || index + 1 >= line.Length || !char.IsLetterOrDigit(line[index - 1]) || !Uri.IsHexDigit(line[index + 1]))
			return false;
		int start = index - 1;
		while (start >= 0 && (char.IsLetterOrDigit(line[start]) || line[start] == '\'' || line[start] == '.'))
			start--;
		return char.IsDigit(line[start + 1]);
	}

	private static string ConvertNumbers(string code)
	{
		StringBuilder result = new StringBuilder(code.Length);
		int index = 0;
		while (index < code.Length)
		{
			char c = code[index];
			bool tokenStart = index == 0 || !(CodeScanner.IsIdentifierChar(code[index - 1]) || code[index - 1] == '.');
			if (!char.IsDigit(c) || !tokenStart)
			{
				result.Append(c);
				index++;
				continue;
			}
			int end = index;
			while (end < code.Length && (char.IsLetterOrDigit(code[end]) || code[end] == '\'' || code[end] == '.' || ((code[end] == '+' || code[end] == '-') && end > index && (code[end - 1] == 'e' || code[end - 1] == 'E') && !code.Substring(index, end - index).StartsWith("0x", StringComparison.OrdinalIgnoreCase))))
				end++;
			result.Append(ConvertNumber(code.Substring(index, end - index)));
			index = end;
		}
		return result.ToString();
	}

	private static string ConvertNumber(string number)
	{
		string text = number.Replace('\'', '_');
		string lower = text.ToLowerInvariant();
		bool hex = lower.StartsWith("0x");
		bool binary = lower.StartsWith("0b");
		bool real = !hex && (lower.Contains('.') || lower.Contains('e'));

		if (real)
		{
			// A long double suffix has no C# form; the value stays a double.
			if (lower.EndsWith("l"))
				return text.Substring(0, text.Length - 1);
			return text;
		}

		string digits = text;
		string suffix = "";
		while (digits.Length > 0 && "uUlL".IndexOf(digits[digits.Length - 1]) > -1)
		{
			suffix = digits[digits.Length - 1] + suffix;
			digits = digits.Substring(0, digits.Length - 1);
		}
		string lowerSuffix = suffix.ToLowerInvariant();
		string csharpSuffix = lowerSuffix.Contains('u') ? (lowerSuffix.Contains('l') ? "UL" : "U") : (lowerSuffix.Contains('l') ? "L" : "");

		if (!hex && !binary && digits.Length > 1 && digits[0] == '0' && digits.Replace("_", "").Length > 1)
		{
			// Octal: C# has none, so the value is written in decimal.
			string octal = digits.Replace("_", "");
			bool valid = true;
			ulong value = 0;
			foreach (char c in octal)
			{
				if (c < '0' || c > '7')
				{
					valid = false;
					break;
				}
				value = value * 8 + (ulong)(c - '0');
			}
			if (valid)
				digits = value.ToString();
		}
		return digits + csharpSuffix;
	}
}
