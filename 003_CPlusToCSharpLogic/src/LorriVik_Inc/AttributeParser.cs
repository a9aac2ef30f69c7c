using System.Collections.Generic;

/// <summary>
/// Finds the attribute specifiers of a C++ declaration.
/// </summary>
internal static class AttributeParser
{
	/// <summary>
	/// Cuts every attribute specifier ("[[...]]", "__attribute__((...))", "alignas(...)") from
	/// declaration. specifiers holds, for each cut specifier that has a C# counterpart, its text
	/// with exactly one delimiter character left at each end ("[[nodiscard]]" gives
	/// "[nodiscard]"); specifiers C# has no attribute for are only removed.
	/// </summary>
	public static void RemoveAttributeSpecifiers(ref string declaration, out List<string> specifiers)
	{
		specifiers = new List<string>();
		int i = 0;
		while (i < declaration.Length)
		{
			int next = SourceScan.SkipLiteral(declaration, i);
			if (next != i)
			{
				i = next;
				continue;
			}
			int start = i;
			int end = -1;
			string inner = null;
			if (declaration[i] == '[' && i + 1 < declaration.Length && declaration[i + 1] == '[')
			{
				end = SourceScan.FindClosing(declaration, i);
				if (end > i + 2 && declaration[end - 1] == ']')
					inner = declaration.Substring(i + 2, end - i - 3);
			}
			else if (SourceScan.IsWordAt(declaration, i, "__attribute__".Length) && string.CompareOrdinal(declaration, i, "__attribute__", 0, "__attribute__".Length) == 0)
			{
				int open = SourceScan.SkipSpaces(declaration, i + "__attribute__".Length);
				end = open < declaration.Length && declaration[open] == '(' ? SourceScan.FindClosing(declaration, open) : -1;
				if (end > open + 2)
					inner = declaration.Substring(open + 1, end - open - 1).Trim().TrimStart('(').TrimEnd(')');
			}
			else if (SourceScan.IsWordAt(declaration, i, "alignas".Length) && string.CompareOrdinal(declaration, i, "alignas", 0, "alignas".Length) == 0)
			{
				int open = SourceScan.SkipSpaces(declaration, i + "alignas".Length);
				end = open < declaration.Length && declaration[open] == '(' ? SourceScan.FindClosing(declaration, open) : -1;
				inner = "";
			}
			if (end < 0 || inner == null)
			{
				i++;
				continue;
			}
			// The "using ns:" prefix of an attribute list names the namespace of every attribute.
			string attributes = inner.Trim();
			if (attributes.StartsWith("using "))
				attributes = attributes.Substring(attributes.IndexOf(':') + 1).Trim();
			List<string> kept = new();
			foreach (string attribute in SourceScan.SplitTopLevel(attributes, ',', false))
			{
				if (AttributeConverter.HasCSharpCounterpart(attribute.Trim()))
					kept.Add(attribute.Trim());
			}
			if (kept.Count > 0)
				specifiers.Add("[" + string.Join(", ", kept) + "]");
			int removeEnd = end + 1;
			while (removeEnd < declaration.Length && declaration[removeEnd] == ' ')
				removeEnd++;
			declaration = declaration.Remove(start, removeEnd - start);
			i = start;
		}
	}
}
