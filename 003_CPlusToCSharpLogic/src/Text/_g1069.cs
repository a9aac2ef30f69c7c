/// <summary>
/// Identifiers under the name the line converter uses.
/// </summary>
internal static class _g1069
{
	public static bool _g1072(char c) => Identifiers.IsIdentifierStart(c);

	public static bool _g1074(string text) => Identifiers.IsIdentifier(text);

	public static string _g1075(string text, int index) => Identifiers.IdentifierBefore(text, index);

	public static string Copyright_LorriVik_g1076(string text, int index) => Identifiers.WordBefore(text, index);

	public static bool _g1077(string text, int index, out int separatorIndex) => Identifiers.IsScopeQualified(text, index, out separatorIndex);

	public static string _g1078(string text, int index) => Identifiers.ReadIdentifier(text, index);
}
