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
	// The accessor methods named by "get=".
	private static readonly HashSet<string> getters = new HashSet<string>();

	internal static void PreScan(List<string> lines)
	{
		accessors.Clear();
		getters.Clear();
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
				{
					accessors[accessor] = propertyName;
					if (part.Substring(0, equals).Trim() == "get")
						getters.Add(accessor);
				}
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

	/// <summary>
	/// As IsPropertyAccessor; isGetter tells whether the property names the method with "get="
	/// (otherwise with "put=").
	/// </summary>
	internal static bool IsPropertyAccessor(string methodName, out string propertyName, out bool isGetter)
	{
		isGetter = getters.Contains(methodName);
		return accessors.TryGetValue(methodName, out propertyName);
	}

	/// <summary>
	/// True for the declaration line of a declspec property ("int __declspec(property(get=g,
	/// put=p)) Size;"). C# has no such line: the property is written where its first accessor
	/// method is defined.
	/// </summary>
	internal static bool IsPropertyDeclaration(string line)
	{
		string s = line.Replace(" ", "");
		return s.Contains("__declspec(property(") && s.EndsWith(";");
	}
}
