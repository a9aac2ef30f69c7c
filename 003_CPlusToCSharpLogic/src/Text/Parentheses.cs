/// <summary>
/// Parenthesis helpers for the global class conversion.
/// </summary>
internal static class Parentheses
{
	public static string GetContents(string text, int openIndex) => Brackets.Inner(text, openIndex);
}
