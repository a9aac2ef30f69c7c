/// <summary>
/// Identifier readers under the names the source-info pass uses.
/// </summary>
internal static class IdentifierUtil
{
	public static string GetIdentifierAt(string text, int index) => Identifiers.ReadIdentifier(text, index);

	public static string GetIdentifierBefore(string text, int index) => Identifiers.IdentifierBefore(text, index);

	public static string GetTypeNameAt(string text, int index) => Identifiers.TypeNameAt(text, index);

	/// <summary>
	/// True for a simple or qualified name.
	/// </summary>
	public static bool IsValidIdentifier(string text) => Identifiers.IsQualifiedName(text);
}
