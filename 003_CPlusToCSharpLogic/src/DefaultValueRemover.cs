using System.Collections.Generic;

/// <summary>
/// Removes default values from a parameter list.
/// </summary>
internal static class DefaultValueRemover
{
	/// <summary>
	/// Drops " = value" from every top-level parameter of parameterList (the text between the
	/// parentheses); parameters without a default are kept as written.
	/// </summary>
	public static void RemoveDefaults(ref string parameterList)
	{
		List<string> parameters = SourceScan.SplitTopLevel(parameterList, ',', true);
		bool changed = false;
		for (int i = 0; i < parameters.Count; i++)
		{
			int equals = DefaultValueStart(parameters[i]);
			if (equals > -1)
			{
				parameters[i] = parameters[i].Substring(0, equals).TrimEnd();
				changed = true;
			}
		}
		if (changed)
			parameterList = string.Join(",", parameters);
	}

	/// <summary>
	/// Index of the '=' that starts a default value, outside brackets and literals; -1 when the
	/// parameter has none.
	/// </summary>
	private static int DefaultValueStart(string parameter)
	{
		int depth = 0;
		int i = 0;
		while (i < parameter.Length)
		{
			int next = SourceScan.SkipLiteral(parameter, i);
			if (next != i)
			{
				i = next;
				continue;
			}
			char c = parameter[i];
			if (c == '(' || c == '[' || c == '{' || c == '<')
				depth++;
			else if (c == ')' || c == ']' || c == '}' || c == '>')
				depth--;
			else if (c == '=' && depth <= 0)
				return i;
			i++;
		}
		return -1;
	}
}
