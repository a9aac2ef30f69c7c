/// <summary>
/// Bracket matching under the names the C# builder uses.
/// </summary>
internal static class BraceMatcher
{
	/// <summary>
	/// Each member passes its arguments unchanged to the Brackets method it names, so every result,
	/// including the one returned when no match exists, comes from Brackets alone.
	/// </summary>
	public static int FindMatchingClose(string text, int openIndex) => Brackets.FindClosing(text, openIndex);

	public static int FindMatchingOpen(string text, int closeIndex) => Brackets.FindOpening(text, closeIndex);

	public static int FindMatchingSquareBracket(string text, int openIndex) => Brackets.FindClosingBracket(text, openIndex);

	public static string GetInnerText(string text, int openIndex) => Brackets.Inner(text, openIndex);

	public static string GetInnerText(string text, int openIndex, int closeIndex) => Brackets.Inner(text, openIndex, closeIndex);

	/// <summary>
	/// Goes to Brackets.InnerRaw rather than Inner.
	/// </summary>
	public static string GetInnerTextRaw(string text, int openIndex, int closeIndex) => Brackets.InnerRaw(text, openIndex, closeIndex);
}
