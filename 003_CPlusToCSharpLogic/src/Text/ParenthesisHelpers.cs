/// <summary>
/// Parenthesis helpers for value qualifiers.
/// </summary>
internal static class ParenthesisHelpers
{
	public static int FindClosingParenthesis(string text, int openIndex) => Brackets.FindClosing(text, openIndex);

	public static string GetContentBetween(string text, int openIndex, int closeIndex) => Brackets.Inner(text, openIndex, closeIndex);
}
