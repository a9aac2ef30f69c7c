/// <summary>
/// The indent unit of the generated code.
/// </summary>
internal static class IndentHelper
{
	public static string IndentUnit => LineText.IndentUnit;
}
