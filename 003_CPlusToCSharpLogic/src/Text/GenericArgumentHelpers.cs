/// <summary>
/// Template (generic) argument lists. The list text may include or omit its outer angle brackets.
/// </summary>
internal static class GenericArgumentHelpers
{
	/// <summary>
	/// The top-level arguments of the list, trimmed.
	/// </summary>
	public static List<string> SplitArguments(string args)
	{
		List<string> arguments = new List<string>();
		if (string.IsNullOrWhiteSpace(args))
		{
			return arguments;
		}
		string text = args.Trim();
		if (text[0] == '<' && Brackets.FindClosingAngle(text, 0) == text.Length - 1)
		{
			text = text.Substring(1, text.Length - 2);
		}
		if (text.Trim().Length == 0)
		{
			return arguments;
		}
		foreach (string piece in LineText.SplitOutsideBrackets(text, ',', false))
		{
			arguments.Add(piece.Trim());
		}
		return arguments;
	}

	/// <summary>
	/// Number of top-level arguments; 0 for an empty list.
	/// </summary>
	public static int CountArguments(string args)
	{
		return SplitArguments(args).Count;
	}

	/// <summary>
	/// The first argument, trimmed ("" if none): "&lt;int, string&gt;" gives "int".
	/// </summary>
	public static string GetFirstArgument(string args)
	{
		List<string> arguments = SplitArguments(args);
		return arguments.Count > 0 ? arguments[0] : "";
	}

	/// <summary>
	/// The last argument, trimmed ("" if none).
	/// </summary>
	public static string GetLastArgument(string args)
	{
		List<string> arguments = SplitArguments(args);
		return arguments.Count > 0 ? arguments[arguments.Count - 1] : "";
	}

	/// <summary>
	/// The argument at index (0-based), trimmed; "" when there is none.
	/// </summary>
	public static string GetArgument(string args, int index)
	{
		List<string> arguments = SplitArguments(args);
		return index >= 0 && index < arguments.Count ? arguments[index] : "";
	}

	/// <summary>
	/// The text inside the outer angle brackets, trimmed ("&lt;int, string&gt;" gives "int, string"); a
	/// list written without brackets is returned trimmed.
	/// </summary>
	public static string GetInnerText(string args)
	{
		if (string.IsNullOrWhiteSpace(args))
		{
			return "";
		}
		string text = args.Trim();
		int angle = text.IndexOf('<');
		if (angle < 0)
		{
			return text;
		}
		int close = Brackets.FindClosingAngle(text, angle);
		return close < 0 ? text.Substring(angle + 1).Trim() : text.Substring(angle + 1, close - angle - 1).Trim();
	}

	/// <summary>
	/// The argument of a one-argument template type ("optional&lt;int&gt;" gives "int"); "" if the type
	/// has no argument list.
	/// </summary>
	public static string GetTemplateArgument(string typeText)
	{
		if (string.IsNullOrEmpty(typeText))
		{
			return "";
		}
		int open = typeText.IndexOf('<');
		if (open < 0)
		{
			return "";
		}
		int close = Brackets.FindClosingAngle(typeText, open);
		return close < 0 ? "" : GetFirstArgument(typeText.Substring(open, close - open + 1));
	}

	/// <summary>
	/// Splits "std::vector&lt;int&gt;[3]" into the name "std::vector", the argument list "&lt;int&gt;" (with
	/// its brackets) and the array dimensions "[3]"; a missing part is "".
	/// </summary>
	public static void SplitTypeName(string typeText, out string typeName, out string genericArguments, out string arrayDimensions)
	{
		string text = (typeText ?? "").Trim();
		arrayDimensions = "";
		genericArguments = "";
		int arrayStart = text.Length;
		while (arrayStart > 0 && text[arrayStart - 1] == ']')
		{
			int open = Brackets.FindOpening(text, arrayStart - 1);
			if (open < 0)
			{
				break;
			}
			arrayStart = open;
			while (arrayStart > 0 && char.IsWhiteSpace(text[arrayStart - 1]))
			{
				arrayStart--;
			}
		}
		arrayDimensions = text.Substring(arrayStart).Trim();
		text = text.Substring(0, arrayStart).TrimEnd();
		int angle = text.IndexOf('<');
		if (angle > 0)
		{
			int close = Brackets.FindClosingAngle(text, angle);
			if (close == text.Length - 1)
			{
				genericArguments = text.Substring(angle);
				text = text.Substring(0, angle).TrimEnd();
			}
		}
		typeName = text;
	}

	/// <summary>
	/// The generic parameter clause for the parameter names ("&lt;T, U&gt;"); "" when there are none.
	/// </summary>
	public static string JoinTypeParameters(List<string> names)
	{
		if (names == null || names.Count == 0)
		{
			return "";
		}
		return "<" + string.Join(", ", names.Select(n => n.Trim())) + ">";
	}

	/// <summary>
	/// The type arguments that apply at the instance reference code[start..end]: the argument list
	/// written there ("obj&lt;int&gt;" gives "int"), else the generic arguments of the first member
	/// (name, generic arguments) that the reference names; "" if none.
	/// </summary>
	public static string GetTypeArgumentsAt(string code, int start, int end, IEnumerable<(string Name, string GenericArguments)> members)
	{
		if (string.IsNullOrEmpty(code) || start < 0 || start >= code.Length)
		{
			return "";
		}
		int last = Math.Min(Math.Max(end, start), code.Length - 1);
		string reference = code.Substring(start, last - start + 1);
		int angle = reference.IndexOf('<');
		if (angle > 0 && LineText.IsIdentifierChar(reference[angle - 1]))
		{
			int close = Brackets.FindClosingAngle(reference, angle);
			if (close > angle)
			{
				return string.Join(", ", SplitArguments(reference.Substring(angle, close - angle + 1)));
			}
		}
		if (members == null)
		{
			return "";
		}
		foreach ((string name, string genericArguments) in members)
		{
			if (!string.IsNullOrEmpty(name) && !string.IsNullOrEmpty(genericArguments) && LineText.IndexOfWord(reference, name, 0, true) > -1)
			{
				return string.Join(", ", SplitArguments(genericArguments));
			}
		}
		return "";
	}

	/// <summary>
	/// Puts actual type arguments in place of the type parameters of originalText ("Node&lt;T&gt;"):
	/// the arguments are typeArguments when given, else those of baseReference ("Node&lt;int&gt;").
	/// Each parameter name in first, second and third is replaced as a whole word. Returns true when
	/// any of the three changed; false (and nothing changed) when the parameters and arguments do
	/// not pair up. Parameter names are matched ignoring case unless caseSensitive.
	/// </summary>
	public static bool SubstituteTypeArguments(string typeArguments, string originalText, string baseReference, ref string first, ref string second, ref string third, bool caseSensitive)
	{
		List<string> parameters = SplitArguments(ListOf(originalText));
		if (parameters.Count == 0 || !parameters.All(Identifiers.IsIdentifier))
		{
			return false;
		}
		List<string> arguments = string.IsNullOrWhiteSpace(typeArguments) ? SplitArguments(ListOf(baseReference)) : SplitArguments(typeArguments);
		if (arguments.Count != parameters.Count)
		{
			return false;
		}
		string newFirst = Substitute(first, parameters, arguments, caseSensitive);
		string newSecond = Substitute(second, parameters, arguments, caseSensitive);
		string newThird = Substitute(third, parameters, arguments, caseSensitive);
		if (newFirst == first && newSecond == second && newThird == third)
		{
			return false;
		}
		first = newFirst;
		second = newSecond;
		third = newThird;
		return true;
	}

	/// <summary>
	/// The first template argument list of a type ("a::B&lt;x, y&gt;::c" gives "&lt;x, y&gt;"); "" if none.
	/// </summary>
	private static string ListOf(string typeText)
	{
		if (string.IsNullOrEmpty(typeText))
		{
			return "";
		}
		int angle = typeText.IndexOf('<');
		if (angle < 0)
		{
			return "";
		}
		int close = Brackets.FindClosingAngle(typeText, angle);
		return close < 0 ? "" : typeText.Substring(angle, close - angle + 1);
	}

	private static string Substitute(string text, List<string> parameters, List<string> arguments, bool caseSensitive)
	{
		if (string.IsNullOrEmpty(text))
		{
			return text;
		}
		// placeholders first, so an argument that names another parameter is not replaced again
		string result = text;
		for (int i = 0; i < parameters.Count; i++)
		{
			result = LineText.ReplaceWord(result, parameters[i], "\u0001" + i + "\u0002", true, caseSensitive);
		}
		for (int i = 0; i < parameters.Count; i++)
		{
			result = result.Replace("\u0001" + i + "\u0002", arguments[i], StringComparison.Ordinal);
		}
		return result;
	}
}
