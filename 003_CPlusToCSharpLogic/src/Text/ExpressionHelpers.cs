/// <summary>
/// Expression readers for the type model.
/// </summary>
internal static class ExpressionHelpers
{
	/// <summary>
	/// The object expression before the member access at index ("a.b" at the '.' gives "a").
	/// </summary>
	public static string GetQualifier(string text, int index, ExpressionOptions options) => Expressions.ExpressionBefore(text, index, options);

	public static string GetTypeName(string typeName) => Identifiers.UnqualifiedName(typeName);
}
