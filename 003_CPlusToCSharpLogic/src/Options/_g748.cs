namespace Options;

public static class _g748
{
	public static bool _g750 => ConversionOptions.UseTargetTypedNew;
}
