using System;
using System.Collections.Generic;

/// <summary>
/// Finds the type text of a declaration, reading backwards from a name or forwards from the
/// start of a parameter, and searches a range of lines.
/// </summary>
internal static class DeclarationScanner
{
	// Words that belong to a type when they stand before another type word.
	private static readonly HashSet<string> TypeWords = new() { "const", "volatile", "unsigned", "signed", "long", "short", "struct", "class", "enum", "union", "typename" };

	private static readonly HashSet<string> BuiltInModifiers = new() { "unsigned", "signed", "long", "short" };

	private static readonly HashSet<string> BuiltInWords = new() { "unsigned", "signed", "long", "short", "int", "char", "double", "float", "bool", "void", "wchar_t" };

	/// <summary>
	/// The type text that ends just before offset (the return type before a method name, '*',
	/// '&amp;' or '['): qualified names, template arguments, pointer marks and multi-word built-in
	/// types are included, storage and access words are not. Returned untrimmed; "" when none.
	/// options.None reads the whole type.
	/// </summary>
	public static string GetTypeBefore(string text, int offset, ScanOptions options)
	{
		int end = Math.Min(Math.Max(offset, 0), text.Length);
		int i = end - 1;
		int typeStart = end;
		bool haveTypeName = false;
		while (i >= 0)
		{
			while (i >= 0 && char.IsWhiteSpace(text[i]))
				i--;
			if (i < 0)
				break;
			char c = text[i];
			if (!haveTypeName && (c == '*' || c == '&'))
			{
				i--;
				typeStart = i + 1;
				continue;
			}
			if (c == '>')
			{
				int open = SourceScan.FindOpening(text, i);
				if (open < 0)
					break;
				i = open - 1;
				while (i >= 0 && char.IsWhiteSpace(text[i]))
					i--;
			}
			if (i < 0 || !SourceScan.IsIdentifierChar(text[i]))
				break;
			// A qualified name "a::b" or "a.b" is read as one token.
			int wordStart = i;
			while (wordStart > 0 && (SourceScan.IsIdentifierChar(text[wordStart - 1]) || text[wordStart - 1] == ':' || (text[wordStart - 1] == '.' && wordStart > 1 && SourceScan.IsIdentifierChar(text[wordStart - 2]))))
				wordStart--;
			string word = text.Substring(wordStart, i - wordStart + 1);
			if (haveTypeName)
			{
				// Before a type name only qualifying words and further built-in words belong to it.
				string first = text.Substring(typeStart).TrimStart();
				bool builtInChain = BuiltInWords.Contains(word) && BuiltInWords.Contains(SourceScan.IdentifierAfter(first, 0, out _));
				if (!TypeWords.Contains(word) && !builtInChain)
					break;
			}
			haveTypeName = haveTypeName || !TypeWords.Contains(word) || BuiltInWords.Contains(word);
			typeStart = wordStart;
			i = wordStart - 1;
		}
		return typeStart < end ? text.Substring(typeStart, end - typeStart) : "";
	}

	/// <summary>
	/// The type that starts at start (-1 reads from the beginning of text): leading const words,
	/// a qualified or multi-word name, template arguments, and trailing pointer, reference and
	/// array marks. The declared name after it is not included.
	/// </summary>
	public static string GetTypeAt(string text, int start, ScanOptions options)
	{
		int i = SourceScan.SkipSpaces(text, Math.Max(start, 0));
		int typeStart = i;
		int typeEnd = i;
		string previousWord = "";
		while (i < text.Length)
		{
			int wordEnd = i;
			while (wordEnd < text.Length && (SourceScan.IsIdentifierChar(text[wordEnd]) || text[wordEnd] == ':' || (text[wordEnd] == '.' && wordEnd + 1 < text.Length && SourceScan.IsIdentifierChar(text[wordEnd + 1]))))
				wordEnd++;
			if (wordEnd == i)
				break;
			string word = text.Substring(i, wordEnd - i);
			// After a complete type name only a built-in continuation ("long long", "unsigned int")
			// extends it; any other word is the declared name. A built-in modifier is a complete
			// type of its own ("unsigned x", "long y"), so only a built-in word continues it.
			bool continuesType = TypeWords.Contains(previousWord) && !(BuiltInModifiers.Contains(previousWord) && !BuiltInWords.Contains(word)) || BuiltInWords.Contains(previousWord) && BuiltInWords.Contains(word);
			if (previousWord.Length > 0 && !continuesType)
				break;
			typeEnd = wordEnd;
			previousWord = word;
			i = wordEnd;
			int next = SourceScan.SkipSpaces(text, i);
			if (next < text.Length && text[next] == '<')
			{
				int close = SourceScan.FindClosing(text, next);
				if (close < 0)
					break;
				typeEnd = close + 1;
				i = close + 1;
				next = SourceScan.SkipSpaces(text, i);
			}
			// Pointer, reference and array marks end the type.
			bool marks = false;
			while (next < text.Length && (text[next] == '*' || text[next] == '&' || text[next] == '['))
			{
				if (text[next] == '[')
				{
					int close = SourceScan.FindClosing(text, next);
					if (close < 0)
						break;
					next = close + 1;
				}
				else
					next++;
				typeEnd = next;
				marks = true;
				next = SourceScan.SkipSpaces(text, next);
			}
			if (marks)
				break;
			i = next;
		}
		return text.Substring(typeStart, typeEnd - typeStart).Trim();
	}

	/// <summary>
	/// True when a line in [start, start + count) starts with prefix (after leading white space
	/// when trim is set); index is that line, or -1.
	/// </summary>
	public static bool ContainsLineInRange(List<string> lines, string prefix, int start, int count, bool trim, bool ignoreCase, out int index)
	{
		StringComparison comparison = ignoreCase ? StringComparison.OrdinalIgnoreCase : StringComparison.Ordinal;
		int end = Math.Min(lines.Count, start + count);
		for (int i = Math.Max(start, 0); i < end; i++)
		{
			string line = trim ? lines[i].TrimStart() : lines[i];
			if (line.StartsWith(prefix, comparison))
			{
				index = i;
				return true;
			}
		}
		index = -1;
		return false;
	}
}
