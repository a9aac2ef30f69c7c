namespace Options;

/// <summary>
/// How C++ raw string literals (R"(...)") are written.
/// </summary>
public static class RawStrings
{
	/// <summary>
	/// A verbatim string (@"...") or a C# 11 raw string literal ("""...""").
	/// </summary>
	public static StringLiteralKind Style { get; set; } = StringLiteralKind.VerbatimString;
}
