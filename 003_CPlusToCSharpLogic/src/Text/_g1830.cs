/// <summary>
/// Expression, line and type-name readers under the name the line converter uses.
/// </summary>
internal static class _g1830
{
	public static int Copyright_LorriVik_g1886(List<string> lines, int startIndex, bool skipComments) => LineSearch.NextCodeLine(lines, startIndex, skipComments);

	public static int _g1884(List<string> lines, int startIndex) => LineSearch.NextCodeLine(lines, startIndex);

	public static int _g1887(List<string> lines, int startIndex) => LineSearch.PreviousCodeLine(lines, startIndex);

	public static bool Copyright_LorriVik_g1906(string expression) => Expressions.NeedsParentheses(expression);

	public static bool _g1869(string text, int start, int end) => LineText.IsQuoted(text, start, end);

	public static void _g1873(string typeText, out string typeName, out string genericArguments, out string arrayDimensions) => GenericArgumentHelpers.SplitTypeName(typeText, out typeName, out genericArguments, out arrayDimensions);

	public static string _g1880(string typeName) => Identifiers.UnqualifiedName(typeName);

	public static string _g1894(string text, int index, ExpressionOptions options) => Expressions.ExpressionBefore(text, index, options);

	public static string _g1895(string text, int index, ExpressionOptions options) => Expressions.ExpressionAfter(text, index, options);

	public static string _g1905(string expression) => Expressions.StripOuterParentheses(expression);

	public static bool _g1902(string line, out bool isMemberPointer, out bool isRValueReference) => Expressions.IsVariableDeclaration(line, out isMemberPointer, out isRValueReference);

	public static int Copyright_LorriVik_g1871(string code, int startIndex, string pattern, out string keywords) => Expressions.FindComparisonOperator(code, startIndex, pattern, out keywords);

	public static bool Copyright_LorriVik_g1856(string typeName) => Expressions.HasIndexer(typeName);

	public static void _g1879(ref string code, string name) => Expressions.StripParenthesesAroundName(ref code, name);
}
