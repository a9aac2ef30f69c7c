/// <summary>
/// Tests on variable declarations.
/// </summary>
internal static class Variables
{
	/// <summary>
	/// The text declares a variable-length argument list: "..." in C++ or "params" in C#.
	/// </summary>
	public static bool SectionIsVariableLengthArgumentModifier(string section)
	{
		string text = section.Trim();
		return text == "..." || text.EndsWith("...") || text == "params" || text.StartsWith("params ");
	}
}
