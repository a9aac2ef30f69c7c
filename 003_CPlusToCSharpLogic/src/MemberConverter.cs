using System.Collections.Generic;
using System.Text;

/// <summary>
/// Member-level decisions of the method header conversion: which types are C# value-type
/// structs, and the properties built from accessor methods.
/// </summary>
internal static class MemberConverter
{
	// .NET structs that C++ types are converted to; C++ structs themselves become classes.
	private static readonly HashSet<string> ValueStructNames = new()
	{
		"System.DateTime", "DateTime", "System.TimeSpan", "TimeSpan", "System.Guid", "Guid", "System.Decimal", "decimal",
		"System.Numerics.Complex", "Complex", "std::complex", "complex", "System.Drawing.Point", "System.Drawing.Size",
		"System.Drawing.Rectangle", "System.Drawing.PointF", "System.Drawing.SizeF", "System.Drawing.RectangleF",
		"System.Collections.Generic.KeyValuePair", "KeyValuePair", "System.ValueTuple", "ValueTuple", "std::chrono::duration", "System.IntPtr", "System.UIntPtr"
	};

	/// <summary>
	/// True when typeName (template arguments and const words ignored) is a value-type struct in
	/// C#. C++ structs are converted to classes, so only the .NET structs that C++ types map to
	/// qualify.
	/// </summary>
	public static bool IsStructType(string typeName)
	{
		string name = typeName.Replace("const ", "").Trim().TrimEnd('&', '*', ' ');
		int angle = name.IndexOf('<');
		if (angle > -1)
			name = name.Substring(0, angle).TrimEnd();
		return ValueStructNames.Contains(name);
	}

	/// <summary>
	/// Completes the property propertyName whose get accessor ConvertAccessorBody has just closed
	/// at closingBraceIndex: the matching setter method defined further down (named in the
	/// property's __declspec(property(...)) line, or set_/put_ plus the name) is folded in as the
	/// set accessor, its parameter becoming value, and its method lines are removed.
	/// </summary>
	public static void AddGetterProperty(List<string> lines, string propertyName, string typeName, int closingBraceIndex, string symbols, string className, StringBuilder declarationBlock)
	{
		FoldOtherAccessor(lines, propertyName, closingBraceIndex, true);
	}

	/// <summary>
	/// As AddGetterProperty, for a property whose set accessor came first: a getter defined
	/// further down is folded in as the get accessor.
	/// </summary>
	public static void AddSetterProperty(List<string> lines, string propertyName, string typeName, int closingBraceIndex, string symbols, string className, StringBuilder declarationBlock)
	{
		FoldOtherAccessor(lines, propertyName, closingBraceIndex, false);
	}

	private static void FoldOtherAccessor(List<string> lines, string propertyName, int closingBraceIndex, bool hasGetter)
	{
		if (closingBraceIndex < 0 || closingBraceIndex >= lines.Count)
			return;
		List<string> candidates = AccessorNames(lines, propertyName, hasGetter ? "put" : "get");
		if (!hasGetter)
			candidates.AddRange(new[] { "get_" + propertyName, "Get" + propertyName, "get" + propertyName });
		else
			candidates.AddRange(new[] { "set_" + propertyName, "put_" + propertyName, "Set" + propertyName, "set" + propertyName, "put" + propertyName });
		foreach (string methodName in candidates)
		{
			if (!FindMethodBody(lines, methodName, closingBraceIndex + 1, out int headerIndex, out int openIndex, out int closeIndex))
				continue;
			string header = string.Join(" ", lines.GetRange(headerIndex, openIndex - headerIndex + 1));
			IReadOnlyList<string> parameterNames = DeclarationParser.GetParameterNames(header.Substring(0, System.Math.Max(header.IndexOf('{'), 0)));
			// A getter has no parameter and a setter exactly one; anything else is an overload.
			if (hasGetter ? parameterNames.Count != 1 : parameterNames.Count != 0)
				continue;
			List<string> body = BodyLines(lines, openIndex, closeIndex);
			string accessorPad = AccessorIndentation(lines, closingBraceIndex);
			List<string> accessor = new() { accessorPad + (hasGetter ? Keywords.SetAccessor : Keywords.GetAccessor), accessorPad + "{" };
			foreach (string bodyLine in body)
			{
				string converted = Layout.OutputLayout.Indent + bodyLine;
				if (hasGetter && parameterNames[0].Length > 0)
					converted = SourceScan.ReplaceWord(converted, parameterNames[0], Keywords.Value);
				accessor.Add(converted);
			}
			accessor.Add(accessorPad + "}");
			lines.RemoveRange(headerIndex, closeIndex - headerIndex + 1);
			lines.InsertRange(closingBraceIndex + 1, accessor);
			return;
		}
	}

	/// <summary>
	/// The accessor method named by "get = name" or "put = name" in a property declaration line
	/// that mentions propertyName.
	/// </summary>
	private static List<string> AccessorNames(List<string> lines, string propertyName, string accessor)
	{
		List<string> names = new();
		foreach (string line in lines)
		{
			int property = line.IndexOf("property", System.StringComparison.Ordinal);
			if (property < 0 || SourceScan.IndexOfWord(line, propertyName, 0) < 0)
				continue;
			int key = SourceScan.IndexOfWord(line, accessor, property);
			if (key < 0)
				continue;
			int equals = SourceScan.SkipSpaces(line, key + accessor.Length);
			if (equals < line.Length && line[equals] == '=')
			{
				string name = SourceScan.IdentifierAfter(line, equals + 1, out _);
				if (name.Length > 0 && !names.Contains(name))
					names.Add(name);
			}
		}
		return names;
	}

	/// <summary>
	/// Finds the definition of methodName at or after start: its header line, the line of its
	/// opening brace and the line of the matching closing brace.
	/// </summary>
	private static bool FindMethodBody(List<string> lines, string methodName, int start, out int headerIndex, out int openIndex, out int closeIndex)
	{
		headerIndex = openIndex = closeIndex = -1;
		for (int i = start; i < lines.Count; i++)
		{
			int nameIndex = SourceScan.IndexOfWord(lines[i], methodName, 0);
			if (nameIndex < 0)
				continue;
			int paren = SourceScan.SkipSpaces(lines[i], nameIndex + methodName.Length);
			if (paren >= lines[i].Length || lines[i][paren] != '(' || lines[i].TrimEnd().EndsWith(';'))
				continue;
			// The opening brace is on the header line or on one of the next lines.
			for (int j = i; j < lines.Count && j <= i + 3; j++)
			{
				if (lines[j].IndexOf('{') < 0)
					continue;
				int depth = 0;
				for (int k = j; k < lines.Count; k++)
				{
					foreach (char c in lines[k])
					{
						if (c == '{')
							depth++;
						else if (c == '}')
							depth--;
					}
					if (depth <= 0)
					{
						headerIndex = i;
						openIndex = j;
						closeIndex = k;
						return true;
					}
				}
				return false;
			}
		}
		return false;
	}

	private static List<string> BodyLines(List<string> lines, int openIndex, int closeIndex)
	{
		List<string> body = new();
		string first = lines[openIndex].Substring(lines[openIndex].IndexOf('{') + 1);
		if (openIndex == closeIndex)
		{
			int close = first.LastIndexOf('}');
			string inner = (close > -1 ? first.Substring(0, close) : first).Trim();
			if (inner.Length > 0)
				body.Add(inner);
			return body;
		}
		if (first.Trim().Length > 0)
			body.Add(first.Trim());
		for (int i = openIndex + 1; i < closeIndex; i++)
			body.Add(lines[i]);
		string last = lines[closeIndex];
		string beforeClose = last.Substring(0, last.LastIndexOf('}'));
		if (beforeClose.Trim().Length > 0)
			body.Add(beforeClose);
		return body;
	}

	/// <summary>
	/// The indentation of the accessor keyword line that belongs to the accessor closed at
	/// closingBraceIndex.
	/// </summary>
	private static string AccessorIndentation(List<string> lines, int closingBraceIndex)
	{
		for (int i = closingBraceIndex - 1; i >= 0; i--)
		{
			string trimmed = lines[i].Trim();
			if (trimmed == Keywords.GetAccessor || trimmed == Keywords.SetAccessor)
				return lines[i].Substring(0, lines[i].Length - lines[i].TrimStart().Length);
		}
		return lines[closingBraceIndex].Substring(0, lines[closingBraceIndex].Length - lines[closingBraceIndex].TrimStart().Length);
	}
}
