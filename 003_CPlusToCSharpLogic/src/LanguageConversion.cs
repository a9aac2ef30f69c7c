/// <summary>
/// The registry as the expression conversions reach it.
/// </summary>
internal static class LanguageConversion
{
	public static AppData LanguageConverter => AppData.Instance;
}
