/// <summary>
/// Reading identifiers out of code. A simple identifier is [A-Za-z_][A-Za-z0-9_]*; a qualified
/// name is simple names joined by :: or '.'. Not found gives "".
/// </summary>
internal static class Identifiers
{
	public static bool IsIdentifierStart(char c)
	{
		return char.IsLetter(c) || c == '_';
	}

	/// <summary>
	/// True when the whole text is one simple identifier.
	/// </summary>
	public static bool IsIdentifier(string text)
	{
		if (string.IsNullOrEmpty(text) || !IsIdentifierStart(text[0]))
		{
			return false;
		}
		foreach (char c in text)
		{
			if (!LineText.IsIdentifierChar(c))
			{
				return false;
			}
		}
		return true;
	}

	/// <summary>
	/// True when the whole text is a simple or qualified name (a leading :: allowed).
	/// </summary>
	public static bool IsQualifiedName(string text)
	{
		if (string.IsNullOrEmpty(text))
		{
			return false;
		}
		string name = text.StartsWith("::", StringComparison.Ordinal) ? text.Substring(2) : text;
		return name.Length > 0 && QualifiedNameAt(name, 0) == name;
	}

	/// <summary>
	/// Index of the first non-space character at or after index (text.Length when none).
	/// </summary>
	public static int SkipWhitespace(string text, int index)
	{
		while (index < text.Length && char.IsWhiteSpace(text[index]))
		{
			index++;
		}
		return index;
	}

	private static int ReadIdentifierEnd(string text, int start)
	{
		if (start >= text.Length || !IsIdentifierStart(text[start]))
		{
			return start;
		}
		int end = start;
		while (end < text.Length && LineText.IsIdentifierChar(text[end]))
		{
			end++;
		}
		return end;
	}

	/// <summary>
	/// The simple identifier that starts at index (whitespace skipped first); "" if none.
	/// </summary>
	public static string ReadIdentifier(string text, int index)
	{
		if (text == null || index < 0 || index >= text.Length)
		{
			return "";
		}
		int start = SkipWhitespace(text, index);
		return text.Substring(start, ReadIdentifierEnd(text, start) - start);
	}

	public static string WordAt(string text, int index)
	{
		return ReadIdentifier(text, index);
	}

	/// <summary>
	/// First ordinal match of word at or after start that no identifier character touches on
	/// either side; -1 if none. Literals are searched like code (see LineText.IndexOfWord).
	/// </summary>
	public static int IndexOfWholeWord(string text, string word, int start)
	{
		int i = start;
		while (i <= text.Length && (i = text.IndexOf(word, i, StringComparison.Ordinal)) > -1)
		{
			bool before = i == 0 || !LineText.IsIdentifierChar(text[i - 1]);
			bool after = i + word.Length >= text.Length || !LineText.IsIdentifierChar(text[i + word.Length]);
			if (before && after)
			{
				return i;
			}
			i++;
		}
		return -1;
	}

	/// <summary>
	/// The name that starts at index (whitespace skipped), continuing across :: and '.'
	/// ("std::setiosflags"); a leading :: is kept. "" if none.
	/// </summary>
	public static string QualifiedNameAt(string text, int index)
	{
		if (text == null || index < 0 || index >= text.Length)
		{
			return "";
		}
		int start = SkipWhitespace(text, index);
		int position = start;
		if (string.CompareOrdinal(text, position, "::", 0, 2) == 0)
		{
			position += 2;
		}
		int end = ReadIdentifierEnd(text, position);
		if (end == position)
		{
			return "";
		}
		while (true)
		{
			int separatorLength = string.CompareOrdinal(text, end, "::", 0, 2) == 0 ? 2 : end < text.Length && text[end] == '.' ? 1 : 0;
			if (separatorLength == 0)
			{
				break;
			}
			int next = ReadIdentifierEnd(text, end + separatorLength);
			if (next == end + separatorLength)
			{
				break;
			}
			end = next;
		}
		return text.Substring(start, end - start);
	}

	public static string GetForwardString(string text, int index)
	{
		return QualifiedNameAt(text, index);
	}

	private static readonly HashSet<string> TypeQualifiers = new HashSet<string> { "const", "volatile", "mutable", "struct", "class", "enum", "union", "typename", "params" };

	private static readonly HashSet<string> BuiltInTypeWords = new HashSet<string> { "unsigned", "signed", "short", "long", "int", "char", "double", "float", "bool", "wchar_t", "__int64" };

	/// <summary>
	/// The type name at index: leading qualifiers (const, struct, typename, ...) are passed over, a
	/// built-in type keeps all its words ("unsigned long long"), any other type is one (qualified)
	/// name without its template list, '*' or '&amp;' ("const std::string&amp; s" gives "std::string").
	/// "" if none.
	/// </summary>
	public static string TypeNameAt(string text, int index)
	{
		if (text == null || index < 0 || index >= text.Length)
		{
			return "";
		}
		int position = SkipWhitespace(text, index);
		string word = ReadIdentifier(text, position);
		while (TypeQualifiers.Contains(word))
		{
			position = SkipWhitespace(text, position + word.Length);
			word = ReadIdentifier(text, position);
		}
		if (!BuiltInTypeWords.Contains(word))
		{
			return QualifiedNameAt(text, position);
		}
		int start = position;
		int end = position + word.Length;
		while (true)
		{
			int next = SkipWhitespace(text, end);
			string following = ReadIdentifier(text, next);
			if (!BuiltInTypeWords.Contains(following))
			{
				break;
			}
			end = next + following.Length;
		}
		return text.Substring(start, end - start);
	}

	/// <summary>
	/// The simple identifier that ends at index (-1 = the end of text), after skipping whitespace
	/// backwards; exactly as it stands in text. "" if none.
	/// </summary>
	public static string IdentifierBefore(string text, int index)
	{
		int start = IdentifierStartBefore(text, index, out int end);
		return start < 0 ? "" : text.Substring(start, end - start + 1);
	}

	private static int IdentifierStartBefore(string text, int index, out int end)
	{
		end = -1;
		if (string.IsNullOrEmpty(text))
		{
			return -1;
		}
		int i = index < 0 || index >= text.Length ? text.Length - 1 : index;
		while (i >= 0 && char.IsWhiteSpace(text[i]))
		{
			i--;
		}
		if (i < 0 || !LineText.IsIdentifierChar(text[i]))
		{
			return -1;
		}
		end = i;
		while (i > 0 && LineText.IsIdentifierChar(text[i - 1]))
		{
			i--;
		}
		return i;
	}

	/// <summary>
	/// The name that ends at index (-1 = the end), including the parts joined by :: or '.'
	/// before it ("std::imag"). "" if none.
	/// </summary>
	public static string WordBefore(string text, int index)
	{
		int start = IdentifierStartBefore(text, index, out int end);
		if (start < 0)
		{
			return "";
		}
		while (true)
		{
			int separator = start >= 2 && string.CompareOrdinal(text, start - 2, "::", 0, 2) == 0 ? start - 2 : start >= 1 && text[start - 1] == '.' ? start - 1 : -1;
			if (separator < 1 || !LineText.IsIdentifierChar(text[separator - 1]))
			{
				break;
			}
			start = IdentifierStartBefore(text, separator - 1, out _);
		}
		return text.Substring(start, end - start + 1);
	}

	public static string GetBackwardString(string text, int index)
	{
		return WordBefore(text, index);
	}

	/// <summary>
	/// True when the name at index is preceded (whitespace allowed) by :: or '.'; separatorIndex is
	/// the index of that separator's first char (-1 if none).
	/// </summary>
	public static bool IsScopeQualified(string text, int index, out int separatorIndex)
	{
		separatorIndex = -1;
		if (string.IsNullOrEmpty(text) || index <= 0)
		{
			return false;
		}
		int i = Math.Min(index, text.Length) - 1;
		while (i >= 0 && char.IsWhiteSpace(text[i]))
		{
			i--;
		}
		if (i < 0)
		{
			return false;
		}
		if (text[i] == '.')
		{
			separatorIndex = i;
			return true;
		}
		if (text[i] == ':' && i > 0 && text[i - 1] == ':')
		{
			separatorIndex = i - 1;
			return true;
		}
		return false;
	}

	public static bool IsScopeQualified(string text, int index)
	{
		return IsScopeQualified(text, index, out _);
	}

	/// <summary>
	/// The last :: or '.' segment of a type name, without its template list ("ns::Foo&lt;int&gt;" gives "Foo").
	/// </summary>
	public static string UnqualifiedName(string typeName)
	{
		if (string.IsNullOrEmpty(typeName))
		{
			return "";
		}
		string name = typeName.Trim();
		int angle = name.IndexOf('<');
		if (angle >= 0)
		{
			name = name.Substring(0, angle).TrimEnd();
		}
		int colons = name.LastIndexOf("::", StringComparison.Ordinal);
		int separator = Math.Max(colons < 0 ? -1 : colons + 1, name.LastIndexOf('.'));
		return separator >= 0 ? name.Substring(separator + 1) : name;
	}
}
