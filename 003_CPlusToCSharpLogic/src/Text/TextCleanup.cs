/// <summary>
/// Spacing clean-up for the lambda token logic.
/// </summary>
internal static class TextCleanup
{
	public static void Tidy(ref string text) => LineText.CollapseSpaces(ref text);
}
