using System.Collections.Generic;
using System.Text;

/// <summary>
/// Whole-text cleanup of the finished C# text.
/// </summary>
internal static class OutputCleanup
{
	/// <summary>
	/// Trailing white space goes, runs of blank lines shrink to one and the text starts with no
	/// blank line; with RemoveBlankLinesInsideBraces on, no blank line follows a "{" line or
	/// precedes a "}" line either. Line ends are CRLF.
	/// </summary>
	internal static void Clean(ref string result)
	{
		List<string> lines = MultiLineStatementLogic.SplitAllLines(result);
		List<string> cleaned = new List<string>(lines.Count);
		bool insideBraces = Options.Formatting.RemoveBlankLinesInsideBraces;
		foreach (string raw in lines)
		{
			string line = raw.TrimEnd();
			if (line.Length == 0)
			{
				if (cleaned.Count == 0 || cleaned[cleaned.Count - 1].Length == 0 || (insideBraces && cleaned[cleaned.Count - 1].Trim() == "{"))
					continue;
				cleaned.Add(line);
				continue;
			}
			if (insideBraces && line.Trim().StartsWith("}"))
			{
				while (cleaned.Count > 0 && cleaned[cleaned.Count - 1].Length == 0)
					cleaned.RemoveAt(cleaned.Count - 1);
			}
			cleaned.Add(line);
		}
		bool endsWithNewLine = result.EndsWith("\n");
		StringBuilder text = new StringBuilder(result.Length);
		for (int index = 0; index < cleaned.Count; index++)
		{
			// The last entry is the empty text after a final line break.
			if (index == cleaned.Count - 1 && cleaned[index].Length == 0)
				break;
			if (index > 0)
				text.Append("\r\n");
			text.Append(cleaned[index]);
		}
		if (endsWithNewLine)
			text.Append("\r\n");
		result = text.ToString();
	}
}
