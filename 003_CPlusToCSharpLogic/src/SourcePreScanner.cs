using System;
using System.Collections.Generic;

/// <summary>
/// A forward scan over a file before the Members pass: it collects the properties the file
/// declares with "__declspec(property(get=..., put=...))" and their accessor methods, which can
/// be declared after the methods that implement them. The lines are not changed.
/// </summary>
internal static class SourcePreScanner
{
	// Accessor method name -> property name.
	private static readonly Dictionary<string, string> accessors = new Dictionary<string, string>();

	internal static void PreScan(List<string> lines)
	{
		accessors.Clear();
		foreach (string line in lines)
		{
			int declspec = line.IndexOf("__declspec", StringComparison.Ordinal);
			if (declspec == -1)
				continue;
			int property = line.IndexOf("property", declspec, StringComparison.Ordinal);
			int open = property == -1 ? -1 : line.IndexOf('(', property);
			int close = open == -1 ? -1 : CodeScanner.FindClosing(line, open);
			if (close == -1)
				continue;
			// The property name is the declarator after the declspec: "... int Count;".
			string declarator = line.Substring(close + 1).Trim().TrimEnd(';').TrimEnd(')').Trim();
			int nameStart = declarator.Length;
			while (nameStart > 0 && CodeScanner.IsIdentifierChar(declarator[nameStart - 1]))
				nameStart--;
			string propertyName = declarator.Substring(nameStart);
			if (propertyName.Length == 0)
				continue;
			foreach (string part in line.Substring(open + 1, close - open - 1).Split(','))
			{
				int equals = part.IndexOf('=');
				if (equals == -1)
					continue;
				string accessor = part.Substring(equals + 1).Trim();
				if (accessor.Length > 0)
					accessors[accessor] = propertyName;
			}
		}
	}

	/// <summary>
	/// True when the method is the get or put accessor of a declspec property of the file.
	/// </summary>
	internal static bool IsPropertyAccessor(string methodName, out string propertyName)
	{
		return accessors.TryGetValue(methodName, out propertyName);
	}
}
