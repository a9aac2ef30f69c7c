/// <summary>
/// Word readers for the method header converter.
/// </summary>
internal static class WordParser
{
	public static string GetLastWord(string text, int index) => Identifiers.IdentifierBefore(text, index);

	public static string GetTypeName(string text, int index) => Identifiers.TypeNameAt(text, index);
}
