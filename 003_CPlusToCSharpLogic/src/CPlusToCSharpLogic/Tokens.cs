namespace CPlusToCSharpLogic;

/// <summary>
/// Single-symbol tokens tested by character (Token[0]) when qualifying values.
/// </summary>
internal static class Tokens
{
	public const string Dot_Symbol = ".";
	public const string Equals_Symbol = "=";
}
