namespace Options;

/// <summary>
/// How void pointers are converted.
/// </summary>
public static class PointerOptions
{
	/// <summary>
	/// A void* parameter that is used as an array becomes a string.
	/// </summary>
	public static bool ConvertVoidPointerToString { get; set; } = false;

	/// <summary>
	/// A void* or void[] parameter becomes a string array.
	/// </summary>
	public static bool CreateStringForVoidPointerArray { get; set; } = false;
}
