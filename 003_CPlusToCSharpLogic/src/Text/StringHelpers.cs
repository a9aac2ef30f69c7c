/// <summary>
/// Text helpers under the names the value qualifier uses.
/// </summary>
internal static class StringHelpers
{
	public static string Capitalize(string text) => TextEdit.Capitalize(text);

	public static int CountConsecutive(string text, char c, int startIndex) => TextEdit.CountConsecutive(text, c, startIndex);

	public static char GetCharAtIndex(string text, int index) => TextEdit.CharAt(text, index);

	/// <summary>
	/// Forwards to LineText.PreviousNonSpaceChar with the index unchanged, the same call
	/// StringUtil.CharBefore makes.
	/// </summary>
	public static char GetNonSpaceCharAtOrBefore(string text, int index) => LineText.PreviousNonSpaceChar(text, index);

	public static bool IsStringLiteral(string text) => LineText.IsStringLiteral(text);

	/// <summary>
	/// The count comes first and the text second, the order TextUtilities.Repeat also keeps when
	/// forwarding to TextEdit.Repeat.
	/// </summary>
	public static string Repeat(int count, string text) => TextEdit.Repeat(count, text);

	/// <summary>
	/// Takes no removeEmptyEntries argument, so LineText.SplitOutsideBrackets is reached through
	/// its two-argument overload; it is the only split wrapper in these files that omits the flag.
	/// </summary>
	public static List<string> Split(string text, char separator) => LineText.SplitOutsideBrackets(text, separator);
}
