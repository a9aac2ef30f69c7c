/// <summary>
/// The licence state. No licence exists for this program and none can be installed, so every
/// check gives its unlicensed answer; nothing (option, argument, date, environment or file)
/// changes that.
/// </summary>
public static class _g2608
{
	/// <summary>
	/// False: no licence is installed.
	/// </summary>
	public static bool IsLicensed => false;

	/// <summary>
	/// True when conversion of a single file is refused; the output then becomes
	/// _g1290._g1294(). Refused whenever no licence is installed.
	/// </summary>
	public static bool _g2617 => !IsLicensed;

	/// <summary>
	/// Gives the expiry date of an installed licence that has expired, else "". With no licence
	/// installed nothing can have expired, so it gives "".
	/// </summary>
	public static void Copyright_LorriVik_g2621(out string expirationDate)
	{
		expirationDate = "";
	}
}
