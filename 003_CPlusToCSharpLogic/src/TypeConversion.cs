using System.Collections.Generic;

/// <summary>
/// Final-pass fallback for C++ type spellings the main pass left in a code line.
/// </summary>
internal static class TypeConversion
{
	// Longest spellings first, so "unsigned long long" is not taken as "unsigned long".
	private static readonly KeyValuePair<string, string>[] typeNames =
	{
		new("unsigned long long int", "ulong"),
		new("unsigned long long", "ulong"),
		new("long long unsigned", "ulong"),
		new("unsigned long int", "uint"),
		new("unsigned short int", "ushort"),
		new("long long int", "long"),
		new("unsigned long", "uint"),
		new("unsigned short", "ushort"),
		new("unsigned char", "byte"),
		new("unsigned int", "uint"),
		new("unsigned __int64", "ulong"),
		new("signed char", "sbyte"),
		new("signed int", "int"),
		new("short int", "short"),
		new("long double", "double"),
		new("long long", "long"),
		new("long int", "int"),
		new("std::wstring", "string"),
		new("std::string", "string"),
		new("wchar_t", "char"),
		new("char16_t", "char"),
		new("__int64", "long"),
		new("int64_t", "long"),
		new("uint64_t", "ulong"),
		new("int32_t", "int"),
		new("uint32_t", "uint"),
		new("int16_t", "short"),
		new("uint16_t", "ushort"),
		new("int8_t", "sbyte"),
		new("uint8_t", "byte"),
		new("size_t", "uint"),
	};

	/// <summary>
	/// Writes the remaining multi-word and fixed-width C++ type names as C# types ("unsigned int"
	/// becomes uint, "std::string" string, "int64_t" long). Literals are left alone.
	/// </summary>
	internal static void ConvertTypes(ref string line)
	{
		if (line.Trim().StartsWith("#"))
			return;
		line = FinalPassText.EditCode(line, ConvertCode);
	}

	private static string ConvertCode(string code)
	{
		foreach (KeyValuePair<string, string> typeName in typeNames)
		{
			if (code.IndexOf(typeName.Key.Substring(0, typeName.Key.IndexOf(' ') > 0 ? typeName.Key.IndexOf(' ') : typeName.Key.Length), System.StringComparison.Ordinal) == -1)
				continue;
			code = ReplaceSpelling(code, typeName.Key, typeName.Value);
		}
		return code;
	}

	/// <summary>
	/// Replaces the spelling as whole words, with any run of spaces between its words.
	/// </summary>
	private static string ReplaceSpelling(string code, string spelling, string replacement)
	{
		string[] words = spelling.Split(' ');
		int index = 0;
		while (index < code.Length)
		{
			int start = CodeScanner.IndexOfWord(code, words[0], index);
			if (start == -1)
				break;
			// "std::string" must not be part of a longer qualified name.
			if (start > 0 && (code[start - 1] == '.' || (code[start - 1] == ':' && !words[0].Contains(':'))))
			{
				index = start + words[0].Length;
				continue;
			}
			int end = start + words[0].Length;
			bool matched = true;
			for (int word = 1; word < words.Length && matched; word++)
			{
				int next = end;
				while (next < code.Length && code[next] == ' ')
					next++;
				if (next == end || string.CompareOrdinal(code, next, words[word], 0, words[word].Length) != 0 || (next + words[word].Length < code.Length && CodeScanner.IsIdentifierChar(code[next + words[word].Length])))
					matched = false;
				else
					end = next + words[word].Length;
			}
			if (!matched)
			{
				index = start + words[0].Length;
				continue;
			}
			code = code.Substring(0, start) + replacement + code.Substring(end);
			index = start + replacement.Length;
		}
		return code;
	}
}
