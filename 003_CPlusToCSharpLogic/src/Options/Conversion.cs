namespace Options;

/// <summary>
/// Another name of the ConversionOptions group.
/// </summary>
public static class Conversion
{
	public static bool UseAutoProperties => ConversionOptions.UseAutoProperties;
}
