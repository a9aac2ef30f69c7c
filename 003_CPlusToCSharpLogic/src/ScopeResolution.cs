/// <summary>
/// Qualifiers of member references.
/// </summary>
internal static class ScopeResolution
{
	/// <summary>
	/// The qualifier written before the name that starts at index: the expression before the '.'
	/// or "::" in front of it ("A::B" for "A::B::f"), "" when there is none.
	/// </summary>
	public static string GetQualifier(string text, int index)
	{
		int separator = index - 1;
		while (separator >= 0 && char.IsWhiteSpace(text[separator]))
			separator--;
		if (separator < 0 || (text[separator] != '.' && text[separator] != ':'))
			return "";
		return ExpressionHelpers.GetQualifier(text, separator, ExpressionOptions.None);
	}
}
