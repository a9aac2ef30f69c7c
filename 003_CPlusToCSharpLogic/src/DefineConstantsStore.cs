using System.Collections.Generic;
using System.Globalization;
using System.Text;

/// <summary>
/// The constant-valued macros ("#define NAME literal") collected by the first pass. Uses of them in
/// code become DefineConstants.NAME, and the class text is appended to the output (one input) or
/// written as its own file (a project). The store keeps the constants of every file of a run until
/// the next run resets it.
/// </summary>
internal static class DefineConstantsStore
{
	internal const string ClassName = "DefineConstants";

	// In the order first seen; a later definition of the same name with a value replaces the value.
	private static readonly List<string> names = new List<string>();
	private static readonly Dictionary<string, string> types = new Dictionary<string, string>();
	private static readonly Dictionary<string, string> values = new Dictionary<string, string>();

	internal static void Reset()
	{
		names.Clear();
		types.Clear();
		values.Clear();
	}

	internal static int Count => names.Count;

	/// <summary>
	/// The constants collected so far in this run, in the order first seen.
	/// </summary>
	internal static IReadOnlyList<string> Names => names;

	internal static bool Contains(string name) => values.ContainsKey(name);

	/// <summary>
	/// Stores the macro when its value is one string, char or number literal and returns true;
	/// any other value is left to in-line replacement and gives false.
	/// </summary>
	internal static bool TryAdd(string name, string value)
	{
		string type = LiteralType(value.Trim());
		if (type.Length == 0)
			return false;

		if (!values.ContainsKey(name))
			names.Add(name);
		types[name] = type;
		values[name] = NormalizeLiteral(value.Trim(), type);
		return true;
	}

	/// <summary>
	/// "\r\n\r\ninternal static class DefineConstants { public const T NAME = value; ... }", or ""
	/// when no constant was collected. The text starts with its own separator.
	/// </summary>
	internal static string ClassText
	{
		get
		{
			if (names.Count == 0)
				return "";

			StringBuilder text = new StringBuilder();
			text.Append("\r\n\r\ninternal static class " + ClassName + "\r\n{");
			foreach (string name in names)
				text.Append("\r\n\tpublic const " + types[name] + " " + name + " = " + values[name] + ";");
			text.Append("\r\n}");
			return text.ToString();
		}
	}

	/// <summary>
	/// "string", "char", "int", "long", "uint", "ulong", "float" or "double" for a literal, "" for
	/// anything else (expressions, names, function-like bodies).
	/// </summary>
	internal static string LiteralType(string value)
	{
		if (value.Length == 0)
			return "";

		if (value.Length >= 2 && value[0] == '"' && value[value.Length - 1] == '"' && IsSingleQuoted(value, '"'))
			return "string";
		if ((value.StartsWith("L\"") || value.StartsWith("u8\"")) && value.EndsWith("\"") && IsSingleQuoted(value.Substring(value.IndexOf('"')), '"'))
			return "string";
		if (value.Length >= 3 && value[0] == '\'' && value[value.Length - 1] == '\'' && IsSingleQuoted(value, '\''))
			return "char";

		string number = value;
		bool negative = false;
		if (number.StartsWith("-") || number.StartsWith("+"))
		{
			negative = number[0] == '-';
			number = number.Substring(1).TrimStart();
		}
		if (number.StartsWith("(") && number.EndsWith(")"))
			return LiteralType(number.Substring(1, number.Length - 2).Trim()) is string inner && inner != "string" && inner != "char" ? inner : "";
		if (number.Length == 0 || !(char.IsDigit(number[0]) || (number[0] == '.' && number.Length > 1 && char.IsDigit(number[1]))))
			return "";

		string digits = number.Replace("'", "");
		string lower = digits.ToLowerInvariant();
		if (lower.StartsWith("0x"))
		{
			string hex = lower.Substring(2).TrimEnd('u', 'l');
			if (hex.Length == 0 || !ulong.TryParse(hex, NumberStyles.HexNumber, CultureInfo.InvariantCulture, out ulong hexValue))
				return "";
			return IntegerType(lower, hexValue, negative);
		}

		bool isReal = lower.Contains('.') || (lower.Contains('e') && !lower.StartsWith("0x"));
		if (isReal || lower.EndsWith("f"))
		{
			string real = lower.TrimEnd('f', 'l');
			if (!double.TryParse(real, NumberStyles.Float, CultureInfo.InvariantCulture, out _))
				return "";
			return lower.EndsWith("f") ? "float" : "double";
		}

		string integer = lower.TrimEnd('u', 'l');
		if (integer.Length == 0 || !ulong.TryParse(integer, NumberStyles.None, CultureInfo.InvariantCulture, out ulong intValue))
			return "";
		return IntegerType(lower, intValue, negative);
	}

	private static string IntegerType(string literal, ulong value, bool negative)
	{
		bool unsigned = literal.EndsWith("u") || literal.EndsWith("ul") || literal.EndsWith("ull") || literal.EndsWith("lu") || literal.EndsWith("llu");
		bool isLong = literal.EndsWith("l") || literal.EndsWith("ul") || literal.EndsWith("lu") || literal.EndsWith("llu") || literal.EndsWith("ull");
		if (unsigned)
			return isLong || value > uint.MaxValue ? "ulong" : "uint";
		if (isLong || value > int.MaxValue + (negative ? 1UL : 0UL))
			return "long";
		return "int";
	}

	private static bool IsSingleQuoted(string value, char quote)
	{
		// The closing quote must be the last character: an escaped quote does not end the literal.
		for (int index = 1; index < value.Length - 1; index++)
		{
			if (value[index] == '\\')
				index++;
			else if (value[index] == quote)
				return false;
		}
		return true;
	}

	private static string NormalizeLiteral(string value, string type)
	{
		switch (type)
		{
			case "string":
				return value.Substring(value.IndexOf('"'));
			case "char":
				return value;
			default:
				// C++ digit separators and the 'l'/'ll' suffixes have no C# spelling.
				string number = value.Replace("'", "");
				if (type == "int" || type == "long" || type == "uint" || type == "ulong")
				{
					string trimmed = number.TrimEnd('u', 'U', 'l', 'L');
					return trimmed + (type == "uint" ? "U" : type == "long" ? (number.Length != trimmed.Length ? "L" : "") : type == "ulong" ? "UL" : "");
				}
				if (type == "double")
					return number.TrimEnd('l', 'L');
				return number.TrimEnd('f', 'F') + "F";
		}
	}
}
