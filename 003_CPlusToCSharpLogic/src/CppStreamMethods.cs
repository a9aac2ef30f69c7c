using System.Collections.Generic;
using System.Text;

/// <summary>
/// Remembers which input stream flags the statement being converted sets on cin, and writes a
/// conversion comment for each of them where the flag was set.
/// </summary>
internal static class CppStreamMethods
{
	private static readonly List<ConvertMethod> pendingMethods = new();

	/// <summary>
	/// Remembers that flag m was set (or cleared) on cin by the statement being converted.
	/// </summary>
	public static void addMethod(ConvertMethod m)
	{
		if (!pendingMethods.Contains(m))
			pendingMethods.Add(m);
	}

	/// <summary>
	/// Appends to buffer, for each flag remembered since the last call, the conversion comment
	/// telling how to read values under it (ConsoleInput returns the text of each token
	/// unchanged), together with the statement's other pending comments and its ORIGINAL LINE.
	/// The caller writes nothing more for the statement, so the comments are written here.
	/// </summary>
	public static void writeMethods(StringBuilder buffer)
	{
		if (pendingMethods.Count == 0)
			return;
		foreach (ConvertMethod m in pendingMethods)
			ConversionComments.AddPendingComment(CommentKind(m));
		pendingMethods.Clear();
		ConversionComments.WritePendingComments(buffer);
	}

	/// <summary>
	/// Forgets the flags of the previous conversion.
	/// </summary>
	public static void clear()
	{
		pendingMethods.Clear();
	}

	private static ConversionIssue CommentKind(ConvertMethod m)
	{
		switch (m)
		{
			case ConvertMethod.CinBoolAlpha:
				return ConversionIssue.CinBoolAlpha;
			case ConvertMethod.CinNoBoolAlpha:
				return ConversionIssue.CinNoBoolAlpha;
			case ConvertMethod.CinHex:
				return ConversionIssue.CinHex;
			default:
				return ConversionIssue.CinOct;
		}
	}
}
