/// <summary>
/// Brackets under the name the line converter uses.
/// </summary>
internal static class _g132
{
	public static string _g133(string text, int openIndex) => Brackets.InnerRaw(text, openIndex);

	public static string _g133(string text, int openIndex, int closeIndex) => Brackets.InnerRaw(text, openIndex, closeIndex);

	public static string _g134(string text, int openIndex) => Brackets.Inner(text, openIndex);

	public static string _g134(string text, int openIndex, int closeIndex) => Brackets.Inner(text, openIndex, closeIndex);

	public static int _g137(string text, int openIndex) => Brackets.FindClosing(text, openIndex);

	public static int _g138(string text, int closeIndex) => Brackets.FindOpening(text, closeIndex);

	public static bool _g144(string text, int index, BracketKind kind) => Brackets.IsInside(text, index, kind);

	public static int _g152(string text, int openIndex, int maxCount, out int matchedCount) => Brackets.FindSubscriptsEnd(text, openIndex, maxCount, out matchedCount);

	public static int _g153(string text, int openBracketIndex) => Brackets.FindClosingBracket(text, openBracketIndex);

	public static int _g155(string text, int openAngleIndex) => Brackets.FindClosingAngle(text, openAngleIndex);
}
