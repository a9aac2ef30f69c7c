using System.Collections.Generic;

/// <summary>
/// Lays out a parameter list the way the converter writes it.
/// </summary>
internal static class ParameterListFormatter
{
	/// <summary>
	/// Normalises parameterList (the text between the parentheses) to single spaces inside each
	/// parameter and ", " between parameters. Empty parameters are dropped.
	/// </summary>
	public static void Format(ref string parameterList)
	{
		List<string> formatted = new();
		foreach (string parameter in SourceScan.SplitTopLevel(parameterList, ',', true))
		{
			string text = SourceScan.NormalizeSpaces(parameter);
			if (text.Length > 0)
				formatted.Add(text);
		}
		parameterList = string.Join(", ", formatted);
	}
}
