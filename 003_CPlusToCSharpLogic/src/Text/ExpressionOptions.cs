/// <summary>
/// How the operand readers of Expressions treat the text around the operand.
/// </summary>
internal enum ExpressionOptions
{
	None
}
