using System;
using System.Text;

/// <summary>
/// Word-level edits of one converted C# line that leave string and character literals alone;
/// shared by the final-pass steps.
/// </summary>
internal static class FinalPassText
{
	/// <summary>
	/// Calls edit for each stretch of code between literals and returns the line rebuilt from
	/// the edited stretches and the untouched literals (regular, verbatim and interpolated).
	/// </summary>
	internal static string EditCode(string line, Func<string, string> edit)
	{
		StringBuilder result = new StringBuilder(line.Length);
		int start = 0;
		int index = 0;
		while (index < line.Length)
		{
			char c = line[index];
			if (c == '"' || (c == '\'' && !IsDigitSeparator(line, index)))
			{
				int literalStart = index;
				// A verbatim (@"...") or interpolated ($"...") prefix belongs to the literal.
				while (literalStart > start && (line[literalStart - 1] == '@' || line[literalStart - 1] == '$'))
					literalStart--;
				result.Append(edit(line.Substring(start, literalStart - start)));
				int end = c == '"' && literalStart < index && line.Substring(literalStart, index - literalStart).Contains('@') ? VerbatimEnd(line, index) : CodeScanner.FindLiteralEnd(line, index);
				result.Append(line, literalStart, end - literalStart);
				start = end;
				index = end;
				continue;
			}
			index++;
		}
		result.Append(edit(line.Substring(start)));
		return result.ToString();
	}

	private static int VerbatimEnd(string line, int quote)
	{
		int index = quote + 1;
		while (index < line.Length)
		{
			if (line[index] == '"')
			{
				if (index + 1 < line.Length && line[index + 1] == '"')
				{
					index += 2;
					continue;
				}
				return index + 1;
			}
			index++;
		}
		return line.Length;
	}

	private static bool IsDigitSeparator(string line, int index)
	{
		return index > 0 && index + 1 < line.Length && char.IsLetterOrDigit(line[index - 1]) && char.IsLetterOrDigit(line[index + 1]) && CodeScanner.StartsNumber(line, index);
	}

	/// <summary>
	/// Replaces every whole-word occurrence of word in a code stretch.
	/// </summary>
	internal static string ReplaceWord(string code, string word, string replacement)
	{
		int index = 0;
		while ((index = code.IndexOf(word, index, StringComparison.Ordinal)) > -1)
		{
			bool before = index == 0 || !CodeScanner.IsIdentifierChar(code[index - 1]);
			bool after = index + word.Length >= code.Length || !CodeScanner.IsIdentifierChar(code[index + word.Length]);
			if (before && after)
			{
				code = code.Substring(0, index) + replacement + code.Substring(index + word.Length);
				index += replacement.Length;
			}
			else
				index += word.Length;
		}
		return code;
	}
}
