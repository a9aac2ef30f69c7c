/// <summary>
/// Tests on C# text for anonymous functions.
/// </summary>
internal static class LambdaUtility
{
	/// <summary>
	/// True for the text of a C# lambda ("(a, b) =&gt; ...", "x =&gt; ...", a lambda token of the
	/// converter) or an anonymous method ("delegate(...) { ... }").
	/// </summary>
	internal static bool IsAnonymousFunction(string text)
	{
		string trimmed = text.Trim();
		if (trimmed.Length == 0)
			return false;
		if (trimmed.StartsWith("delegate") && trimmed.Substring("delegate".Length).TrimStart().StartsWith("("))
			return true;
		if (trimmed.Contains("DorbevoLambdaToken"))
			return true;

		int arrow = CodeScanner.IndexOfOutsideLiterals(trimmed, "=>");
		if (arrow <= 0)
			return false;
		string head = trimmed.Substring(0, arrow).Trim();
		if (MultiLineStatementLogic.StartsWithWord(head, "async"))
			head = head.Substring("async".Length).Trim();
		if (head.StartsWith("(") && CodeScanner.FindClosing(head, 0) == head.Length - 1)
			return true;
		// A single parameter without parentheses.
		return head.Length > 0 && CodeScanner.ReadIdentifier(head, 0) == head;
	}
}
