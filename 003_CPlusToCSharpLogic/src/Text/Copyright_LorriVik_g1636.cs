/// <summary>
/// TextEdit under the name the line converter uses.
/// </summary>
internal static class Copyright_LorriVik_g1636
{
	public static bool _g1639(string a, string b) => TextEdit.EqualsIgnoreCase(a, b);

	public static string _g1640(string text) => TextEdit.RemoveWhitespace(text);

	public static string Copyright_LorriVik_g1641(string text, int start, int length, string replacement) => TextEdit.ReplaceRange(text, start, length, replacement);

	public static string Copyright_LorriVik_g1641(string text, int start, int length, char replacement) => TextEdit.ReplaceRange(text, start, length, replacement);

	public static bool _g1643(string text, string value) => TextEdit.StartsWithCode(text, value);

	public static bool _g1645(string text, string value) => TextEdit.EndsWithCode(text, value);

	public static int _g1647(string text, string value) => TextEdit.IndexOfText(text, value);

	public static int _g1647(string text, string value, int startIndex) => TextEdit.IndexOfText(text, value, startIndex);

	public static int _g1652(string text, string value, int startIndex) => TextEdit.LastIndexOfWord(text, value, startIndex);
}
