/// <summary>
/// Bracket helpers for the lambda token logic.
/// </summary>
internal static class StringLogic
{
	public static int FindClosingBracket(string text, int openIndex) => Brackets.FindClosing(text, openIndex);

	/// <summary>
	/// The text inside the bracket at openIndex, untrimmed.
	/// </summary>
	public static string GetInnerText(string text, int openIndex) => Brackets.InnerRaw(text, openIndex);

	public static string GetInnerTextTrimmed(string text, int openIndex) => Brackets.Inner(text, openIndex);
}
