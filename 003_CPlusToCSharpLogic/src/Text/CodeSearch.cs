/// <summary>
/// Code searches, for the type model.
/// </summary>
internal static class CodeSearch
{
	public static int FindChar(string text, char c, int startIndex) => LineText.IndexOfCode(text, c, startIndex);

	public static int FindText(string text, string word, int startIndex, bool caseSensitive) => LineText.IndexOfWord(text, word, startIndex, caseSensitive);
}
