/// <summary>
/// Text helpers under the names the expression logic uses.
/// </summary>
internal static class StringExt
{
	public static char GetCharAtIndex(string text, int index) => TextEdit.CharAt(text, index);

	public static int PositionOfClosingCurly(string text, int openIndex) => Brackets.FindClosing(text, openIndex);

	public static int PositionOfOpeningCurly(string text, int closeIndex) => Brackets.FindOpening(text, closeIndex);

	public static string GetTextBetweenStartAndEnd(string text, int openIndex, int closeIndex) => Brackets.Inner(text, openIndex, closeIndex);
}
