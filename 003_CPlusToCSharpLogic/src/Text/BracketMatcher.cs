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

	/// <summary>
	/// The text between the parentheses as written, spaces included, since callers cut exactly
	/// its length out of the declaration; "" when there is nothing but spaces.
	/// </summary>
	public static string GetParameterText(string text, int openIndex)
	{
		string raw = Brackets.InnerRaw(text, openIndex);
		return raw.Trim().Length == 0 ? "" : raw;
	}

	public static string GetParenthesisContent(string text, int openIndex) => Brackets.Inner(text, openIndex);

	public static bool IsInside(string text, int index, BracketKind kind) => Brackets.IsInside(text, index, kind);
}
