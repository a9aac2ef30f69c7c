/// <summary>
/// Parenthesis helpers for the console-input conversion.
/// </summary>
internal static class Parens
{
	/// <summary>
	/// Same lookup as ParenthesisHelpers.FindClosingParenthesis and
	/// ParenthesisUtility.GetClosingParenthesis, so a change to Brackets.FindClosing reaches all
	/// three.
	/// </summary>
	public static int findClosingParen(string text, int openIndex) => Brackets.FindClosing(text, openIndex);

	/// <summary>
	/// Uses the single-index Brackets.Inner overload, which Parentheses.GetContents also uses.
	/// </summary>
	public static string getStringInParens(string text, int openIndex) => Brackets.Inner(text, openIndex);

	/// <summary>
	/// StringExtensions.IndexOfEnclosedInParenthesis uses the same Brackets.IsInside check with
	/// BracketKind.Round.
	/// </summary>
	public static bool isInsideParens(string text, int index, BracketKind kind) => Brackets.IsInside(text, index, kind);
}
