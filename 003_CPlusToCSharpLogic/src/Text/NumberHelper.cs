using System.Globalization;

/// <summary>
/// Integer tests and parsing that never throw.
/// </summary>
internal static class NumberHelper
{
	/// <summary>
	/// True when the trimmed text is a signed decimal integer that fits an int.
	/// </summary>
	public static bool IsInteger(string text)
	{
		return text != null && int.TryParse(text.Trim(), NumberStyles.AllowLeadingSign, CultureInfo.InvariantCulture, out _);
	}

	/// <summary>
	/// The value of a signed decimal integer, 0 for anything else.
	/// </summary>
	public static int ToInteger(string text)
	{
		if (text != null && int.TryParse(text.Trim(), NumberStyles.AllowLeadingSign, CultureInfo.InvariantCulture, out int value))
		{
			return value;
		}
		return 0;
	}

	/// <summary>
	/// True when the trimmed text is a C++ integer literal: decimal, hex (0x), binary (0b) or octal,
	/// digit separators allowed, with an optional u/U and l/L/ll/LL suffix (and an optional sign).
	/// </summary>
	public static bool IsIntegerLiteral(string text)
	{
		if (string.IsNullOrWhiteSpace(text))
		{
			return false;
		}
		string s = text.Trim();
		if (s[0] == '-' || s[0] == '+')
		{
			s = s.Substring(1).TrimStart();
		}
		int end = s.Length;
		while (end > 0 && "uUlLzZ".IndexOf(s[end - 1]) >= 0 && s.Length - end < 3)
		{
			end--;
		}
		string digits = s.Substring(0, end).Replace("'", "");
		if (digits.Length == 0)
		{
			return false;
		}
		if (digits.Length > 2 && digits[0] == '0' && (digits[1] == 'x' || digits[1] == 'X'))
		{
			return digits.Skip(2).All(Uri.IsHexDigit);
		}
		if (digits.Length > 2 && digits[0] == '0' && (digits[1] == 'b' || digits[1] == 'B'))
		{
			return digits.Skip(2).All(c => c == '0' || c == '1');
		}
		return digits.All(char.IsAsciiDigit);
	}
}
