/// <summary>
/// Brackets under the name the line converter uses.
/// </summary>
internal static class BracketHelpers
{
	public static string InnerRaw(string text, int openIndex) => Brackets.InnerRaw(text, openIndex);

	public static string InnerRaw(string text, int openIndex, int closeIndex) => Brackets.InnerRaw(text, openIndex, closeIndex);

	public static string Inner(string text, int openIndex) => Brackets.Inner(text, openIndex);

	public static string Inner(string text, int openIndex, int closeIndex) => Brackets.Inner(text, openIndex, closeIndex);

	public static int FindClosing(string text, int openIndex) => Brackets.FindClosing(text, openIndex);

	public static int FindOpening(string text, int closeIndex) => Brackets.FindOpening(text, closeIndex);

	public static bool IsInside(string text, int index, BracketKind kind) => Brackets.IsInside(text, index, kind);

	public static int FindSubscriptsEnd(string text, int openIndex, int maxCount, out int matchedCount) => Brackets.FindSubscriptsEnd(text, openIndex, maxCount, out matchedCount);

	public static int FindClosingBracket(string text, int openBracketIndex) => Brackets.FindClosingBracket(text, openBracketIndex);

	public static int FindClosingAngle(string text, int openAngleIndex) => Brackets.FindClosingAngle(text, openAngleIndex);
}
