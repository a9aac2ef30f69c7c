/// <summary>
/// Bracket matching under the names the method header converter uses.
/// </summary>
internal static class BracketMatcher
{
	public static int FindClosing(string text, int openIndex) => Brackets.FindClosing(text, openIndex);

	public static int FindClosingAngle(string text, int openIndex) => Brackets.FindClosingAngle(text, openIndex);

	public static int FindClosingAngleBracket(string text, int openIndex) => Brackets.FindClosingAngle(text, openIndex);

	public static int FindOpening(string text, int closeIndex) => Brackets.FindOpening(text, closeIndex);

	public static int FindOpeningParenthesis(string text, int closeIndex) => Brackets.FindOpening(text, closeIndex);

	public static int FindOpeningBracket(string text, int closeIndex) => Brackets.FindOpeningBracket(text, closeIndex);

	public static int FindArrayClauseStart(string text, int closeIndex) => Brackets.FindOpeningBracket(text, closeIndex);

	public static string GetEnclosedText(string text, int openIndex) => Brackets.Inner(text, openIndex);

	public static string GetParameterText(string text, int openIndex) => Brackets.Inner(text, openIndex);

	public static string GetParenthesisContent(string text, int openIndex) => Brackets.Inner(text, openIndex);

	public static bool IsInside(string text, int index, BracketKind kind) => Brackets.IsInside(text, index, kind);
}
