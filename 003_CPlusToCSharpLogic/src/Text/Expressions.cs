using System.Text;

/// <summary>
/// Reading single operands out of code and simple tests on expression text.
/// An operand is a name (qualified, with member accesses, calls and subscripts), a literal or a
/// bracketed group, with any prefix unary operators.
/// </summary>
internal static class Expressions
{
	private const string OperatorChars = "+-*/%<>=!&|^~?:,;";

	private static bool IsOperatorChar(char c)
	{
		return OperatorChars.IndexOf(c) >= 0 || c == '.';
	}

	/// <summary>
	/// The operand that follows index. index is an operator's (last) char, the char before the
	/// operand, or -1 for the start of text; whitespace is skipped. The operand ends at the next
	/// top-level binary operator, ',', ';' or unmatched closer. "" if none.
	/// </summary>
	public static string ExpressionAfter(string text, int index, ExpressionOptions options)
	{
		if (string.IsNullOrEmpty(text) || index >= text.Length)
		{
			return "";
		}
		int start = Math.Max(0, index);
		if (index >= 0 && (char.IsWhiteSpace(text[start]) || (IsOperatorChar(text[start]) && text[start] != '.')))
		{
			start++;
		}
		else if (index > 0 && LineText.IsIdentifierChar(text[start]) && LineText.IsIdentifierChar(text[start - 1]))
		{
			// index is inside a keyword such as "sizeof": the operand follows it
			while (start < text.Length && LineText.IsIdentifierChar(text[start]))
			{
				start++;
			}
		}
		while (start < text.Length && char.IsWhiteSpace(text[start]))
		{
			start++;
		}
		int end = OperandEnd(text, start);
		return end <= start ? "" : text.Substring(start, end - start);
	}

	/// <summary>
	/// The operand that starts at start (whitespace skipped first); "" if none.
	/// </summary>
	public static string OperandAt(string text, int start)
	{
		if (string.IsNullOrEmpty(text) || start >= text.Length)
		{
			return "";
		}
		int i = Math.Max(0, start);
		while (i < text.Length && char.IsWhiteSpace(text[i]))
		{
			i++;
		}
		int end = OperandEnd(text, i);
		return end <= i ? "" : text.Substring(i, end - i);
	}

	/// <summary>
	/// Index just past the operand that starts at start.
	/// </summary>
	private static int OperandEnd(string text, int start)
	{
		int i = start;
		// prefix unary operators
		while (i < text.Length)
		{
			if (string.CompareOrdinal(text, i, "++", 0, 2) == 0 || string.CompareOrdinal(text, i, "--", 0, 2) == 0)
			{
				i += 2;
			}
			else if ("-+!~*&".IndexOf(text[i]) >= 0)
			{
				i++;
			}
			else
			{
				break;
			}
			while (i < text.Length && char.IsWhiteSpace(text[i]))
			{
				i++;
			}
		}
		if (i >= text.Length)
		{
			return start;
		}
		int end = PrimaryEnd(text, i);
		if (end <= i)
		{
			return start;
		}
		return PostfixEnd(text, end);
	}

	private static int PrimaryEnd(string text, int i)
	{
		char c = text[i];
		if (c == '(' || c == '[' || c == '{')
		{
			int close = Brackets.FindClosing(text, i);
			return close < 0 ? i : close + 1;
		}
		int quote = c == '"' || c == '\'' ? i : LiteralQuoteAfterPrefix(text, i);
		if (quote >= 0)
		{
			int close = LineText.FindClosingQuote(text, quote);
			return close < 0 ? text.Length : close + 1;
		}
		if (char.IsDigit(c) || (c == '.' && i + 1 < text.Length && char.IsDigit(text[i + 1])))
		{
			int k = i;
			while (k < text.Length && (LineText.IsIdentifierChar(text[k]) || text[k] == '.' || text[k] == '\'' ||
				((text[k] == '-' || text[k] == '+') && k > i && (text[k - 1] == 'e' || text[k - 1] == 'E' || text[k - 1] == 'p' || text[k - 1] == 'P') && !text.Substring(i, k - i).StartsWith("0x", StringComparison.OrdinalIgnoreCase))))
			{
				k++;
			}
			return k;
		}
		if (c == ':' && string.CompareOrdinal(text, i, "::", 0, 2) == 0)
		{
			i += 2;
		}
		if (i < text.Length && Identifiers.IsIdentifierStart(text[i]))
		{
			int k = i;
			while (k < text.Length && LineText.IsIdentifierChar(text[k]))
			{
				k++;
			}
			string word = text.Substring(i, k - i);
			if (word == "new" || word == "gcnew" || word == "delete" || word == "sizeof" || word == "typeof")
			{
				int next = k;
				while (next < text.Length && char.IsWhiteSpace(text[next]))
				{
					next++;
				}
				if (next < text.Length && next > k && Identifiers.IsIdentifierStart(text[next]))
				{
					return PrimaryEnd(text, next);
				}
			}
			return k;
		}
		return i;
	}

	/// <summary>
	/// The quote of a literal whose L/u/U/u8/R prefix starts at start; -1 if there is none.
	/// </summary>
	private static int LiteralQuoteAfterPrefix(string text, int start)
	{
		if (start > 0 && LineText.IsIdentifierChar(text[start - 1]))
		{
			return -1;
		}
		for (int k = start; k < text.Length && k <= start + 3; k++)
		{
			if (text[k] == '"' || text[k] == '\'')
			{
				return k > start ? k : -1;
			}
			if ("LuUR8".IndexOf(text[k]) < 0)
			{
				return -1;
			}
		}
		return -1;
	}

	private static int PostfixEnd(string text, int end)
	{
		while (end < text.Length)
		{
			int next = end;
			while (next < text.Length && char.IsWhiteSpace(text[next]))
			{
				next++;
			}
			if (next >= text.Length)
			{
				return end;
			}
			char c = text[next];
			if (c == '(' || c == '[')
			{
				int close = Brackets.FindClosing(text, next);
				if (close < 0)
				{
					return end;
				}
				end = close + 1;
			}
			else if (c == '<' && next == end)
			{
				// a template argument list counts only when a call or a scope follows it
				int close = Brackets.FindClosingAngle(text, next);
				if (close < 0 || !(LineText.MatchesAt(text, close + 1, '(') || LineText.MatchesAt(text, close + 1, "::", true, true) || LineText.MatchesAt(text, close + 1, '{')))
				{
					return end;
				}
				end = close + 1;
			}
			else if (c == '.' || (c == '-' && next + 1 < text.Length && text[next + 1] == '>') || (c == ':' && next + 1 < text.Length && text[next + 1] == ':'))
			{
				int member = next + (c == '.' ? 1 : 2);
				while (member < text.Length && char.IsWhiteSpace(text[member]))
				{
					member++;
				}
				if (member < text.Length && text[member] == '~')
				{
					member++;
				}
				if (member >= text.Length || !Identifiers.IsIdentifierStart(text[member]))
				{
					return end;
				}
				int k = member;
				while (k < text.Length && LineText.IsIdentifierChar(text[k]))
				{
					k++;
				}
				end = k;
			}
			else if (next == end && (string.CompareOrdinal(text, next, "++", 0, 2) == 0 || string.CompareOrdinal(text, next, "--", 0, 2) == 0))
			{
				end = next + 2;
			}
			else
			{
				return end;
			}
		}
		return end;
	}

	/// <summary>
	/// The operand that ends before index. index is the operator's char (=, ., +, ...) or the char
	/// before the operand; the operator chars and whitespace there are skipped. Member accesses,
	/// calls and subscripts are included ("a.b", "a->b[i]", "f(x)"). "" if none.
	/// </summary>
	public static string ExpressionBefore(string text, int index, ExpressionOptions options)
	{
		if (string.IsNullOrEmpty(text) || index < 0)
		{
			return "";
		}
		int end = Math.Min(index, text.Length - 1);
		end -= OperatorLengthEndingAt(text, end);
		while (end >= 0 && char.IsWhiteSpace(text[end]))
		{
			end--;
		}
		if (end < 0)
		{
			return "";
		}
		int start = OperandStart(text, end);
		return start < 0 ? "" : text.Substring(start, end - start + 1);
	}

	/// <summary>
	/// Length of the operator token that has a char at index, counted from index back to its start
	/// ("::" and "->" at either char, "+=" and "<<=" at the '='); 0 when text[index] is no operator.
	/// </summary>
	private static int OperatorLengthEndingAt(string text, int index)
	{
		char c = text[index];
		switch (c)
		{
			case '.':
				return 1;
			case ':':
				if (index + 1 < text.Length && text[index + 1] == ':')
				{
					return 1;
				}
				return index > 0 && text[index - 1] == ':' ? 2 : 1;
			case '>':
				return index > 0 && text[index - 1] == '-' ? 2 : 1;
			case '=':
				int length = 1;
				while (length < 3 && index - length >= 0 && "+-*/%&|^<>!".IndexOf(text[index - length]) >= 0)
				{
					length++;
				}
				return length;
			default:
				return OperatorChars.IndexOf(c) >= 0 && c != ',' && c != ';' ? 1 : 0;
		}
	}

	/// <summary>
	/// Start of the operand that ends at end (inclusive); -1 if none.
	/// </summary>
	private static int OperandStart(string text, int end)
	{
		int start = PrimaryStart(text, end);
		if (start < 0)
		{
			return -1;
		}
		while (start > 0)
		{
			int previous = start - 1;
			while (previous >= 0 && char.IsWhiteSpace(text[previous]))
			{
				previous--;
			}
			if (previous < 0)
			{
				break;
			}
			char c = text[previous];
			int separator = -1;
			if (c == '.')
			{
				separator = previous;
			}
			else if (c == '>' && previous > 0 && text[previous - 1] == '-')
			{
				separator = previous - 1;
			}
			else if (c == ':' && previous > 0 && text[previous - 1] == ':')
			{
				separator = previous - 1;
			}
			if (separator >= 0)
			{
				int before = separator - 1;
				while (before >= 0 && char.IsWhiteSpace(text[before]))
				{
					before--;
				}
				if (before < 0)
				{
					// a leading :: belongs to the name
					return c == ':' ? separator : start;
				}
				int earlier = PrimaryStart(text, before);
				if (earlier < 0)
				{
					return c == ':' ? separator : start;
				}
				start = earlier;
				continue;
			}
			// a call or subscript of a name: the name is part of the operand
			if ((text[start] == '(' || text[start] == '[') && previous == start - 1 && (LineText.IsIdentifierChar(c) || c == ')' || c == ']' || c == '>'))
			{
				int earlier = PrimaryStart(text, previous);
				if (earlier >= 0 && !IsKeyword(text, earlier, previous))
				{
					start = earlier;
					continue;
				}
			}
			break;
		}
		return start;
	}

	private static bool IsKeyword(string text, int start, int end)
	{
		string word = text.Substring(start, end - start + 1);
		return word == "if" || word == "while" || word == "for" || word == "switch" || word == "return" || word == "sizeof" || word == "catch";
	}

	private static int PrimaryStart(string text, int end)
	{
		char c = text[end];
		if (c == ')' || c == ']' || c == '}')
		{
			int open = Brackets.FindOpening(text, end);
			if (open < 0)
			{
				return -1;
			}
			// a subscript or call continues the operand before it
			if (open > 0 && (LineText.IsIdentifierChar(text[open - 1]) || text[open - 1] == ')' || text[open - 1] == ']'))
			{
				int earlier = PrimaryStart(text, open - 1);
				if (earlier >= 0 && !IsKeyword(text, earlier, open - 1))
				{
					return earlier;
				}
			}
			return open;
		}
		if (c == '>' && (end == 0 || text[end - 1] != '-'))
		{
			int open = Brackets.FindOpeningAngle(text, end);
			if (open > 0 && LineText.IsIdentifierChar(text[open - 1]))
			{
				return PrimaryStart(text, open - 1);
			}
			return -1;
		}
		if (c == '"' || c == '\'')
		{
			for (int k = end - 1; k >= 0; k--)
			{
				if (text[k] == c && (k == 0 || text[k - 1] != '\\'))
				{
					int prefix = k;
					while (prefix > 0 && "LuUR8".IndexOf(text[prefix - 1]) >= 0 && (prefix - 1 == 0 || !LineText.IsIdentifierChar(text[prefix - 2])))
					{
						prefix--;
					}
					return prefix;
				}
			}
			return -1;
		}
		if (!LineText.IsIdentifierChar(c))
		{
			return -1;
		}
		int i = end;
		while (i > 0 && (LineText.IsIdentifierChar(text[i - 1]) || (text[i - 1] == '.' && i > 1 && char.IsDigit(text[i - 2]) && char.IsDigit(text[i]))))
		{
			i--;
		}
		return i;
	}

	/// <summary>
	/// True when only whitespace, ';' or a comment remain from index.
	/// </summary>
	public static bool IsStatementEnd(string text, int index)
	{
		if (text == null || index >= text.Length)
		{
			return true;
		}
		for (int i = Math.Max(0, index); i < text.Length; i++)
		{
			char c = text[i];
			if (c == '/' && i + 1 < text.Length && (text[i + 1] == '/' || text[i + 1] == '*'))
			{
				return true;
			}
			if (!char.IsWhiteSpace(c) && c != ';')
			{
				return false;
			}
		}
		return true;
	}

	/// <summary>
	/// The expression with canonical spacing, so that spellings compare equal: whitespace outside
	/// literals is removed except one space between two identifier characters.
	/// </summary>
	public static string Normalize(string expression)
	{
		if (string.IsNullOrEmpty(expression))
		{
			return expression ?? "";
		}
		bool[] mask = LineText.NonCodeMask(expression, false);
		StringBuilder result = new StringBuilder(expression.Length);
		for (int i = 0; i < expression.Length; i++)
		{
			char c = expression[i];
			if (!mask[i] && char.IsWhiteSpace(c))
			{
				int next = i;
				while (next < expression.Length && char.IsWhiteSpace(expression[next]) && !mask[next])
				{
					next++;
				}
				if (result.Length > 0 && next < expression.Length && LineText.IsIdentifierChar(result[result.Length - 1]) && LineText.IsIdentifierChar(expression[next]))
				{
					result.Append(' ');
				}
				i = next - 1;
				continue;
			}
			result.Append(c);
		}
		return result.ToString();
	}

	/// <summary>
	/// The trimmed expression without a leading address-of '&amp;'.
	/// </summary>
	public static string StripAddressOperator(string expression)
	{
		if (string.IsNullOrEmpty(expression))
		{
			return expression ?? "";
		}
		string trimmed = expression.Trim();
		if (trimmed.StartsWith('&') && !trimmed.StartsWith("&&", StringComparison.Ordinal))
		{
			return trimmed.Substring(1).TrimStart();
		}
		return trimmed;
	}

	/// <summary>
	/// The trimmed expression without parentheses that enclose all of it ("((a + b))" gives "a + b").
	/// </summary>
	public static string StripOuterParentheses(string expression)
	{
		if (string.IsNullOrEmpty(expression))
		{
			return expression ?? "";
		}
		string trimmed = expression.Trim();
		while (trimmed.Length > 1 && trimmed[0] == '(' && Brackets.FindClosing(trimmed, 0) == trimmed.Length - 1)
		{
			trimmed = trimmed.Substring(1, trimmed.Length - 2).Trim();
		}
		return trimmed;
	}

	/// <summary>
	/// True when the expression is more than one operand, so it must be parenthesised before a
	/// member access or a cast is applied to it.
	/// </summary>
	public static bool NeedsParentheses(string expression)
	{
		if (string.IsNullOrWhiteSpace(expression))
		{
			return false;
		}
		string trimmed = expression.Trim();
		return ExpressionAfter(trimmed, -1, ExpressionOptions.None).Length != trimmed.Length;
	}

	/// <summary>
	/// True when every top-level argument is a literal or a (qualified) name.
	/// </summary>
	public static bool IsSimpleArgumentList(string arguments)
	{
		if (string.IsNullOrWhiteSpace(arguments))
		{
			return false;
		}
		foreach (string piece in LineText.SplitOutsideBrackets(arguments, ',', false))
		{
			string argument = piece.Trim();
			if (argument.StartsWith('-') || argument.StartsWith('+'))
			{
				argument = argument.Substring(1).TrimStart();
			}
			if (argument.Length == 0)
			{
				return false;
			}
			bool isLiteral = LineText.IsStringLiteral(argument) || (argument.Length >= 3 && argument[0] == '\'' && argument[argument.Length - 1] == '\'') ||
				(char.IsDigit(argument[0]) && PrimaryEnd(argument, 0) == argument.Length);
			if (!isLiteral && !Identifiers.IsQualifiedName(argument))
			{
				return false;
			}
		}
		return true;
	}

	private static readonly HashSet<string> StatementKeywords = new HashSet<string>
	{
		"return", "throw", "delete", "goto", "case", "default", "else", "do", "if", "while", "for", "switch", "break", "continue",
		"new", "sizeof", "using", "typedef", "friend", "namespace", "template", "class", "struct", "union", "enum", "operator",
		"co_return", "co_yield", "co_await", "public", "private", "protected", "this", "static_assert"
	};

	/// <summary>
	/// True when the statement declares variables: a type followed by a declarator name
	/// ("const std::vector&lt;int&gt;&amp; v = w;", "int a = 1, b;", "Foo f(1, 2);"). isMemberPointer is true
	/// for a pointer to a data member ("int Foo::*p"), isRValueReference for an rvalue reference
	/// ("T&amp;&amp; r"). An expression statement ("x = 1;", "f(1);", "return x;") is no declaration.
	/// </summary>
	public static bool IsVariableDeclaration(string line, out bool isMemberPointer, out bool isRValueReference)
	{
		isMemberPointer = false;
		isRValueReference = false;
		if (string.IsNullOrWhiteSpace(line))
		{
			return false;
		}
		string code = line;
		Comments.SplitTrailingComment(ref code, out _);
		code = code.Trim();
		if (!code.EndsWith(';') || code.StartsWith('#'))
		{
			return false;
		}
		code = code.TrimEnd(';').TrimEnd();
		string first = LineText.SplitOutsideBrackets(code, ',', false)[0];
		bool[] mask = LineText.NonCodeMask(first, false);
		List<string> words = new List<string>();
		int i = 0;
		int typeEnd = -1;
		while (i < first.Length)
		{
			char c = first[i];
			if (mask[i])
			{
				return false;
			}
			if (char.IsWhiteSpace(c) || c == '*' || c == '&')
			{
				if (c == '&' && i + 1 < first.Length && first[i + 1] == '&')
				{
					isRValueReference = true;
					i++;
				}
				i++;
				continue;
			}
			if (c == ':' && string.CompareOrdinal(first, i, "::", 0, 2) == 0)
			{
				// "Foo::*p" makes a pointer to a data member
				int next = i + 2;
				while (next < first.Length && char.IsWhiteSpace(first[next]))
				{
					next++;
				}
				if (next < first.Length && first[next] == '*')
				{
					isMemberPointer = true;
					i = next + 1;
					continue;
				}
			}
			if (Identifiers.IsIdentifierStart(c) || c == ':')
			{
				string name = Identifiers.QualifiedNameAt(first, i);
				if (name.Length == 0)
				{
					return false;
				}
				i += name.Length;
				if (i < first.Length && first[i] == '<')
				{
					int close = Brackets.FindClosingAngle(first, i);
					if (close < 0)
					{
						return false;
					}
					i = close + 1;
					// a nested name after the template list ("vector<int>::iterator")
					if (string.CompareOrdinal(first, i, "::", 0, 2) == 0 && i + 2 < first.Length && Identifiers.IsIdentifierStart(first[i + 2]))
					{
						string nested = Identifiers.QualifiedNameAt(first, i + 2);
						i += 2 + nested.Length;
					}
				}
				words.Add(name);
				typeEnd = i;
				continue;
			}
			// an initializer, constructor arguments or array extents end the declarator
			if (c == '=' || c == '(' || c == '{' || c == '[')
			{
				if (c == '=' && i + 1 < first.Length && first[i + 1] == '=')
				{
					return false;
				}
				break;
			}
			return false;
		}
		// An elaborated type ("struct Point p;") declares a variable of that type; "struct Point;"
		// alone declares only the type.
		bool elaboratedType = words.Count > 2 && (words[0] == "struct" || words[0] == "class" || words[0] == "union" || words[0] == "enum");
		if (words.Count < 2 || StatementKeywords.Contains(words[0]) && !elaboratedType || !Identifiers.IsIdentifier(words[words.Count - 1]) || StatementKeywords.Contains(words[words.Count - 1]))
		{
			isMemberPointer = false;
			isRValueReference = false;
			return false;
		}
		return true;
	}

	/// <summary>
	/// After the instance reference pattern found at startIndex, the index of the '(' that follows a
	/// comparison operator (==, !=, &lt;, &gt;, &lt;=, &gt;=); -1 if there is none. keywords is the operator.
	/// </summary>
	public static int FindComparisonOperator(string code, int startIndex, string pattern, out string keywords)
	{
		keywords = "";
		if (string.IsNullOrEmpty(code) || startIndex < 0 || startIndex >= code.Length)
		{
			return -1;
		}
		int i = startIndex + (pattern ?? "").Length;
		while (i < code.Length && char.IsWhiteSpace(code[i]))
		{
			i++;
		}
		foreach (string op in new[] { "==", "!=", "<=", ">=", "<", ">" })
		{
			if (string.CompareOrdinal(code, i, op, 0, op.Length) == 0)
			{
				int open = i + op.Length;
				while (open < code.Length && char.IsWhiteSpace(code[open]))
				{
					open++;
				}
				if (open < code.Length && code[open] == '(')
				{
					keywords = op;
					return open;
				}
				return -1;
			}
		}
		return -1;
	}

	private static readonly HashSet<string> IndexedContainers = new HashSet<string>
	{
		"vector", "deque", "array", "map", "unordered_map", "basic_string", "string", "wstring", "span", "valarray", "bitset",
		"List", "Dictionary", "SortedDictionary", "SortedList", "ConcurrentDictionary"
	};

	/// <summary>
	/// True when the type can be indexed with []: a standard container with operator[] (vector,
	/// deque, array, map, unordered_map, strings, span, ...) or its C# counterpart.
	/// </summary>
	public static bool HasIndexer(string typeName)
	{
		if (string.IsNullOrWhiteSpace(typeName))
		{
			return false;
		}
		string name = typeName.Trim();
		int angle = name.IndexOf('<');
		if (angle >= 0)
		{
			name = name.Substring(0, angle).TrimEnd();
		}
		if (name.StartsWith("std::", StringComparison.Ordinal) || name.StartsWith("System.Collections.Generic.", StringComparison.Ordinal))
		{
			return IndexedContainers.Contains(Identifiers.UnqualifiedName(name));
		}
		return name.IndexOf("::", StringComparison.Ordinal) < 0 && name.IndexOf('.') < 0 && IndexedContainers.Contains(name);
	}

	/// <summary>
	/// Removes parentheses that hold nothing but the name ("(x) = 1" becomes "x = 1"); parentheses of
	/// a call, a cast or a sizeof stay.
	/// </summary>
	public static void StripParenthesesAroundName(ref string code, string name)
	{
		if (string.IsNullOrEmpty(code) || string.IsNullOrEmpty(name))
		{
			return;
		}
		int index = -1;
		while ((index = LineText.IndexOfWord(code, name, index + 1, true)) > -1)
		{
			int open = index - 1;
			while (open >= 0 && char.IsWhiteSpace(code[open]))
			{
				open--;
			}
			int close = index + name.Length;
			while (close < code.Length && char.IsWhiteSpace(code[close]))
			{
				close++;
			}
			if (open < 0 || close >= code.Length || code[open] != '(' || code[close] != ')' || LineText.IsQuoted(code, index, index + name.Length))
			{
				continue;
			}
			char before = LineText.PreviousNonSpaceChar(code, open - 1);
			char after = LineText.NextNonSpaceChar(code, close + 1);
			// "f(x)", "(T)(x)", "a[0](x)" and "(x)(y)" keep their parentheses
			if (LineText.IsIdentifierChar(before) || before == ')' || before == ']' || before == '>' || after == '(' || (LineText.IsIdentifierChar(after) && before != '\0' && before != '=' && before != ','))
			{
				continue;
			}
			code = code.Substring(0, open) + name + code.Substring(close + 1);
			index = open;
		}
	}
}
