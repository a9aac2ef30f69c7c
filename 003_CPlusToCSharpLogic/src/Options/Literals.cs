namespace Options;

/// <summary>
/// How string literals are written.
/// </summary>
public static class Literals
{
	/// <summary>
	/// Write a string literal holding escaped backslashes or quotes, and no other escape, as a
	/// verbatim string (@"...").
	/// </summary>
	public static bool UseVerbatimStrings { get; set; } = false;
}
