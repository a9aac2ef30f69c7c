/// <summary>
/// The texts shown when the licence state stops start-up or a conversion.
/// </summary>
public static class _g1290
{
	/// <summary>
	/// Lead of the expiry message, followed by the date in brackets; no closing period.
	/// </summary>
	public static string Copyright_LorriVik_g1291()
	{
		return "The " + AppCore.CurrentProductName + " license has expired";
	}

	/// <summary>
	/// Tail of the expiry message; no closing period.
	/// </summary>
	public static string _g1303()
	{
		return "Renew the license to continue converting";
	}

	/// <summary>
	/// Printed when the console program stops at start because no licence is installed.
	/// </summary>
	public static string _g1304()
	{
		return "No " + AppCore.CurrentProductName + " license is installed. The console converter runs only with a license; this copy is a trial version.";
	}

	/// <summary>
	/// Becomes the content of the output file when a conversion is refused, so it is written
	/// as C# comment lines.
	/// </summary>
	public static string _g1294()
	{
		return "// " + AppCore.CurrentProductName + ": no license is installed, so this file was not converted.\r\n// Single-file conversion is not available in the trial version.\r\n";
	}
}
