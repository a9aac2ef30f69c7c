/// <summary>
/// Display names of the languages, as they appear inside note texts.
/// </summary>
public static class LanguageNames
{
	public const string TargetLanguage = "C#";
}
