using System.Collections.Generic;

/// <summary>
/// Turns C++ standard attributes into C# attributes.
/// </summary>
internal static class AttributeConverter
{
	// C++ attribute name (without a "std::" or "gnu::" prefix) and its C# attribute.
	private static readonly Dictionary<string, string> Counterparts = new()
	{
		["deprecated"] = "System.Obsolete",
		["noreturn"] = "System.Diagnostics.CodeAnalysis.DoesNotReturn",
		["noinline"] = "System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)",
		["always_inline"] = "System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.AggressiveInlining)",
	};

	/// <summary>
	/// Converts the attributes of one specifier body ("deprecated(\"use g\"), noreturn") into a
	/// C# attribute list body ("System.Obsolete(\"use g\"), System.Diagnostics.CodeAnalysis.DoesNotReturn").
	/// Attributes without a counterpart are dropped.
	/// </summary>
	public static void ConvertAttribute(ref string attribute)
	{
		List<string> converted = new();
		foreach (string part in SourceScan.SplitTopLevel(attribute, ',', false))
		{
			string text = part.Trim();
			string name = AttributeName(text, out string arguments);
			if (!Counterparts.TryGetValue(name, out string counterpart))
				continue;
			if (arguments.Length > 0 && !counterpart.EndsWith(')'))
				converted.Add(counterpart + "(" + arguments + ")");
			else
				converted.Add(counterpart);
		}
		attribute = string.Join(", ", converted);
	}

	/// <summary>
	/// True when the C++ attribute has a C# attribute it can become.
	/// </summary>
	public static bool HasCSharpCounterpart(string attribute) => Counterparts.ContainsKey(AttributeName(attribute, out _));

	private static string AttributeName(string attribute, out string arguments)
	{
		string text = attribute.Trim();
		arguments = "";
		int open = text.IndexOf('(');
		if (open > -1)
		{
			int close = SourceScan.FindClosing(text, open);
			if (close > open)
				arguments = text.Substring(open + 1, close - open - 1).Trim();
			text = text.Substring(0, open).Trim();
		}
		int scope = text.LastIndexOf("::", System.StringComparison.Ordinal);
		if (scope > -1)
			text = text.Substring(scope + 2);
		return text.Trim('_');
	}
}
