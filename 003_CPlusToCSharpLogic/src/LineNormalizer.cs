using System;
using System.Collections.Generic;
using System.Text;

/// <summary>
/// Brings a C++ line into one spelling before it is classified, so the tests that follow need
/// not allow for every variant: runs of whitespace become one space (the indentation is kept),
/// no space stands before ';' or ',', "&gt; &gt;" closing two template lists becomes "&gt;&gt;",
/// the alternative operator tokens ("and", "not_eq", ...) become their symbols, and a plain
/// "long" becomes "int". String and character literals are left as they are.
/// </summary>
internal static class LineNormalizer
{
	private static readonly Dictionary<string, string> AlternativeTokens = new Dictionary<string, string>
	{
		{ "and", "&&" }, { "or", "||" }, { "not", "!" }, { "not_eq", "!=" }, { "bitand", "&" }, { "bitor", "|" },
		{ "xor", "^" }, { "compl", "~" }, { "and_eq", "&=" }, { "or_eq", "|=" }, { "xor_eq", "^=" }
	};

	// Microsoft spellings of specifiers that later steps remove under their standard name.
	private static readonly Dictionary<string, string> SpecifierSpellings = new Dictionary<string, string>
	{
		{ "__inline", "inline" }, { "__forceinline", "inline" }, { "_inline", "inline" }
	};

	/// <summary>
	/// Normalises line in place. Outside method bodies the Microsoft inline spellings also become
	/// "inline".
	/// </summary>
	public static void Normalize(ref string line, bool insideMethod)
	{
		string indent = line.Substring(0, line.Length - line.TrimStart().Length);
		string code = line.Trim();
		if (code.Length == 0 || code.StartsWith("//") || code.StartsWith('#'))
		{
			line = line.TrimEnd();
			return;
		}

		StringBuilder result = new StringBuilder(code.Length);
		int i = 0;
		while (i < code.Length)
		{
			char c = code[i];

			if (c == '"' || c == '\'')
			{
				int end = SkipLiteral(code, i);
				result.Append(code, i, end - i + 1);
				i = end + 1;
				continue;
			}

			if (c == '/' && i + 1 < code.Length && code[i + 1] == '/')
			{
				// A trailing comment is kept unchanged.
				TrimTrailingSpace(result);
				if (result.Length > 0)
					result.Append(' ');
				result.Append(code.Substring(i));
				break;
			}

			if (char.IsWhiteSpace(c))
			{
				int next = i;
				while (next < code.Length && char.IsWhiteSpace(code[next]))
					next++;
				char following = next < code.Length ? code[next] : '\0';
				char previous = result.Length > 0 ? result[result.Length - 1] : '\0';
				// "> >" closing two template lists ("vector<vector<int> >").
				bool closesTemplates = previous == '>' && following == '>' && (next + 1 >= code.Length || code[next + 1] != '=') && OpenAngles(result) >= 2;
				if (following != ';' && following != ',' && following != '\0' && !closesTemplates)
					result.Append(' ');
				i = next;
				continue;
			}

			if (char.IsLetter(c) || c == '_')
			{
				int end = i;
				while (end < code.Length && (char.IsLetterOrDigit(code[end]) || code[end] == '_'))
					end++;
				string word = code.Substring(i, end - i);
				char before = i > 0 ? code[i - 1] : ' ';
				bool member = before == '.' || before == ':' || (before == '>' && i > 1 && code[i - 2] == '-');
				if (word == "operator" && !insideMethod && TryReadOperatorSymbol(code, end, out string operatorSymbol, out int symbolEnd))
				{
					// An operator name is spelled as the method name is read ("operator ->",
					// "operator ()"), one space after the keyword.
					result.Append(word).Append(' ').Append(operatorSymbol);
					i = symbolEnd;
					continue;
				}
				if (!member && AlternativeTokens.TryGetValue(word, out string? symbol) && !IsDeclaredName(code, end))
					result.Append(symbol);
				else if (!member && !insideMethod && SpecifierSpellings.TryGetValue(word, out string? specifier))
					result.Append(specifier);
				// A 32-bit C++ long is spelled int; "long long", "long int" and "long double" stay.
				else if (word == "long" && !(i > 0 && Identifiers.IdentifierBefore(code, i - 1) == "long") && Identifiers.ReadIdentifier(code, end) is not ("long" or "int" or "double"))
					result.Append("int");
				else
					result.Append(word);
				i = end;
				continue;
			}

			result.Append(c);
			i++;
		}

		line = indent + result.ToString().TrimEnd();
	}


	/// <summary>
	/// Normalises a line read ahead from a method body, before it is tested for a declaration.
	/// </summary>
	public static void NormalizeMethodLine(ref string line) => Normalize(ref line, true);

	/// <summary>
	/// Spaces an operator header as C# code is written: a binary operator symbol stands between
	/// spaces ("operator + (", "operator += ("). A unary one ("operator ++("), one that is no
	/// operator character run ("operator ,(") and a word ("operator new(") keep only the space
	/// after the keyword. operandCount is the number of parameters the header declares.
	/// </summary>
	public static string SpaceOperatorName(string line, string operatorSymbol, int operandCount)
	{
		if (operandCount < 1 || operatorSymbol.Length == 0 || operatorSymbol is "++" or "--" or "~" or "!")
			return line;
		foreach (char c in operatorSymbol)
		{
			if (!LineClassifier.OperatorCharacters.Contains(c))
				return line;
		}
		int index = Identifiers.IndexOfWholeWord(line, "operator", 0);
		if (index == -1)
			return line;
		int symbolStart = CodeScan.SkipSpaces(line, index + "operator".Length);
		if (string.CompareOrdinal(line, symbolStart, operatorSymbol, 0, operatorSymbol.Length) != 0)
			return line;
		int paren = CodeScan.SkipSpaces(line, symbolStart + operatorSymbol.Length);
		if (paren >= line.Length || line[paren] != '(')
			return line;
		return line.Substring(0, index) + "operator " + operatorSymbol + " " + line.Substring(paren);
	}

	/// <summary>
	/// Reads the symbol after the keyword "operator" that ends at start: "()", "[]" or a run of
	/// operator characters ("->", "+=", ","). False for a word (new, delete, a conversion type).
	/// </summary>
	private static bool TryReadOperatorSymbol(string code, int start, out string symbol, out int end)
	{
		symbol = "";
		int i = start;
		while (i < code.Length && char.IsWhiteSpace(code[i]))
			i++;
		end = i;
		if (i >= code.Length)
			return false;
		if (code[i] == '(' || code[i] == '[')
		{
			int close = i + 1;
			while (close < code.Length && char.IsWhiteSpace(code[close]))
				close++;
			char closing = code[i] == '(' ? ')' : ']';
			if (close >= code.Length || code[close] != closing)
				return false;
			symbol = code[i] == '(' ? "()" : "[]";
			end = close + 1;
			return true;
		}
		while (end < code.Length && "+-*/%^&|~!=<>,".IndexOf(code[end]) > -1)
			end++;
		if (end == i)
			return false;
		symbol = code.Substring(i, end - i);
		return true;
	}

	// An alternative token is an operator, never followed by '(' as a call or by '=' as an
	// assignment target; "not(x)" is still "!(x)".
	private static bool IsDeclaredName(string code, int end)
	{
		int i = end;
		while (i < code.Length && code[i] == ' ')
			i++;
		return i < code.Length && code[i] == '=' && (i + 1 >= code.Length || code[i + 1] != '=');
	}

	private static int OpenAngles(StringBuilder text)
	{
		int open = 0;
		for (int i = 0; i < text.Length; i++)
		{
			if (text[i] == '<' && i > 0 && (char.IsLetterOrDigit(text[i - 1]) || text[i - 1] == '_' || text[i - 1] == ' '))
				open++;
			else if (text[i] == '>' && open > 0)
				open--;
		}
		// The '>' just written closed one list, so two were open before it.
		return open + 1;
	}

	private static void TrimTrailingSpace(StringBuilder text)
	{
		while (text.Length > 0 && text[text.Length - 1] == ' ')
			text.Length--;
	}

	private static int SkipLiteral(string text, int quoteIndex)
	{
		char quote = text[quoteIndex];
		// A raw string literal R"(...)" ends at )".
		if (quote == '"' && quoteIndex > 0 && text[quoteIndex - 1] == 'R')
		{
			int rawEnd = text.IndexOf(")\"", quoteIndex, StringComparison.Ordinal);
			if (rawEnd > -1)
				return rawEnd + 1;
		}
		for (int i = quoteIndex + 1; i < text.Length; i++)
		{
			if (text[i] == '\\')
				i++;
			else if (text[i] == quote)
				return i;
		}
		return text.Length - 1;
	}
}
