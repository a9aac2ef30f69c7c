namespace Options;

/// <summary>
/// General options of the program and its output files.
/// </summary>
public static class General
{
	/// <summary>
	/// Text put at the top of every converted file that has a file name (for example a licence or
	/// "auto-generated" comment). Include the line breaks it needs.
	/// </summary>
	public static string FileHeader { get; set; } = "";

	/// <summary>
	/// After a command-line conversion the console stays in its interactive "> " loop.
	/// </summary>
	public static bool InteractiveConsole { get; set; } = false;

	/// <summary>
	/// Put a note where a method implementation is found that does not match the indentation of
	/// its class, so it could not be placed.
	/// </summary>
	public static bool DisplayCommentForOutdentMismatches { get; set; } = true;

	/// <summary>
	/// Remove spaces and tabs at the end of converted code lines.
	/// </summary>
	public static bool RemoveTrailingWhitespace { get; set; } = true;

	/// <summary>
	/// The last option step of the final pass on a code line (not a comment or directive): trailing
	/// spaces and tabs are removed when RemoveTrailingWhitespace is on.
	/// </summary>
	public static void ApplyFinalOptions(ref string line, List<string> lines, int lineIndex)
	{
		if (!RemoveTrailingWhitespace || line.Length == 0)
			return;
		// A line holding a restored multi-line raw string keeps its content exactly, since the
		// whitespace may belong to the string.
		if (line.IndexOf('\n') > -1)
			return;
		line = line.TrimEnd(' ', '\t');
	}
}
