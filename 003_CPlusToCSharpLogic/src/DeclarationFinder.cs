using System;
using System.Collections.Generic;

/// <summary>
/// Decides whether one occurrence of a name in a line is a use of a particular recorded variable
/// (a global, a class member or a local), and gives the span of that use. An occurrence inside a
/// literal, a member of some other object ("other.name") or a name qualified with another scope
/// is no use of the variable.
/// </summary>
internal static class DeclarationFinder
{
	/// <summary>
	/// True when name at position is a use of the variable. start is where the reference begins
	/// (at "this-&gt;" or the scope qualifier when one precedes the name) and beyondEnd the index
	/// after the name. declarationType is the type written before the name when the occurrence
	/// declares it, "" otherwise.
	/// </summary>
	public static bool FindDeclaration(string code, string name, int position, VariableScope scope, bool isClassMember, string scopeName, int nestingLevel,
		List<string> enclosingScopes, out string declarationType, out int start, out int beyondEnd, bool allowDeclaration, string context, bool checkScope,
		CodeOrigin origin, bool allowCalls)
	{
		declarationType = "";
		start = position;
		beyondEnd = position + name.Length;

		if (!IsNameAt(code, name, position) || IsInLiteral(code, position))
			return false;

		if (!allowCalls && NextChar(code, beyondEnd) == '(')
			return false;

		if (!ReadQualifier(code, position, scope, isClassMember, scopeName, enclosingScopes, out int qualifierStart))
			return false;
		start = qualifierStart;

		if (checkScope && !IsInScope(scope, scopeName, enclosingScopes))
			return false;

		// A declaration of the same name ("int name = ..."): the type comes before the name.
		if (qualifierStart == position)
		{
			string before = code.Substring(0, position).TrimEnd();
			string type = TypeBefore(before);
			if (type.Length > 0)
				declarationType = type;
		}
		return true;
	}


	/// <summary>
	/// True when name at position is used as a member of some object ("obj.name", "p-&gt;name",
	/// "a[i].name(x)"), or stands alone when no object precedes it. baseReference is the object
	/// expression before the member access ("" when none); start and end are the span of that
	/// object, or of the name itself when it stands alone. When definition gives an argument
	/// count, the name must be called with a matching number of arguments, and keywords holds the
	/// argument text; otherwise keywords holds the member chain after the name ("a.b").
	/// </summary>
	public static bool FindSuffixedDeclaration(string code, string name, int position, VariableScope scope, string scopeName, int nestingLevel,
		List<string> enclosingScopes, out string baseReference, out int start, out int end, out string keywords, bool allowDeclaration, string context,
		CodeLine definition, bool checkScope, CodeOrigin origin, IReadOnlyList<ObjectDeclaration>? members, bool isResolved,
		bool isDeferred, bool allowCalls, bool allowUnsuffixed)
	{
		baseReference = "";
		start = position;
		end = position + name.Length;
		keywords = "";

		if (!IsNameAt(code, name, position) || IsInLiteral(code, position))
			return false;

		if (checkScope && !IsInScope(scope, scopeName, enclosingScopes))
			return false;

		int accessor = position - 1;
		while (accessor >= 0 && code[accessor] == ' ')
			accessor--;
		bool isMember = accessor >= 0 && (code[accessor] == '.' || (code[accessor] == '>' && accessor > 0 && code[accessor - 1] == '-'));
		if (isMember)
		{
			int baseEnd = code[accessor] == '.' ? accessor : accessor - 1;
			int baseStart = ExpressionStart(code, baseEnd);
			if (baseStart == -1)
				return false;
			baseReference = code.Substring(baseStart, baseEnd - baseStart).Trim();
			start = baseStart;
			end = baseStart + code.Substring(baseStart, baseEnd - baseStart).TrimEnd().Length;
		}
		else
		{
			if (accessor > 0 && code[accessor] == ':' && code[accessor - 1] == ':')
			{
				if (!ReadQualifier(code, position, scope, scope == VariableScope.ClassLevel, scopeName, enclosingScopes, out int qualifierStart))
					return false;
				baseReference = code.Substring(qualifierStart, position - qualifierStart);
			}
			if (!allowDeclaration && TypeBefore(code.Substring(0, position).TrimEnd()).Length > 0)
				return false;
		}

		int after = position + name.Length;
		while (after < code.Length && code[after] == ' ')
			after++;

		if (definition != null && definition.MaxArgumentCount >= 0)
		{
			if (after >= code.Length || code[after] != '(')
				return false;
			// The member is scopeName's: a receiver whose type is known must be of that type.
			if (isMember && TypeInference.GetVariableType(baseReference, false) is string receiverType && receiverType.Length > 0 && !TypeInference.NamesMatch(scopeName, receiverType))
				return false;
			int close = CodeScan.FindClosing(code, after);
			if (close == -1)
				return false;
			keywords = code.Substring(after + 1, close - after - 1).Trim();
			int count = keywords.Length == 0 ? 0 : CountArguments(keywords);
			return count >= definition.MinArgumentCount && count <= definition.MaxArgumentCount;
		}

		// The member chain after the name: "name.a.b" gives "a.b".
		List<string> chain = new List<string>();
		int i = after;
		while (i < code.Length)
		{
			if (code[i] == '[')
			{
				int close = code.IndexOf(']', i);
				if (close == -1)
					break;
				i = close + 1;
				continue;
			}
			int memberStart;
			if (code[i] == '.')
				memberStart = i + 1;
			else if (code[i] == '-' && i + 1 < code.Length && code[i + 1] == '>')
				memberStart = i + 2;
			else
				break;
			int memberEnd = memberStart;
			while (memberEnd < code.Length && (char.IsLetterOrDigit(code[memberEnd]) || code[memberEnd] == '_'))
				memberEnd++;
			if (memberEnd == memberStart)
				break;
			chain.Add(code.Substring(memberStart, memberEnd - memberStart));
			i = memberEnd;
		}
		keywords = string.Join(".", chain);

		if (!isMember && !allowUnsuffixed && !allowCalls && after < code.Length && code[after] == '(')
			return false;
		return true;
	}


	/// <summary>
	/// True when the occurrence of a class member's name at location is a use of that member:
	/// unqualified or after "this-&gt;"/"this.", not a member of another object, not a call
	/// (unless allowCalls) and not a new declaration of the same name.
	/// </summary>
	public static bool IsMemberDeclaration(string code, string name, int location, bool allowDeclaration, bool allowCalls)
	{
		if (!IsNameAt(code, name, location) || IsInLiteral(code, location))
			return false;
		int before = location - 1;
		while (before >= 0 && code[before] == ' ')
			before--;
		// Only "." "->" and "::" qualify the name; the '>' closing a template type
		// ("std::vector<int> init") does not.
		if (before >= 0 && (code[before] == '.' || code[before] == '>' && before > 0 && code[before - 1] == '-' || code[before] == ':'))
		{
			string prefix = code.Substring(0, before + 1).TrimEnd();
			if (!(prefix.EndsWith("this->", StringComparison.Ordinal) || prefix.EndsWith("this.", StringComparison.Ordinal)))
				return false;
		}
		if (!allowCalls && NextChar(code, location + name.Length) == '(')
			return false;
		if (!allowDeclaration && TypeBefore(code.Substring(0, location).TrimEnd()).Length > 0)
			return false;
		return true;
	}

	// Helpers.

	/// <summary>
	/// Start of the object expression that ends at end (exclusive): identifiers joined by '.',
	/// "-&gt;" or "::", with subscripts and call parentheses. -1 when there is none.
	/// </summary>
	private static int ExpressionStart(string code, int end)
	{
		int i = end - 1;
		while (i >= 0 && code[i] == ' ')
			i--;
		if (i < 0)
			return -1;
		int start = -1;
		while (i >= 0)
		{
			char c = code[i];
			if (c == ']' || c == ')')
			{
				char open = c == ']' ? '[' : '(';
				int depth = 0;
				for (; i >= 0; i--)
				{
					if (code[i] == c)
						depth++;
					else if (code[i] == open && --depth == 0)
						break;
				}
				if (i < 0)
					return -1;
				start = i;
				i--;
				continue;
			}
			if (LineText.IsIdentifierChar(c))
			{
				while (i >= 0 && LineText.IsIdentifierChar(code[i]))
					i--;
				start = i + 1;
				if (i >= 1 && ((code[i] == '.') || (code[i] == '>' && code[i - 1] == '-') || (code[i] == ':' && code[i - 1] == ':')))
				{
					i -= code[i] == '.' ? 1 : 2;
					continue;
				}
				break;
			}
			break;
		}
		return start;
	}

	private static int CountArguments(string arguments)
	{
		int count = 1;
		int depth = 0;
		for (int i = 0; i < arguments.Length; i++)
		{
			char c = arguments[i];
			if (c == '(' || c == '[' || c == '{' || c == '<')
				depth++;
			else if (c == ')' || c == ']' || c == '}' || c == '>')
				depth--;
			else if (c == ',' && depth == 0)
				count++;
		}
		return count;
	}

	private static bool IsNameAt(string code, string name, int position)
	{
		if (position < 0 || name.Length == 0 || position + name.Length > code.Length)
			return false;
		if (string.CompareOrdinal(code, position, name, 0, name.Length) != 0)
			return false;
		bool startOk = position == 0 || !LineText.IsIdentifierChar(code[position - 1]) || !LineText.IsIdentifierChar(name[0]);
		bool endOk = position + name.Length == code.Length || !LineText.IsIdentifierChar(code[position + name.Length]) || !LineText.IsIdentifierChar(name[name.Length - 1]);
		return startOk && endOk;
	}

	private static char NextChar(string code, int index)
	{
		while (index < code.Length && code[index] == ' ')
			index++;
		return index < code.Length ? code[index] : '\0';
	}

	private static bool IsInLiteral(string code, int position)
	{
		for (int i = 0; i < position && i < code.Length; i++)
		{
			char c = code[i];
			if (c == '/' && i + 1 < code.Length && code[i + 1] == '/')
				return true;
			if (c != '"' && c != '\'')
				continue;
			int endQuote = i + 1;
			while (endQuote < code.Length && code[endQuote] != c)
			{
				if (code[endQuote] == '\\')
					endQuote++;
				endQuote++;
			}
			if (position < endQuote)
				return true;
			i = endQuote;
		}
		return false;
	}

	/// <summary>
	/// Reads what qualifies the name at position. Accepted: nothing; "this-&gt;" / "this." for a
	/// class member; "Scope::" when Scope is the variable's scope or an enclosing one. Anything
	/// else ("other.name", "Other::name") makes the occurrence no use of the variable.
	/// qualifierStart is where the accepted qualifier starts.
	/// </summary>
	private static bool ReadQualifier(string code, int position, VariableScope scope, bool isClassMember, string scopeName, List<string>? enclosingScopes,
		out int qualifierStart)
	{
		qualifierStart = position;
		int i = position - 1;
		while (i >= 0 && code[i] == ' ')
			i--;
		if (i < 0)
			return true;

		bool arrow = i > 0 && code[i] == '>' && code[i - 1] == '-';
		bool dot = code[i] == '.';
		bool scopeOperator = i > 0 && code[i] == ':' && code[i - 1] == ':';
		if (!arrow && !dot && !scopeOperator)
			return true;

		int qualifierEnd = arrow || scopeOperator ? i - 1 : i;
		int q = qualifierEnd - 1;
		while (q >= 0 && code[q] == ' ')
			q--;
		int wordEnd = q;
		while (q >= 0 && (LineText.IsIdentifierChar(code[q]) || (code[q] == ':' && q > 0 && code[q - 1] == ':') || (code[q] == ':' && q + 1 <= wordEnd && code[q + 1] == ':')))
			q--;
		string qualifier = wordEnd >= 0 ? code.Substring(q + 1, wordEnd - q) : "";

		if (arrow || dot)
		{
			if (qualifier == "this" && (isClassMember || scope == VariableScope.ClassLevel))
			{
				qualifierStart = q + 1;
				return true;
			}
			return false;
		}

		// "::name" refers to the global namespace.
		if (qualifier.Length == 0)
		{
			qualifierStart = i - 1;
			return scope == VariableScope.Global;
		}
		string lastPart = qualifier;
		int separator = qualifier.LastIndexOf("::", StringComparison.Ordinal);
		if (separator > -1)
			lastPart = qualifier.Substring(separator + 2);
		if (qualifier == scopeName || lastPart == scopeName || scopeName.EndsWith("." + lastPart, StringComparison.Ordinal) ||
			scopeName.EndsWith("::" + lastPart, StringComparison.Ordinal) || (enclosingScopes != null && enclosingScopes.Contains(lastPart)))
		{
			qualifierStart = q + 1;
			return true;
		}
		return false;
	}

	/// <summary>
	/// True when the line being converted can see the variable: a class member only inside its
	/// class (or a class nested in it, or an out-of-class member definition, which has no current
	/// type); locals and globals are always visible.
	/// </summary>
	private static bool IsInScope(VariableScope scope, string scopeName, List<string>? enclosingScopes)
	{
		if (scope != VariableScope.ClassLevel || scopeName.Length == 0)
			return true;
		string currentType = CustomScope.Current.GetCurrentTypeName();
		if (currentType.Length == 0 || currentType == scopeName)
			return true;
		if (scopeName.EndsWith("." + currentType, StringComparison.Ordinal) || scopeName.EndsWith("::" + currentType, StringComparison.Ordinal))
			return true;
		return enclosingScopes != null && enclosingScopes.Contains(currentType);
	}

	/// <summary>
	/// The type that ends text when text ends with a declaration's type ("const int", "Foo*",
	/// "std::vector&lt;int&gt;&amp;"); "" when text ends with an operator or nothing.
	/// </summary>
	private static string TypeBefore(string text)
	{
		if (text.Length == 0)
			return "";
		int i = text.Length - 1;
		while (i >= 0 && (text[i] == '*' || text[i] == '&' || text[i] == ' '))
			i--;
		if (i < 0)
			return "";
		int typeEnd = i;
		if (text[i] == '>')
		{
			int depth = 0;
			for (; i >= 0; i--)
			{
				if (text[i] == '>')
					depth++;
				else if (text[i] == '<' && --depth == 0)
					break;
			}
			i--;
		}
		int wordEnd = i;
		while (i >= 0 && (LineText.IsIdentifierChar(text[i]) || text[i] == ':'))
			i--;
		if (wordEnd <= i)
			return "";
		string word = text.Substring(i + 1, wordEnd - i).Trim(':');
		if (word.Length == 0 || char.IsDigit(word[0]))
			return "";
		switch (word)
		{
			case "return":
			case "case":
			case "delete":
			case "new":
			case "throw":
			case "sizeof":
			case "else":
			case "do":
			case "goto":
			case "co_return":
			case "co_yield":
			case "typedef":
			case "using":
				return "";
		}
		// A type is followed directly by the declared name; an identifier before it must itself
		// be preceded by a statement boundary or a specifier.
		int before = i;
		while (before >= 0 && text[before] == ' ')
			before--;
		if (before >= 0 && !(text[before] == '(' || text[before] == ',' || text[before] == ';' || text[before] == '{' || LineText.IsIdentifierChar(text[before]) || text[before] == '>'))
			return "";
		return text.Substring(i + 1, text.Length - i - 1).Trim();
	}
}
