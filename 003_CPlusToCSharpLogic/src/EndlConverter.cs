/// <summary>
/// Converts the C++ input statements that read or skip up to the end of a line.
/// </summary>
internal static class EndlConverter
{
	/// <summary>
	/// "getline(cin, s)" and "cin.getline(buf, n)" become "s = System.Console.ReadLine()"; a
	/// "cin.ignore(...)" statement, which skips the rest of the input line, becomes
	/// "System.Console.ReadLine()". Other lines are left alone.
	/// </summary>
	public static void convertIfEndlCinCodes(ref string line)
	{
		string converted = line.Replace("std::cin", "cin").Replace("std::getline", "getline");
		bool changed = false;

		// getline(cin, target) and getline(cin, target, '\n')
		const int nameLength = 7;
		int index = SourceScan.IndexOfWord(converted, "getline", 0);
		while (index > -1)
		{
			bool isMember = index > 0 && converted[index - 1] == '.';
			int open = SourceScan.SkipSpaces(converted, index + nameLength);
			int close = open < converted.Length && converted[open] == '(' ? SourceScan.FindClosing(converted, open) : -1;
			if (close < 0)
				break;
			var arguments = SourceScan.SplitTopLevel(converted.Substring(open + 1, close - open - 1), ',', true);
			string target = "";
			int start = index;
			if (isMember && index >= 4 && converted.Substring(index - 4, 4) == "cin." && arguments.Count >= 1)
			{
				target = arguments[0].Trim();
				start = index - 4;
			}
			else if (!isMember && arguments.Count >= 2 && arguments[0].Trim() == "cin")
				target = arguments[1].Trim();
			if (target.Length > 0)
			{
				string replacement = target + " = System.Console.ReadLine()";
				converted = converted.Remove(start, close + 1 - start).Insert(start, replacement);
				changed = true;
				index = start + replacement.Length;
			}
			else
				index = close + 1;
			index = SourceScan.IndexOfWord(converted, "getline", index);
		}

		int ignore = converted.IndexOf("cin.ignore", System.StringComparison.Ordinal);
		if (ignore > -1 && SourceScan.IsWordAt(converted, ignore, "cin.ignore".Length))
		{
			int open = SourceScan.SkipSpaces(converted, ignore + "cin.ignore".Length);
			int close = open < converted.Length && converted[open] == '(' ? SourceScan.FindClosing(converted, open) : -1;
			if (close > -1)
			{
				converted = converted.Remove(ignore, close + 1 - ignore).Insert(ignore, "System.Console.ReadLine()");
				changed = true;
			}
		}

		if (changed)
			line = converted;
	}
}
