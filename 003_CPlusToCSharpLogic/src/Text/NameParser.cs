/// <summary>
/// Names with block comments around them.
/// </summary>
internal static class NameParser
{
	public static void SplitComments(string text, out string name, out string commentStart, out string commentEnd) => Comments.SplitComments(text, out name, out commentStart, out commentEnd);
}
