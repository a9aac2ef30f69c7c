/// <summary>
/// Names read out of code, for the type model.
/// </summary>
internal static class CodeReader
{
	public static string GetIdentifierAt(string text, int index) => Identifiers.ReadIdentifier(text, index);

	public static string GetTypeNameAt(string text, int index) => Identifiers.TypeNameAt(text, index);
}
