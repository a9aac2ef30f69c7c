using System;
using System.Collections.Generic;

/// <summary>
/// Rewrites the header line of a class, struct, union or enum into its C# form: C++-only
/// modifiers are removed, the access modifier and generic parameter list are added and the base
/// list is taken apart.
/// </summary>
internal static class TypeHeaderConverter
{
	// Modifiers C# has no use for that may stand before or after the type keyword.
	private static readonly string[] GroupModifiers = { "alignas", "__declspec", "_declspec", "__attribute__" };
	private static readonly string[] WordModifiers = { "export", "typedef", "inline", "constexpr", "__gc", "__nogc", "__value", "__interface" };

	/// <summary>
	/// Removes the C++-only modifiers from the header: attribute groups ("[[...]]",
	/// "alignas(...)", "__declspec(...)"), words such as "export" and an export macro between the
	/// keyword and the type name ("class DLL_API Widget"). hadUnconvertedModifiers is true when
	/// something other than "export" was removed, so the caller can add a note.
	/// </summary>
	public static void ConvertTypeHeader(ref string line, string typeKeyword, string typeName, out bool hadUnconvertedModifiers)
	{
		hadUnconvertedModifiers = false;
		string indent = line.Substring(0, line.Length - line.TrimStart().Length);
		string s = line.Trim();

		// [[attribute]] groups.
		int open;
		while ((open = s.IndexOf("[[", StringComparison.Ordinal)) > -1)
		{
			int close = s.IndexOf("]]", open, StringComparison.Ordinal);
			if (close == -1)
				break;
			s = (s.Substring(0, open) + s.Substring(close + 2)).Trim();
			hadUnconvertedModifiers = true;
		}

		foreach (string modifier in GroupModifiers)
		{
			int index;
			while ((index = Identifiers.IndexOfWholeWord(s, modifier, 0)) > -1)
			{
				int paren = s.IndexOf('(', index + modifier.Length);
				if (paren == -1 || s.Substring(index + modifier.Length, paren - index - modifier.Length).Trim().Length > 0)
					break;
				int close = FindClosing(s, paren);
				if (close == -1)
					break;
				s = (s.Substring(0, index) + s.Substring(close + 1)).Trim();
				hadUnconvertedModifiers = true;
			}
		}

		foreach (string modifier in WordModifiers)
		{
			int index = Identifiers.IndexOfWholeWord(s, modifier, 0);
			int keywordIndex = typeKeyword.Length > 0 ? Identifiers.IndexOfWholeWord(s, typeKeyword, 0) : -1;
			if (index > -1 && (keywordIndex == -1 || index < keywordIndex))
			{
				s = (s.Substring(0, index) + s.Substring(index + modifier.Length)).Trim();
				if (modifier != "export")
					hadUnconvertedModifiers = true;
			}
		}

		// An upper-case macro between the keyword and the name ("class DLL_API Widget").
		if (typeKeyword.Length > 0 && typeName.Length > 0)
		{
			int keywordIndex = Identifiers.IndexOfWholeWord(s, typeKeyword, 0);
			int nameIndex = keywordIndex > -1 ? Identifiers.IndexOfWholeWord(s, typeName, keywordIndex + typeKeyword.Length) : -1;
			if (keywordIndex > -1 && nameIndex > -1)
			{
				string between = s.Substring(keywordIndex + typeKeyword.Length, nameIndex - keywordIndex - typeKeyword.Length).Trim();
				if (between.Length > 0 && between != "class" && between != "struct" && between == between.ToUpperInvariant())
				{
					s = s.Substring(0, keywordIndex + typeKeyword.Length) + " " + s.Substring(nameIndex);
					hadUnconvertedModifiers = true;
				}
			}
		}

		line = indent + CollapseSpaces(s);
	}


	/// <summary>
	/// Takes the base list (": public A, private B&lt;int&gt;") off the header and adds one entry per
	/// base to baseTypes. inheritance is the access of the first base (structs inherit publicly
	/// by default, classes privately).
	/// </summary>
	public static void ParseBaseTypes(ref string line, bool isStruct, List<BaseTypeInfo> baseTypes, out InheritanceKind inheritance)
	{
		inheritance = InheritanceKind.NotApplicable;
		int colon = IndexOfBaseColon(line);
		if (colon == -1)
			return;

		string bases = line.Substring(colon + 1);
		string tail = "";
		int brace = bases.IndexOf('{');
		if (brace > -1)
		{
			tail = bases.Substring(brace);
			bases = bases.Substring(0, brace);
		}
		line = line.Substring(0, colon).TrimEnd() + (tail.Length > 0 ? " " + tail : "");

		bool first = true;
		foreach (string part in SplitTopLevel(bases, ','))
		{
			string text = part.Trim();
			if (text.Length == 0)
				continue;

			InheritanceKind access = isStruct ? InheritanceKind.PublicInheritance : InheritanceKind.PrivateInheritance;
			bool changed = true;
			while (changed)
			{
				changed = false;
				foreach (string word in new[] { "public", "protected", "private", "virtual" })
				{
					if (MultiLineStatementLogic.StartsWithWord(text, word))
					{
						if (word == "public")
							access = InheritanceKind.PublicInheritance;
						else if (word == "protected")
							access = InheritanceKind.ProtectedInheritance;
						else if (word == "private")
							access = InheritanceKind.PrivateInheritance;
						text = text.Substring(word.Length).TrimStart();
						changed = true;
					}
				}
			}
			if (first)
			{
				inheritance = access;
				first = false;
			}

			// A pack expansion ("Bases...") has no C# form.
			text = text.TrimEnd('.').Trim();
			if (text.StartsWith("::"))
				text = text.Substring(2);

			string qualifiedName = text;
			string templateArguments = "";
			int angle = text.IndexOf('<');
			if (angle > -1)
			{
				qualifiedName = text.Substring(0, angle).Trim();
				templateArguments = text.Substring(angle).Trim();
			}
			int arity = templateArguments.Length > 2 ? SplitTopLevel(templateArguments.Substring(1, templateArguments.Length - 2), ',').Count : 0;
			string fullName = qualifiedName.Replace("::", ".");
			if (fullName.StartsWith("std."))
				fullName = fullName.Substring(4);

			baseTypes.Add(new BaseTypeInfo(qualifiedName, fullName, templateArguments.Replace("::", "."), arity));
		}
	}


	/// <summary>
	/// Puts the access modifier in front of a header that has none: the access in effect in the
	/// enclosing type for a nested type, "public" for a top-level one. For a partial
	/// specialisation of a template ("class Foo&lt;T*&gt;") the argument list after the name is
	/// removed, since the generic parameter list is appended later.
	/// </summary>
	public static void AddTypeAccessModifier(ref string line, string typeName, int templateParameterCount, string typeKeyword, bool hasAccessModifier, string defaultAccess, bool isNestedType)
	{
		string indent = line.Substring(0, line.Length - line.TrimStart().Length);
		string s = line.Trim();

		if (templateParameterCount > 0 && typeName.Length > 0)
		{
			int nameIndex = Identifiers.IndexOfWholeWord(s, typeName, 0);
			if (nameIndex > -1)
			{
				int after = nameIndex + typeName.Length;
				while (after < s.Length && s[after] == ' ')
					after++;
				if (after < s.Length && s[after] == '<')
				{
					int close = FindClosing(s, after);
					if (close > -1)
						s = s.Substring(0, nameIndex + typeName.Length) + s.Substring(close + 1);
				}
			}
		}

		if (!hasAccessModifier)
		{
			string access = isNestedType && defaultAccess.Length > 0 ? defaultAccess : "public";
			s = access + " " + s;
		}

		line = indent + s;
	}

	/// <summary>
	/// Puts "abstract" before the class keyword of a type that declares pure virtual methods, as
	/// C# requires (C++ has no such keyword; the pure virtual members make the type abstract). A
	/// header that already carries it is left alone.
	/// </summary>
	public static void AddAbstractModifier(ref string line, string typeName, int templateParameterCount)
	{
		if (typeName.Length == 0 || Identifiers.IndexOfWholeWord(line, "abstract", 0) > -1)
			return;
		UserCode typeInfo = AppData.Instance.ResolveClass(typeName, templateParameterCount);
		if (typeInfo == null || !typeInfo.HasAbstractMethods)
			return;
		int keywordIndex = Identifiers.IndexOfWholeWord(line, "class", 0);
		if (keywordIndex > -1)
			line = line.Insert(keywordIndex, "abstract ");
	}

	/// <summary>
	/// Drops the C++/CLI class prefixes: "ref class" and "value class" become "class", and
	/// "interface class" / "interface struct" become "interface".
	/// </summary>
	public static void RemoveManagedClassPrefix(ref string line)
	{
		foreach (string prefix in new[] { "ref", "value" })
		{
			foreach (string keyword in new[] { "class", "struct" })
			{
				int index = Identifiers.IndexOfWholeWord(line, prefix + " " + keyword, 0);
				if (index > -1)
					line = line.Remove(index, prefix.Length + 1);
			}
		}
		foreach (string keyword in new[] { "class", "struct" })
		{
			int index = Identifiers.IndexOfWholeWord(line, "interface " + keyword, 0);
			if (index > -1)
				line = line.Remove(index + "interface".Length, keyword.Length + 1);
		}
	}

	/// <summary>
	/// A forward declaration ("class X;") has no C# form: the line is dropped, together with a
	/// blank line right after it, so no gap is left. lineReplaced is true when the line is done.
	/// </summary>
	public static void RemoveForwardDeclaration(ref string line, List<string> lines, int lineIndex, string namespaceName, out bool lineReplaced)
	{
		lineReplaced = false;
		if (!line.TrimEnd().EndsWith(';'))
			return;

		line = "";
		lineReplaced = true;

		if (lineIndex + 1 < lines.Count && string.IsNullOrWhiteSpace(lines[lineIndex + 1]) && (lineIndex == 0 || string.IsNullOrWhiteSpace(lines[lineIndex - 1])))
			lines[lineIndex + 1] = "ignore";
	}

	// Helpers.

	private static string CollapseSpaces(string text)
	{
		while (text.Contains("  "))
			text = text.Replace("  ", " ");
		return text;
	}

	/// <summary>
	/// Index of the single ':' that starts the base list, skipping "::" and bracketed text.
	/// </summary>
	private static int IndexOfBaseColon(string line)
	{
		int depth = 0;
		for (int i = 0; i < line.Length; i++)
		{
			char c = line[i];
			if (c == '<' || c == '(' || c == '[')
				depth++;
			else if (c == '>' || c == ')' || c == ']')
				depth--;
			else if (c == '{')
				return -1;
			else if (c == ':' && depth == 0)
			{
				if (i + 1 < line.Length && line[i + 1] == ':')
				{
					i++;
					continue;
				}
				return i;
			}
		}
		return -1;
	}

	private static int FindClosing(string text, int open)
	{
		char opening = text[open];
		char closing = opening switch { '(' => ')', '<' => '>', '[' => ']', '{' => '}', _ => '\0' };
		int depth = 0;
		for (int i = open; i < text.Length; i++)
		{
			if (text[i] == opening)
				depth++;
			else if (text[i] == closing && --depth == 0)
				return i;
		}
		return -1;
	}

	private static List<string> SplitTopLevel(string text, char separator)
	{
		List<string> parts = new List<string>();
		int depth = 0;
		int start = 0;
		for (int i = 0; i < text.Length; i++)
		{
			char c = text[i];
			if (c == '<' || c == '(' || c == '[')
				depth++;
			else if (c == '>' || c == ')' || c == ']')
				depth--;
			else if (c == separator && depth == 0)
			{
				parts.Add(text.Substring(start, i - start));
				start = i + 1;
			}
		}
		parts.Add(text.Substring(start));
		return parts;
	}
}
