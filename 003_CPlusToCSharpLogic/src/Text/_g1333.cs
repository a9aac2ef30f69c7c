/// <summary>
/// NumberHelper under the name the line converter uses.
/// </summary>
internal static class _g1333
{
	public static bool Copyright_LorriVik_g1336(string text) => NumberHelper.IsIntegerLiteral(text);

	public static bool _g1338(string text) => NumberHelper.IsInteger(text);

	public static int _g1360(string text) => NumberHelper.ToInteger(text);
}
