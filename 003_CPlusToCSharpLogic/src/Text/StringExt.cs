/// <summary>
/// Text helpers under the names the expression logic uses.
/// </summary>
internal static class StringExt
{
	/// <summary>
	/// text[index] when it lies in a string or character literal, otherwise '\0'.
	/// </summary>
	public static char GetCharAtIndex(string text, int index) => index >= 0 && index < (text?.Length ?? 0) && LineText.NonCodeMask(text, false)[index] ? text[index] : '\0';

	public static int PositionOfClosingCurly(string text, int openIndex) => Brackets.FindClosing(text, openIndex);

	public static int PositionOfOpeningCurly(string text, int closeIndex) => Brackets.FindOpening(text, closeIndex);

	public static string GetTextBetweenStartAndEnd(string text, int openIndex, int closeIndex) => Brackets.Inner(text, openIndex, closeIndex);
}
