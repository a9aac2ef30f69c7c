using System.Collections.Generic;

/// <summary>
/// Final-pass handling of the comment parts of a main-pass output line.
/// </summary>
internal static class CommentLines
{
	// Comment lines the passes write for each other; none of them belongs in the output.
	private static readonly string[] internalMarkers =
	{
		"Dorbevo Original File Option Start",
		"Dorbevo Original File Option End",
		"Dorbevo Process Only Start",
		"Dorbevo Process Only End",
		"Dorbevo Process Only Suspend Start",
		"Dorbevo Process Only Suspend End",
		"Dorbevo Anonymous Namespace End"
	};

	/// <summary>
	/// Prepares one output line for the final pass. A converter note or ORIGINAL LINE comment
	/// line is written exactly as the conversion produced it (skipConversion). A converter note
	/// that trails code is taken off the line into pendingText, which the final pass appends
	/// verbatim after the finished line. A code line that still ends in a C++ line continuation
	/// ('\') loses it, and joinNextLine tells the caller to append the next line without a line
	/// break, as the continuation meant.
	/// </summary>
	internal static void ExtractComment(ref string line, out string pendingText, out bool skipConversion, out bool joinNextLine)
	{
		pendingText = "";
		skipConversion = false;
		joinNextLine = false;

		string trimmed = line.TrimStart();
		if (trimmed.StartsWith("//"))
		{
			skipConversion = ConversionComments.IsConversionComment(line);
			return;
		}
		if (trimmed.StartsWith("#"))
			return;

		int comment = CodeScanner.FindLineComment(line);
		if (comment > -1 && ConversionComments.IsConversionComment(line.Substring(comment)))
		{
			pendingText = line.Substring(comment).Trim();
			line = line.Substring(0, comment).TrimEnd();
		}

		string code = comment > -1 && pendingText.Length == 0 ? line.Substring(0, comment).TrimEnd() : line.TrimEnd();
		if (code.EndsWith("\\") && !code.EndsWith("\\\\"))
		{
			int at = line.LastIndexOf('\\', code.Length - 1);
			line = line.Remove(at, 1).TrimEnd();
			joinNextLine = true;
		}
	}

	/// <summary>
	/// True when the comment line must be left out: a marker line the passes write for each
	/// other, or a converter note that repeats the note directly above it (a statement split by
	/// the main pass carries its notes to each part).
	/// </summary>
	internal static bool IsRedundantComment(List<string> lines, string line, int lineIndex)
	{
		string text = line.Trim();
		foreach (string marker in internalMarkers)
		{
			if (text.StartsWith("//") && text.Substring(2).TrimStart().StartsWith(marker))
				return true;
		}

		if (!ConversionComments.IsConversionComment(line))
			return false;
		for (int index = lineIndex - 1; index >= 0; index--)
		{
			string previous = lines[index].Trim();
			if (previous.Length == 0 || previous == "ignore")
				continue;
			return previous == text;
		}
		return false;
	}
}
