/// <summary>
/// Identifiers under the name the line converter uses.
/// </summary>
internal static class IdentifierHelpers
{
	public static bool IsIdentifierStart(char c) => Identifiers.IsIdentifierStart(c);

	public static bool IsIdentifier(string text) => Identifiers.IsIdentifier(text);

	public static string IdentifierBefore(string text, int index) => Identifiers.IdentifierBefore(text, index);

	public static string WordBefore(string text, int index) => Identifiers.WordBefore(text, index);

	public static bool IsScopeQualified(string text, int index, out int separatorIndex) => Identifiers.IsScopeQualified(text, index, out separatorIndex);

	public static string ReadIdentifier(string text, int index) => Identifiers.ReadIdentifier(text, index);
}
