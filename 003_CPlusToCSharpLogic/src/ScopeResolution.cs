/// <summary>
/// Qualifiers of member references.
/// </summary>
internal static class ScopeResolution
{
	/// <summary>
	/// The expression before the '.' or "::" at index, "" when there is none.
	/// </summary>
	public static string GetQualifier(string text, int index) => ExpressionHelpers.GetQualifier(text, index, ExpressionOptions.None);
}
