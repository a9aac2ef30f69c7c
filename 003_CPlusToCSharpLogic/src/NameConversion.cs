using System;
using System.Collections.Generic;
using System.Text;

/// <summary>
/// Renames user identifiers to the naming convention chosen in the options (Mode) and remembers
/// every rename, so later lines can use the new names. The Convert methods return the new name,
/// or "" when the name stays as it is (renaming off, an external name, or no change).
/// </summary>
internal static class NameConversion
{
	// Original name -> new name, for every rename handed out so far in this conversion.
	private static readonly Dictionary<string, string> renames = new Dictionary<string, string>();

	/// <summary>
	/// The naming convention applied to user names; None (the default) turns renaming off.
	/// </summary>
	public static NamingConvention Mode { get; set; } = NamingConvention.None;


	/// <summary>
	/// Forgets the renames of the previous conversion.
	/// </summary>
	public static void Reset()
	{
		renames.Clear();
	}

	/// <summary>
	/// New name of a global variable; external names (declared in code that is not converted)
	/// are kept.
	/// </summary>
	public static string ConvertGlobalName(string name, bool isExternal) => isExternal ? "" : Rename(name, Mode);

	/// <summary>
	/// New name of a class member; external names are kept. Static and instance members follow
	/// the same convention.
	/// </summary>
	public static string ConvertMemberName(string name, bool isExternal, bool isStatic) => isExternal ? "" : Rename(name, Mode);

	/// <summary>
	/// New name of a function. Operators, destructors and "main" are never renamed.
	/// </summary>
	public static string ConvertFunctionName(string name, bool isStatic)
	{
		if (name.StartsWith("operator", StringComparison.Ordinal) || name.StartsWith('~') || name == "main" || name == "Main")
			return "";
		return Rename(name, Mode);
	}

	/// <summary>
	/// True when the enum member gets a new name (newName); otherwise newName is "".
	/// </summary>
	public static bool ConvertEnumMemberName(string name, out string newName)
	{
		newName = Rename(name, Mode);
		return newName.Length > 0;
	}


	/// <summary>
	/// True when a rename was recorded for the type, enum or method name; newName is the name to
	/// write instead.
	/// </summary>
	public static bool TryGetNewName(string name, out string newName)
	{
		if (name.Length > 0 && renames.TryGetValue(name, out string? renamed))
		{
			newName = renamed;
			return true;
		}
		newName = "";
		return false;
	}

	/// <summary>
	/// Writes the recorded new names into a converted statement: every whole-word use of a renamed
	/// identifier outside string and character literals.
	/// </summary>
	public static void ApplyRenames(ref string line)
	{
		if (renames.Count == 0 || line.Length == 0)
			return;

		StringBuilder result = new StringBuilder(line.Length);
		int i = 0;
		while (i < line.Length)
		{
			char c = line[i];
			if (c == '"' || c == '\'')
			{
				int end = CodeScan.SkipLiteral(line, i);
				result.Append(line, i, end - i + 1);
				i = end + 1;
				continue;
			}
			if (c == '/' && i + 1 < line.Length && line[i + 1] == '/')
			{
				result.Append(line, i, line.Length - i);
				break;
			}
			if (char.IsLetter(c) || c == '_')
			{
				int end = i;
				while (end < line.Length && (char.IsLetterOrDigit(line[end]) || line[end] == '_'))
					end++;
				string word = line.Substring(i, end - i);
				result.Append(renames.TryGetValue(word, out string? renamed) ? renamed : word);
				i = end;
				continue;
			}
			if (char.IsDigit(c))
			{
				// Numbers with letter suffixes ("10UL", "0x1F") are not identifiers.
				int end = i;
				while (end < line.Length && (char.IsLetterOrDigit(line[end]) || line[end] == '_' || line[end] == '.'))
					end++;
				result.Append(line, i, end - i);
				i = end;
				continue;
			}
			result.Append(c);
			i++;
		}
		line = result.ToString();
	}

	/// <summary>
	/// The name in the given convention, recorded as a rename; "" when it would not change.
	/// </summary>
	private static string Rename(string name, NamingConvention convention)
	{
		if (convention == NamingConvention.None || name.Length == 0)
			return "";
		if (renames.TryGetValue(name, out string? known))
			return known;

		List<string> words = SplitWords(name);
		if (words.Count == 0)
			return "";

		string converted;
		switch (convention)
		{
			case NamingConvention.LowerCamelCase:
				converted = words[0].ToLowerInvariant() + JoinCapitalized(words, 1);
				break;
			case NamingConvention.UpperCamelCase:
				converted = JoinCapitalized(words, 0);
				break;
			case NamingConvention.SnakeCase:
				converted = string.Join("_", words).ToLowerInvariant();
				break;
			case NamingConvention.AllCaps:
				converted = string.Join("_", words).ToUpperInvariant();
				break;
			default:
				return "";
		}

		// Leading underscores of private-member conventions are kept.
		int underscores = 0;
		while (underscores < name.Length && name[underscores] == '_')
			underscores++;
		converted = name.Substring(0, underscores) + converted;

		if (converted == name || converted.Length == 0 || char.IsDigit(converted[underscores < converted.Length ? underscores : 0]))
			return "";

		renames[name] = converted;
		return converted;
	}

	/// <summary>
	/// Splits "m_itemCount", "ItemCount" or "ITEM_COUNT" into its words.
	/// </summary>
	private static List<string> SplitWords(string name)
	{
		List<string> words = new List<string>();
		StringBuilder word = new StringBuilder();
		for (int i = 0; i < name.Length; i++)
		{
			char c = name[i];
			if (c == '_')
			{
				if (word.Length > 0)
				{
					words.Add(word.ToString());
					word.Clear();
				}
				continue;
			}
			bool boundary = word.Length > 0 && char.IsUpper(c) &&
				(char.IsLower(name[i - 1]) || char.IsDigit(name[i - 1]) || (i + 1 < name.Length && char.IsLower(name[i + 1]) && char.IsUpper(name[i - 1])));
			if (boundary)
			{
				words.Add(word.ToString());
				word.Clear();
			}
			word.Append(c);
		}
		if (word.Length > 0)
			words.Add(word.ToString());
		return words;
	}

	private static string JoinCapitalized(List<string> words, int start)
	{
		StringBuilder result = new StringBuilder();
		for (int i = start; i < words.Count; i++)
		{
			string w = words[i].ToLowerInvariant();
			result.Append(char.ToUpperInvariant(w[0]));
			result.Append(w, 1, w.Length - 1);
		}
		return result.ToString();
	}
}
