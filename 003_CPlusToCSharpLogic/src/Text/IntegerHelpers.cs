/// <summary>
/// NumberHelper under the name the line converter uses.
/// </summary>
internal static class IntegerHelpers
{
	public static bool IsIntegerLiteral(string text) => NumberHelper.IsIntegerLiteral(text);

	public static bool IsInteger(string text) => NumberHelper.IsInteger(text);

	public static int ToInteger(string text) => NumberHelper.ToInteger(text);
}
