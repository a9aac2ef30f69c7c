namespace Options;

public static class _g217
{
	public static bool _g228 => General.InteractiveConsole;

	public static string _g248(string originalName, bool includeReference, TypeConversionFlags flags) => Current.ConvertTypeName(originalName, includeReference, flags);
}
