/// <summary>
/// Bracketed blocks of a statement.
/// </summary>
internal static class CodeBlockHelpers
{
	public static bool TryGetParenthesisBlock(ref string text, int openIndex, out int closeIndex, out string inner, out string suffix) => Brackets.TryGetBlock(ref text, openIndex, out closeIndex, out inner, out suffix);
}
