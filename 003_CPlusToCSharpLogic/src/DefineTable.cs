using System;
using System.Collections.Generic;

/// <summary>
/// The preprocessor symbols known while the main pass reads one file: #define adds, #undef
/// removes. Evaluate decides an #if or #elif condition from them when it can.
/// </summary>
internal sealed class DefineTable
{
	private readonly Dictionary<string, string> symbols = new Dictionary<string, string>();

	/// <summary>
	/// Starts a file: only __cplusplus is defined, plus the common Windows compiler symbols
	/// (_WIN32, _MSC_VER) when includeCompilerSymbols is true.
	/// </summary>
	public void Reset(bool includeCompilerSymbols)
	{
		symbols.Clear();
		symbols["__cplusplus"] = "201703L";
		if (includeCompilerSymbols)
		{
			symbols["_WIN32"] = "1";
			symbols["_MSC_VER"] = "1900";
		}
	}

	public void Define(string name, string value) => symbols[name] = value;

	public void Undefine(string name) => symbols.Remove(name);

	public bool IsDefined(string name) => symbols.ContainsKey(name);

	/// <summary>
	/// The value of a condition such as "defined(A) &amp;&amp; !B || C == 2": true or false, or
	/// null when it depends on something the table cannot know (a function-like macro, an
	/// unsupported operator).
	/// </summary>
	public bool? Evaluate(string condition)
	{
		try
		{
			int position = 0;
			long? value = ParseOr(condition, ref position);
			SkipSpaces(condition, ref position);
			if (position < condition.Length || value == null)
				return null;
			return value.Value != 0;
		}
		catch (FormatException)
		{
			return null;
		}
	}

	private long? ParseOr(string text, ref int position)
	{
		long? left = ParseAnd(text, ref position);
		while (Accept(text, ref position, "||"))
		{
			long? right = ParseAnd(text, ref position);
			if (left == 1 || right == 1)
				left = 1;
			else if (left == null || right == null)
				left = null;
			else
				left = 0;
		}
		return left;
	}

	private long? ParseAnd(string text, ref int position)
	{
		long? left = ParseComparison(text, ref position);
		while (Accept(text, ref position, "&&"))
		{
			long? right = ParseComparison(text, ref position);
			if (left == 0 || right == 0)
				left = 0;
			else if (left == null || right == null)
				left = null;
			else
				left = 1;
		}
		return left;
	}

	private long? ParseComparison(string text, ref int position)
	{
		long? left = ParseUnary(text, ref position);
		foreach (string op in new[] { "==", "!=", ">=", "<=", ">", "<" })
		{
			if (Accept(text, ref position, op))
			{
				long? right = ParseUnary(text, ref position);
				if (left == null || right == null)
					return null;
				switch (op)
				{
					case "==": return left == right ? 1 : 0;
					case "!=": return left != right ? 1 : 0;
					case ">=": return left >= right ? 1 : 0;
					case "<=": return left <= right ? 1 : 0;
					case ">": return left > right ? 1 : 0;
					default: return left < right ? 1 : 0;
				}
			}
		}
		return left;
	}

	private long? ParseUnary(string text, ref int position)
	{
		SkipSpaces(text, ref position);
		if (position < text.Length && text[position] == '!' && !(position + 1 < text.Length && text[position + 1] == '='))
		{
			position++;
			long? operand = ParseUnary(text, ref position);
			return operand == null ? null : operand == 0 ? 1 : 0;
		}
		if (position < text.Length && text[position] == '(')
		{
			position++;
			long? inner = ParseOr(text, ref position);
			if (!Accept(text, ref position, ")"))
				throw new FormatException();
			return inner;
		}
		if (position < text.Length && char.IsDigit(text[position]))
		{
			int start = position;
			while (position < text.Length && char.IsLetterOrDigit(text[position]))
				position++;
			return ParseNumber(text.Substring(start, position - start));
		}
		string name = CodeScanner.ReadIdentifier(text, position);
		if (name.Length == 0)
			throw new FormatException();
		position = text.IndexOf(name, position, StringComparison.Ordinal) + name.Length;
		if (name == "defined")
		{
			bool parenthesised = Accept(text, ref position, "(");
			string symbol = CodeScanner.ReadIdentifier(text, position);
			if (symbol.Length == 0)
				throw new FormatException();
			position = text.IndexOf(symbol, position, StringComparison.Ordinal) + symbol.Length;
			if (parenthesised && !Accept(text, ref position, ")"))
				throw new FormatException();
			return symbols.ContainsKey(symbol) ? 1 : 0;
		}
		SkipSpaces(text, ref position);
		// A function-like macro call cannot be evaluated here.
		if (position < text.Length && text[position] == '(')
			return null;
		// As in the C preprocessor an unknown name counts as 0; a symbol defined without a
		// number counts as 1, which is also what the C# form "#if NAME" tests.
		if (!symbols.TryGetValue(name, out string symbolValue))
			return 0;
		return ParseNumber(symbolValue.Trim()) ?? 1;
	}

	private static long? ParseNumber(string text)
	{
		string digits = text.TrimEnd('u', 'U', 'l', 'L');
		if (digits.StartsWith("0x", StringComparison.OrdinalIgnoreCase))
			return long.TryParse(digits.Substring(2), System.Globalization.NumberStyles.HexNumber, null, out long hex) ? hex : null;
		return long.TryParse(digits, out long value) ? value : null;
	}

	private static bool Accept(string text, ref int position, string token)
	{
		SkipSpaces(text, ref position);
		if (string.CompareOrdinal(text, position, token, 0, token.Length) == 0)
		{
			position += token.Length;
			return true;
		}
		return false;
	}

	private static void SkipSpaces(string text, ref int position)
	{
		while (position < text.Length && char.IsWhiteSpace(text[position]))
			position++;
	}
}
