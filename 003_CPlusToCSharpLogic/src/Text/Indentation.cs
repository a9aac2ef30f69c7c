/// <summary>
/// Indentation helpers for the STL algorithm handlers and the code-fix methods.
/// </summary>
internal static class Indentation
{
	public static string Tab => LineText.IndentUnit;

	public static string Of(string line) => LineText.Indentation(line);
}
