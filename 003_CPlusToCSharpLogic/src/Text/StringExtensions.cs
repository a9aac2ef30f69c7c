using System.Text;
using System.Text.RegularExpressions;

/// <summary>
/// String extensions for code text. The plain ones hand on to TextEdit and LineText; the
/// "Unspaced" ones compare and replace code regardless of the whitespace between its tokens.
/// </summary>
internal static class StringExtensions
{
	public static bool StartsWithOrdinal(this string text, string value)
	{
		return TextEdit.StartsWithCode(text, value);
	}

	public static bool EndsWithOrdinal(this string text, string value)
	{
		return TextEdit.EndsWithCode(text, value);
	}

	public static int IndexOfOrdinal(this string text, string value)
	{
		return TextEdit.IndexOfText(text, value);
	}

	public static int IndexOfOrdinal(this string text, string value, int startIndex)
	{
		return TextEdit.IndexOfText(text, value, startIndex);
	}

	public static int FindText(this string text, string value)
	{
		return TextEdit.IndexOfText(text, value);
	}

	public static int LastIndexOfOrdinal(this string text, string value)
	{
		return TextEdit.LastIndexOfText(text, value);
	}

	public static string ReplaceRange(this string text, int start, int length, string replacement)
	{
		return TextEdit.ReplaceRange(text, start, length, replacement);
	}

	public static string ReplaceCharAt(this string text, int index, char c)
	{
		return TextEdit.ReplaceCharAt(text, index, c);
	}

	public static string RemoveWhitespace(this string text)
	{
		return TextEdit.RemoveWhitespace(text);
	}

	public static bool FirstCharacterAtIndex(this string text, int index, char c, bool skipWhitespace)
	{
		return LineText.MatchesAt(text, index, c, skipWhitespace);
	}

	public static bool FirstCharacterAtIndex(this string text, int index, string find, bool skipWhitespace, bool caseSensitive)
	{
		return LineText.MatchesAt(text, index, find, skipWhitespace, caseSensitive);
	}

	public static List<string> SplitIgnoringSeparatorInStrings(this string text, char separator, bool removeEmptyEntries)
	{
		return LineText.SplitOutsideBrackets(text, separator, removeEmptyEntries);
	}

	/// <summary>
	/// The text without whitespace, except one space between two identifier characters:
	/// "while (it != v.end())" gives "while(it!=v.end())". Literals are kept as they are.
	/// </summary>
	public static string UnspacedConsolidatedSymbols(this string text)
	{
		return Expressions.Normalize(text);
	}

	/// <summary>
	/// True when the consolidated text contains the consolidated value.
	/// </summary>
	public static bool UnspacedContains(this string text, string value)
	{
		if (text == null || string.IsNullOrEmpty(value))
		{
			return false;
		}
		return Expressions.Normalize(text).Contains(Expressions.Normalize(value), StringComparison.Ordinal);
	}

	/// <summary>
	/// Replaces every occurrence of find, allowing any whitespace between its tokens ("(* it).first"
	/// matches "(*it).first"); two identifiers that find separates must stay separated.
	/// </summary>
	public static string UnspacedStringReplace(this string text, string find, string replacement)
	{
		if (string.IsNullOrEmpty(text) || string.IsNullOrWhiteSpace(find))
		{
			return text;
		}
		StringBuilder pattern = new StringBuilder();
		char previous = '\0';
		bool spaceBefore = false;
		foreach (char c in find)
		{
			if (char.IsWhiteSpace(c))
			{
				spaceBefore = previous != '\0';
				continue;
			}
			if (previous != '\0')
			{
				bool bothIdentifier = LineText.IsIdentifierChar(previous) && LineText.IsIdentifierChar(c);
				pattern.Append(bothIdentifier ? (spaceBefore ? @"\s+" : "") : @"\s*");
			}
			else if (LineText.IsIdentifierChar(c))
			{
				pattern.Append(@"(?<![A-Za-z0-9_])");
			}
			pattern.Append(Regex.Escape(c.ToString()));
			previous = c;
			spaceBefore = false;
		}
		if (LineText.IsIdentifierChar(previous))
		{
			pattern.Append(@"(?![A-Za-z0-9_])");
		}
		return Regex.Replace(text, pattern.ToString(), (replacement ?? "").Replace("$", "$$"));
	}

	/// <summary>
	/// True when the trimmed text starts with a unary minus ("-x", not "--x" or "->").
	/// </summary>
	public static bool FirstCharacterIsUnaryMinus(this string text)
	{
		if (string.IsNullOrEmpty(text))
		{
			return false;
		}
		string trimmed = text.TrimStart();
		return trimmed.Length > 1 && trimmed[0] == '-' && trimmed[1] != '-' && trimmed[1] != '>' && trimmed[1] != '=';
	}

	/// <summary>
	/// True when the text is wholly enclosed in one pair of parentheses (so it is no negation
	/// such as "-(a)" and no "(a) &amp;&amp; (b)").
	/// </summary>
	public static bool FirstCharacterIsOpenParenthesisNotUnaryMinus(this string text)
	{
		return !string.IsNullOrEmpty(text) && text[0] == '(' && Brackets.FindClosing(text, 0) == text.Length - 1;
	}

	/// <summary>
	/// Index of the first of operators at or after start that lies outside brackets and literals;
	/// -1 if none. found is the operator matched ("" if none).
	/// </summary>
	public static int IndexOfAnyOperatorAtLevel(this string text, int start, IReadOnlyList<string> operators, out string found)
	{
		found = "";
		if (string.IsNullOrEmpty(text) || operators == null)
		{
			return -1;
		}
		bool[] mask = LineText.NonCodeMask(text, false);
		int depth = 0;
		for (int i = 0; i < text.Length; i++)
		{
			if (mask[i])
			{
				continue;
			}
			char c = text[i];
			if (c == '(' || c == '[' || c == '{')
			{
				depth++;
				continue;
			}
			if (c == ')' || c == ']' || c == '}')
			{
				depth--;
				continue;
			}
			if (depth != 0 || i < start)
			{
				continue;
			}
			foreach (string op in operators)
			{
				if (!string.IsNullOrEmpty(op) && string.CompareOrdinal(text, i, op, 0, op.Length) == 0)
				{
					found = op;
					return i;
				}
			}
		}
		return -1;
	}

	/// <summary>
	/// Index of the first whole-word match of value at or after start that lies inside a pair of
	/// parentheses; -1 if none.
	/// </summary>
	public static int IndexOfEnclosedInParenthesis(this string text, string value, int start, bool caseSensitive)
	{
		int index = start - 1;
		while ((index = LineText.IndexOfWord(text, value, index + 1, caseSensitive)) > -1)
		{
			if (Brackets.IsInside(text, index, BracketKind.Round))
			{
				return index;
			}
		}
		return -1;
	}

	/// <summary>
	/// The primitive kind a type name stands for; None for any other type.
	/// </summary>
	public static global::PrimitiveType PrimitiveType(this string typeName)
	{
		return CPlusToCSharpLogic.STLHelpers.GetPrimitiveKind(typeName);
	}

	/// <summary>
	/// True when code sits outside the braces of the line: after the brace that closes a block
	/// opened (or enclosing) on it, anything but ';' or a comment.
	/// </summary>
	public static bool ContainsCodeOutOfBraces(this string line)
	{
		if (string.IsNullOrEmpty(line))
		{
			return false;
		}
		bool[] mask = LineText.NonCodeMask(line, true);
		int depth = 0;
		int afterClose = -1;
		for (int i = 0; i < line.Length; i++)
		{
			if (mask[i])
			{
				continue;
			}
			if (line[i] == '{')
			{
				depth++;
			}
			else if (line[i] == '}')
			{
				depth--;
				if (depth <= 0)
				{
					afterClose = i + 1;
				}
			}
		}
		if (afterClose < 0)
		{
			return false;
		}
		for (int i = afterClose; i < line.Length; i++)
		{
			if (!mask[i] && !char.IsWhiteSpace(line[i]) && line[i] != ';')
			{
				return true;
			}
		}
		return false;
	}

	/// <summary>
	/// True when the header names no method of className: outside braces, its method name is
	/// qualified by another type ("Other::Run" or "Other.Run" while className is not "Other").
	/// An unqualified name (a member defined in its class, or a global function) and a name
	/// qualified by className itself give false.
	/// </summary>
	public static bool HasNoMethodReferencesOutsideBraces(this string line, string className)
	{
		if (string.IsNullOrEmpty(line))
		{
			return false;
		}
		bool[] mask = LineText.NonCodeMask(line, true);
		StringBuilder outside = new StringBuilder();
		int depth = 0;
		for (int i = 0; i < line.Length; i++)
		{
			if (mask[i])
			{
				outside.Append(' ');
				continue;
			}
			if (line[i] == '{')
			{
				depth++;
			}
			else if (line[i] == '}')
			{
				depth = Math.Max(0, depth - 1);
			}
			outside.Append(depth == 0 && line[i] != '{' && line[i] != '}' ? line[i] : ' ');
		}
		string qualifier = MethodNameQualifier(outside.ToString());
		if (qualifier.Length == 0)
		{
			return false;
		}
		// A function of an open namespace ("void ns::f()" inside namespace ns) names no class.
		string openNamespaces = CustomScope.Instance.CurrentNamespace ?? "";
		if (Array.IndexOf(openNamespaces.Split('.'), qualifier) > -1)
		{
			return false;
		}
		if (string.IsNullOrEmpty(className))
		{
			return true;
		}
		string ownName = className;
		int lastDot = ownName.LastIndexOfAny(new[] { '.', ':' });
		if (lastDot > -1)
		{
			ownName = ownName[(lastDot + 1)..];
		}
		int genericStart = ownName.IndexOf('<');
		if (genericStart > -1)
		{
			ownName = ownName[..genericStart];
		}
		return qualifier != ownName.Trim();
	}

	/// <summary>
	/// The type that qualifies the method name of a header ("A" for "int A::Run(int x)",
	/// "A<T>::operator+(...)" or "A.~A()"); "" when the name is unqualified.
	/// </summary>
	private static string MethodNameQualifier(string text)
	{
		int nameStart = LineText.IndexOfWord(text, "operator", 0, true);
		if (nameStart < 0)
		{
			int open = text.IndexOf('(');
			if (open < 0)
			{
				return "";
			}
			int end = open;
			while (end > 0 && char.IsWhiteSpace(text[end - 1]))
			{
				end--;
			}
			nameStart = end;
			while (nameStart > 0 && (char.IsLetterOrDigit(text[nameStart - 1]) || text[nameStart - 1] == '_'))
			{
				nameStart--;
			}
			if (nameStart == end)
			{
				return "";
			}
			if (nameStart > 0 && text[nameStart - 1] == '~')
			{
				nameStart--;
			}
		}
		int i = nameStart;
		while (i > 0 && char.IsWhiteSpace(text[i - 1]))
		{
			i--;
		}
		if (i >= 2 && text[i - 1] == ':' && text[i - 2] == ':')
		{
			i -= 2;
		}
		else if (i >= 1 && text[i - 1] == '.')
		{
			i -= 1;
		}
		else
		{
			return "";
		}
		while (i > 0 && char.IsWhiteSpace(text[i - 1]))
		{
			i--;
		}
		// Template arguments of the qualifying type ("A<T>::") are skipped.
		if (i > 0 && text[i - 1] == '>')
		{
			int angle = 0;
			while (i > 0)
			{
				char c = text[i - 1];
				if (c == '>')
				{
					angle++;
				}
				else if (c == '<')
				{
					angle--;
				}
				i--;
				if (angle == 0)
				{
					break;
				}
			}
			while (i > 0 && char.IsWhiteSpace(text[i - 1]))
			{
				i--;
			}
		}
		int qualifierEnd = i;
		while (i > 0 && (char.IsLetterOrDigit(text[i - 1]) || text[i - 1] == '_'))
		{
			i--;
		}
		return text[i..qualifierEnd];
	}
}
