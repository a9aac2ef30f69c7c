/// <summary>
/// Recognises conditions that test the console input stream.
/// </summary>
internal static class CinConditions
{
	private static readonly string[] ConditionKeywords = { "else if", "if", "while" };

	/// <summary>
	/// True when line is an if, else if or while whose whole condition is the stream ("cin",
	/// "std::cin", "!cin" not included) or a read from it ("cin &gt;&gt; x &gt;&gt; y").
	/// </summary>
	public static bool isCinCondition(string line)
	{
		string text = line.Trim();
		foreach (string keyword in ConditionKeywords)
		{
			if (!text.StartsWith(keyword) || !SourceScan.IsWordAt(text, 0, keyword.Length))
				continue;
			int open = SourceScan.SkipSpaces(text, keyword.Length);
			if (open >= text.Length || text[open] != '(')
				return false;
			int close = SourceScan.FindClosing(text, open);
			if (close < 0)
				return false;
			string condition = text.Substring(open + 1, close - open - 1).Trim();
			if (condition.StartsWith("std::"))
				condition = condition.Substring("std::".Length);
			if (condition == "cin")
				return true;
			return condition.StartsWith("cin") && SourceScan.SkipSpaces(condition, 3) < condition.Length && string.CompareOrdinal(condition, SourceScan.SkipSpaces(condition, 3), ">>", 0, 2) == 0;
		}
		return false;
	}
}
