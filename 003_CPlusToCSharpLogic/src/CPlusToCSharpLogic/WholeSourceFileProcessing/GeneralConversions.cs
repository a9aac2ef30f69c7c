namespace CPlusToCSharpLogic.WholeSourceFileProcessing;

/// <summary>
/// Base of the whole-statement conversion handlers: the text readers they call unqualified.
/// </summary>
internal class GeneralConversions
{
	/// <summary>
	/// The operand that follows the operator char at index ("!=" at index 1 of "!=e" gives "e").
	/// </summary>
	public static string SubstringAtCodeIndex(string text, int index)
	{
		return Expressions.ExpressionAfter(text, index, ExpressionOptions.None);
	}

	/// <summary>
	/// The operand that starts at index: "while (it != e)" at the index after '(' gives "it".
	/// </summary>
	public static string ExpressionValueAtCharIndex(string text, int index)
	{
		return Expressions.OperandAt(text, index);
	}

	/// <summary>
	/// The trimmed text inside the bracket at openIndex; "" if it is unmatched.
	/// </summary>
	public static string InParentheses(string text, int openIndex)
	{
		return Brackets.Inner(text, openIndex);
	}

	/// <summary>
	/// The (qualified) name at index.
	/// </summary>
	public static string IdentifierNamesAt(string text, int index)
	{
		return Identifiers.QualifiedNameAt(text, index);
	}

	/// <summary>
	/// The text without its first and last character, trimmed ("&lt;int, string&gt;" gives "int, string").
	/// </summary>
	public static string StripOuterChar(string text)
	{
		return Brackets.StripOuter(text);
	}
}
