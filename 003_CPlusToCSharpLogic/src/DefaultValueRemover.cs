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
			int equals = SourceScan.IndexOfTopLevelEquals(parameters[i]);
			if (equals > -1)
			{
				parameters[i] = parameters[i].Substring(0, equals).TrimEnd();
				changed = true;
			}
		}
		if (changed)
			parameterList = string.Join(",", parameters);
	}
}
