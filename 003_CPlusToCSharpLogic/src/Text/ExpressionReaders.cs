/// <summary>
/// Expression, line and type-name readers under the name the line converter uses.
/// </summary>
internal static class ExpressionReaders
{
	public static int NextCodeLine(List<string> lines, int startIndex, bool skipComments) => LineSearch.NextCodeLine(lines, startIndex, skipComments);

	public static int NextCodeLine(List<string> lines, int startIndex) => LineSearch.NextCodeLine(lines, startIndex);

	public static int PreviousCodeLine(List<string> lines, int startIndex) => LineSearch.PreviousCodeLine(lines, startIndex);

	public static bool NeedsParentheses(string expression) => Expressions.NeedsParentheses(expression);

	public static bool IsQuoted(string text, int start, int end) => LineText.IsQuoted(text, start, end);

	public static void SplitTypeName(string typeText, out string typeName, out string genericArguments, out string arrayDimensions) => GenericArgumentHelpers.SplitTypeName(typeText, out typeName, out genericArguments, out arrayDimensions);

	public static string UnqualifiedName(string typeName) => Identifiers.UnqualifiedName(typeName);

	public static string ExpressionBefore(string text, int index, ExpressionOptions options) => Expressions.ExpressionBefore(text, index, options);

	public static string ExpressionAfter(string text, int index, ExpressionOptions options) => Expressions.ExpressionAfter(text, index, options);

	public static string StripOuterParentheses(string expression) => Expressions.StripOuterParentheses(expression);

	public static bool IsVariableDeclaration(string line, out bool isMemberPointer, out bool isRValueReference) => Expressions.IsVariableDeclaration(line, out isMemberPointer, out isRValueReference);

	public static int FindComparisonOperator(string code, int startIndex, string pattern, out string keywords) => Expressions.FindComparisonOperator(code, startIndex, pattern, out keywords);

	public static bool HasIndexer(string typeName) => Expressions.HasIndexer(typeName);

	public static void StripParenthesesAroundName(ref string code, string name) => Expressions.StripParenthesesAroundName(ref code, name);
}
