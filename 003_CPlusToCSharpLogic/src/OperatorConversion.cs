/// <summary>
/// Final-pass rewrite of the C++ member-access operators left in a code line.
/// </summary>
internal static class OperatorConversion
{
	/// <summary>
	/// "->" and "::" become "." outside literals; "global::" and the "->*" / ".*" pointer-to-member
	/// forms stay as they are.
	/// </summary>
	internal static void ConvertOperators(ref string line)
	{
		if (line.Trim().StartsWith("#") || (line.IndexOf("->", System.StringComparison.Ordinal) == -1 && line.IndexOf("::", System.StringComparison.Ordinal) == -1))
			return;
		line = FinalPassText.EditCode(line, ConvertCode);
	}

	private static string ConvertCode(string code)
	{
		System.Text.StringBuilder result = new System.Text.StringBuilder(code.Length);
		for (int index = 0; index < code.Length; index++)
		{
			char c = code[index];
			if (c == '-' && index + 1 < code.Length && code[index + 1] == '>' && !(index + 2 < code.Length && code[index + 2] == '*') && !(index > 0 && code[index - 1] == '-'))
			{
				result.Append('.');
				index++;
				continue;
			}
			if (c == ':' && index + 1 < code.Length && code[index + 1] == ':')
			{
				string before = result.ToString();
				if (before.EndsWith("global"))
				{
					result.Append("::");
					index++;
					continue;
				}
				// A leading "::" (global scope) is dropped rather than written as ".".
				string trimmed = before.TrimEnd();
				if (trimmed.Length == 0 || !(CodeScanner.IsIdentifierChar(trimmed[trimmed.Length - 1]) || trimmed[trimmed.Length - 1] == '>'))
				{
					index++;
					continue;
				}
				result.Append('.');
				index++;
				continue;
			}
			result.Append(c);
		}
		return result.ToString();
	}
}
