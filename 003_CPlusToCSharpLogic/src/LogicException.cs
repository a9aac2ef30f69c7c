/// <summary>
/// Comments raised while lambdas are converted. They are ordinary pending comments: the line goes
/// on being converted and the comment is written above it.
/// </summary>
internal static class LogicException
{
	public static void ThrowLogicException(ConversionIssue kind) => ConversionComments.AddPendingComment(kind);

	/// <summary>
	/// Called before a lambda body is converted on its own, so no comment of the enclosing
	/// statement is written into the body.
	/// </summary>
	public static void ClearLogicExceptions() => ConversionComments.ClearPendingComments();
}
