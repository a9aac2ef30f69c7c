using System;
using System.Collections.Generic;
using System.Text;

/// <summary>
/// Pointer and array uses that C# writes without pointers: dereferences of arrays and of
/// reference-type objects, address-of, and array allocations. It also indexes where each
/// identifier occurs in the statement, for the member rewrites that follow.
/// </summary>
internal static class PointerArrayConversion
{
	/// <summary>
	/// Fills identifierUsage with every identifier of the statement and the indexes where it
	/// occurs (literals and comments excluded). The previous statement's entries are removed.
	/// </summary>
	public static void IndexIdentifiers(ref string line, Dictionary<string, List<int>> identifierUsage)
	{
		identifierUsage.Clear();
		int i = 0;
		while ((i = CodeScan.NextIdentifier(line, i, out int end)) > -1)
		{
			string word = line.Substring(i, end - i);
			if (!identifierUsage.TryGetValue(word, out List<int>? positions))
			{
				positions = new List<int>();
				identifierUsage[word] = positions;
			}
			positions.Add(i);
			i = end;
		}
	}

	/// <summary>
	/// Dereferences of an object that C# refers to directly: "(*name)" and a unary "*name"
	/// become "name" (used for "this").
	/// </summary>
	public static void RemoveDereference(ref string line, string name)
	{
		// "(*name)" loses its parentheses unless they are a call's ("f(*name)").
		int group = 0;
		while ((group = line.IndexOf("(*" + name + ")", group, StringComparison.Ordinal)) > -1)
		{
			int before = group - 1;
			while (before >= 0 && line[before] == ' ')
				before--;
			if (before >= 0 && (CodeScan.IsIdentifierChar(line[before]) || line[before] == ')' || line[before] == ']' || line[before] == '>'))
				group++;
			else
				line = line.Substring(0, group) + name + line.Substring(group + name.Length + 3);
		}
		int index = 0;
		while ((index = CodeScan.IndexOfWord(line, name, index)) > -1)
		{
			int star = index - 1;
			while (star >= 0 && line[star] == ' ')
				star--;
			if (star >= 0 && line[star] == '*' && CodeScan.IsUnaryAt(line, star))
			{
				line = line.Remove(star, index - star);
				index = star;
			}
			index += name.Length;
		}
	}

	/// <summary>
	/// Adds to names the parameters of a converted C# method header that are passed by reference
	/// ("ref int r", "out", "in") and no longer have a pointer type: C++ reached their value
	/// through "*name", which C# writes as the name itself.
	/// </summary>
	public static void CollectByReferenceParameters(string header, ICollection<string> names)
	{
		int open = header.IndexOf('(');
		// "operator ()(...)": the parameters are in the second group.
		if (open > -1 && header.Substring(0, open).TrimEnd().EndsWith("operator", StringComparison.Ordinal) && CodeScan.SkipSpaces(header, open + 1) < header.Length && header[CodeScan.SkipSpaces(header, open + 1)] == ')')
			open = header.IndexOf('(', CodeScan.SkipSpaces(header, open + 1));
		int close = open > -1 ? CodeScan.FindClosing(header, open) : -1;
		if (close == -1)
			return;
		string list = header.Substring(open + 1, close - open - 1);
		int depth = 0, partStart = 0;
		for (int i = 0; i <= list.Length; i++)
		{
			char c = i < list.Length ? list[i] : ',';
			if (c == '(' || c == '<' || c == '[')
				depth++;
			else if (c == ')' || c == '>' || c == ']')
				depth--;
			else if (c == ',' && depth <= 0)
			{
				string part = list.Substring(partStart, i - partStart).Trim();
				partStart = i + 1;
				int equals = part.IndexOf('=');
				if (equals > -1)
					part = part.Substring(0, equals).TrimEnd();
				if (!(part.StartsWith("ref ", StringComparison.Ordinal) || part.StartsWith("out ", StringComparison.Ordinal) || part.StartsWith("in ", StringComparison.Ordinal)) || part.IndexOf('*') > -1)
					continue;
				int nameStart = part.Length;
				while (nameStart > 0 && CodeScan.IsIdentifierChar(part[nameStart - 1]))
					nameStart--;
				if (nameStart < part.Length && !char.IsDigit(part[nameStart]))
					names.Add(part.Substring(nameStart));
			}
		}
	}

	/// <summary>
	/// True when the statement initialises name with an array: "name = new T[n]" (a "()" value
	/// initialiser after the size is dropped, C# arrays start zeroed), "name = {...}" or, for
	/// strings and arrays (isStringOrArray), a string literal.
	/// </summary>
	public static bool IsArrayInitialization(ref string code, string name, bool isStringOrArray, ref int start, ref int end)
	{
		int equals = CodeScan.SkipSpaces(code, end);
		if (equals >= code.Length || code[equals] != '=' || (equals + 1 < code.Length && code[equals + 1] == '='))
			return false;
		int valueStart = CodeScan.SkipSpaces(code, equals + 1);
		if (valueStart >= code.Length)
			return false;
		string value = code.Substring(valueStart);

		if (value.StartsWith("new ", StringComparison.Ordinal))
		{
			int bracket = value.IndexOf('[');
			int paren = value.IndexOf('(');
			if (bracket == -1 || (paren > -1 && paren < bracket))
				return false;
			int close = CodeScan.FindClosing(value, bracket);
			if (close > -1 && close + 2 < value.Length && value[close + 1] == '(' && value[close + 2] == ')')
				code = code.Substring(0, valueStart) + value.Substring(0, close + 1) + value.Substring(close + 3);
			return true;
		}
		if (value.StartsWith('{'))
			return true;
		return isStringOrArray && value.StartsWith('"');
	}

	/// <summary>
	/// Array variable uses through pointer syntax: "*name" is its first element "name[0]" and
	/// "*(name + i)" its element "name[i]".
	/// </summary>
	public static void ConvertArrayPointerUse(ref string code, string name, ref int start, ref int end)
	{
		TypeHandlerConversion.ConvertPointerElementAccess(ref code, name, ref start, ref end);
	}

	/// <summary>
	/// Address-of and dereference of an object C# handles by reference: "&amp;name" and "(*name)"
	/// become "name". An "&amp;name[i]" keeps its address-of as an element reference is meant.
	/// </summary>
	public static void RemoveAddressOfAndDereference(ref string code, string name, ref int start, ref int end)
	{
		if (start < 0 || end > code.Length)
			return;
		int before = start - 1;
		while (before >= 0 && code[before] == ' ')
			before--;
		if (before < 0)
			return;
		int after = CodeScan.SkipSpaces(code, end);
		if (code[before] == '&' && CodeScan.IsUnaryAt(code, before) && (before == 0 || code[before - 1] != '&') && !(after < code.Length && code[after] == '['))
		{
			code = code.Remove(before, start - before);
			int shift = start - before;
			start -= shift;
			end -= shift;
			return;
		}
		if (code[before] == '*' && CodeScan.IsUnaryAt(code, before))
		{
			int open = before - 1;
			while (open >= 0 && code[open] == ' ')
				open--;
			if (open >= 0 && code[open] == '(' && after < code.Length && code[after] == ')')
			{
				code = code.Substring(0, open) + name + code.Substring(after + 1);
				start = open;
				end = open + name.Length;
			}
		}
	}

	/// <summary>
	/// Pointer forms of plain statements and fields that C# writes without pointers: the address
	/// of an array's first element "&amp;a[0]" is the array "a", and "&amp;*p" is "p".
	/// </summary>
	public static void SimplifyAddressOf(ref string line)
	{
		StringBuilder result = null;
		int copied = 0;
		for (int i = 0; i < line.Length; i++)
		{
			char c = line[i];
			if (c == '"' || c == '\'')
			{
				i = CodeScan.SkipLiteral(line, i);
				continue;
			}
			if (c != '&' || (i + 1 < line.Length && line[i + 1] == '&') || (i > 0 && line[i - 1] == '&') || !CodeScan.IsUnaryAt(line, i))
				continue;
			int operand = CodeScan.SkipSpaces(line, i + 1);
			if (operand < line.Length && line[operand] == '*')
			{
				result ??= new StringBuilder(line.Length);
				result.Append(line, copied, i - copied);
				copied = CodeScan.SkipSpaces(line, operand + 1);
				continue;
			}
			int nameEnd = operand;
			while (nameEnd < line.Length && (CodeScan.IsIdentifierChar(line[nameEnd]) || line[nameEnd] == '.'))
				nameEnd++;
			if (nameEnd > operand && string.CompareOrdinal(line, nameEnd, "[0]", 0, 3) == 0 && (nameEnd + 3 >= line.Length || line[nameEnd + 3] != '['))
			{
				result ??= new StringBuilder(line.Length);
				result.Append(line, copied, i - copied);
				result.Append(line, operand, nameEnd - operand);
				copied = nameEnd + 3;
				i = copied - 1;
			}
		}
		if (result != null)
		{
			result.Append(line, copied, line.Length - copied);
			line = result.ToString();
		}
	}
}
