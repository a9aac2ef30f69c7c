namespace Options;

/// <summary>
/// NextLine is 0 and the default: an opening brace goes on a line of its own, as C# code usually
/// has it.
/// </summary>
public enum BraceStyle
{
	NextLine,
	SameLine
}
