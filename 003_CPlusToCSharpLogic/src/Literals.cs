/// <summary>
/// Literal keywords of the target language and tests for numeric literal text.
/// </summary>
internal static class Literals
{
	public const string New = Keywords.New;
	public const string Null = Keywords.Null;

	/// <summary>
	/// True for a plain decimal integer such as "42" or "-7" that fits in an int (surrounding blanks
	/// allowed). Hex forms, suffixes (u, L) and decimal points give false, so the text can be passed
	/// to Convert.ToInt32 as it is.
	/// </summary>
	public static bool IsIntegerLiteral(string text)
	{
		if (string.IsNullOrWhiteSpace(text))
			return false;
		string value = text.Trim();
		int start = value[0] == '-' || value[0] == '+' ? 1 : 0;
		if (start == value.Length)
			return false;
		for (int i = start; i < value.Length; i++)
		{
			if (!char.IsAsciiDigit(value[i]))
				return false;
		}
		// Convert.ToInt32 must accept it, so values outside the int range are not integer literals here.
		return int.TryParse(value, System.Globalization.NumberStyles.AllowLeadingSign, System.Globalization.CultureInfo.InvariantCulture, out _);
	}

	/// <summary>
	/// True for any C++ numeric literal: decimal, hex (0x), binary (0b) or octal integers, with
	/// digit separators (') and integer suffixes (u, l, ll, z), and floating values with a decimal
	/// point, exponent and f/l suffix. A leading sign is allowed.
	/// </summary>
	public static bool IsNumericLiteral(string text)
	{
		if (string.IsNullOrWhiteSpace(text))
			return false;
		string value = text.Trim();
		int i = 0;
		if (value[0] == '-' || value[0] == '+')
			i++;
		if (i == value.Length)
			return false;
		// A literal starts with a digit, or with '.' followed by a digit (".5").
		if (!char.IsAsciiDigit(value[i]) && !(value[i] == '.' && i + 1 < value.Length && char.IsAsciiDigit(value[i + 1])))
			return false;

		if (value[i] == '0' && i + 1 < value.Length && (value[i + 1] == 'x' || value[i + 1] == 'X' || value[i + 1] == 'b' || value[i + 1] == 'B'))
		{
			bool isHex = value[i + 1] == 'x' || value[i + 1] == 'X';
			i += 2;
			int digitStart = i;
			while (i < value.Length)
			{
				bool isDigit = isHex ? char.IsAsciiHexDigit(value[i]) : value[i] == '0' || value[i] == '1';
				// A digit separator may only follow a digit.
				if (!isDigit && !(value[i] == '\'' && i > digitStart))
					break;
				i++;
			}
			if (i == digitStart)
				return false;
			return IsIntegerSuffix(value, i);
		}

		bool isFloating = false;
		while (i < value.Length && (char.IsAsciiDigit(value[i]) || value[i] == '\''))
			i++;
		if (i < value.Length && value[i] == '.')
		{
			isFloating = true;
			i++;
			while (i < value.Length && (char.IsAsciiDigit(value[i]) || value[i] == '\''))
				i++;
		}
		if (i < value.Length && (value[i] == 'e' || value[i] == 'E'))
		{
			isFloating = true;
			i++;
			if (i < value.Length && (value[i] == '-' || value[i] == '+'))
				i++;
			int exponentStart = i;
			while (i < value.Length && char.IsAsciiDigit(value[i]))
				i++;
			if (i == exponentStart)
				return false;
		}
		if (isFloating)
		{
			if (i < value.Length && "fFlL".IndexOf(value[i]) > -1)
				i++;
			return i == value.Length;
		}
		return IsIntegerSuffix(value, i);
	}

	// The rest of the text, from index, is empty or a valid integer suffix (u, l, ll, z and their
	// combinations, in either case).
	private static bool IsIntegerSuffix(string value, int index)
	{
		string suffix = value.Substring(index).ToLowerInvariant();
		switch (suffix)
		{
			case "":
			case "u":
			case "l":
			case "ll":
			case "ul":
			case "lu":
			case "ull":
			case "llu":
			case "z":
			case "uz":
			case "zu":
				return true;
			default:
				return false;
		}
	}
}
