/// <summary>
/// Plain text searches for the expression utility.
/// </summary>
internal static class StringSearch
{
	public static bool Contains(string text, string value) => TextEdit.ContainsOrdinal(text, value);

	public static int IndexOf(string text, string value) => TextEdit.IndexOfText(text, value);

	public static bool StartsWith(string text, string value) => TextEdit.StartsWithCode(text, value);
}
