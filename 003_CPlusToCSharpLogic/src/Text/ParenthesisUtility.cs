/// <summary>
/// Parenthesis matching for the expression utility.
/// </summary>
internal static class ParenthesisUtility
{
	public static int GetClosingParenthesis(string text, int openIndex) => Brackets.FindClosing(text, openIndex);
}
