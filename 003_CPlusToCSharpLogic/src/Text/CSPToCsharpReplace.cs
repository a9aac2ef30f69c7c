/// <summary>
/// Text replacement for the console-input conversion.
/// </summary>
internal static class CSPToCsharpReplace
{
	public static void replaceLast(ref string text, string find, string replacement, int startIndex) => TextEdit.ReplaceLast(ref text, find, replacement, startIndex);
}
