using System;
using System.Collections.Generic;

/// <summary>
/// Final-pass rewrites of whole statements, and the joining of a statement the main pass left
/// split over two lines.
/// </summary>
internal static class StatementConversion
{
	private const string NullArrayMarker = "DorbevoTempNullArray(";

	/// <summary>
	/// "delete p;" and "delete[] p;" become "p = null;" (the garbage collector frees the object),
	/// a leftover "using namespace std;" is dropped, and the marker the declaration converter puts
	/// around an array whose initializer holds only default values ("DorbevoTempNullArray(new
	/// int[3])") is removed, leaving the array creation.
	/// </summary>
	internal static void ConvertStatement(ref string line)
	{
		int marker;
		while ((marker = CodeScanner.IndexOfOutsideLiterals(line, NullArrayMarker)) > -1)
		{
			int open = marker + NullArrayMarker.Length - 1;
			int close = CodeScanner.FindClosing(line, open);
			if (close == -1)
				break;
			line = line.Substring(0, marker) + line.Substring(open + 1, close - open - 1).Trim() + line.Substring(close + 1);
		}

		string indent = MultiLineStatementLogic.LeadingWhitespace(line);
		string code = line.Substring(indent.Length).TrimEnd();

		if (MultiLineStatementLogic.StartsWithWord(code, "delete") && code.EndsWith(";"))
		{
			string target = code.Substring("delete".Length).Trim();
			if (target.StartsWith("[]"))
				target = target.Substring(2).Trim();
			target = target.TrimEnd(';').Trim();
			if (target.Length > 0 && target.IndexOf(',') == -1)
			{
				if (target.StartsWith("(") && target.EndsWith(")") && CodeScanner.FindClosing(target, 0) == target.Length - 1)
					target = target.Substring(1, target.Length - 2).Trim();
				line = indent + target + " = null;";
			}
			return;
		}

		if (code == "using namespace std;" || code == "using std;")
			line = "";
	}

	/// <summary>
	/// When the code line visibly continues on the next line (it ends in a binary operator, ',' or
	/// an opening parenthesis, or it is a lone "else" before an "if"), the two lines are merged into
	/// lines[currentIndex + 1], with the trailing comment kept, and true is returned: the caller
	/// writes nothing for this line and converts the merged line next.
	/// </summary>
	internal static bool TryJoinStatement(string line, List<string> lines, ref int currentIndex, string trailingComment)
	{
		int next = currentIndex + 1;
		if (next >= lines.Count)
			return false;
		string code = line.TrimEnd();
		string following = lines[next];
		string followingTrimmed = following.Trim();
		if (code.Trim().Length == 0 || followingTrimmed.Length == 0 || followingTrimmed == "ignore" || followingTrimmed.StartsWith("//") || followingTrimmed.StartsWith("#") || followingTrimmed.StartsWith("{") || followingTrimmed.StartsWith("}"))
			return false;

		bool join = code.Trim() == "else" && MultiLineStatementLogic.StartsWithWord(followingTrimmed, "if");
		if (!join)
			join = EndsWithContinuation(code) && !(code.EndsWith(',') && IsInsideElementList(lines, currentIndex));
		if (!join)
			return false;

		string merged = code + " " + followingTrimmed;
		if (trailingComment.Length > 0)
		{
			int comment = CodeScanner.FindLineComment(merged);
			if (comment > -1)
				merged = merged.Substring(0, comment).TrimEnd() + " //" + trailingComment + " " + merged.Substring(comment + 2).Trim();
			else
				merged += " //" + trailingComment;
		}
		lines[next] = merged;
		return true;
	}

	/// <summary>
	/// True when the line at index lies directly inside a brace block that lists elements one per
	/// line: a collection or array initializer (its header ends in '=' or in a "new T(...)" /
	/// "new T[...]" expression) or an enum body. Such lines end in ',' by design.
	/// </summary>
	private static bool IsInsideElementList(List<string> lines, int index)
	{
		int depth = 0;
		for (int i = index - 1; i >= 0 && i >= index - 500; i--)
		{
			string text = lines[i];
			List<int> braces = new List<int>();
			int position = 0;
			while (position < text.Length)
			{
				int next = SourceScan.SkipLiteral(text, position);
				if (next != position)
				{
					position = next;
					continue;
				}
				if (text[position] == '/' && position + 1 < text.Length && text[position + 1] == '/')
					break;
				if (text[position] == '{' || text[position] == '}')
					braces.Add(position);
				position++;
			}
			for (int b = braces.Count - 1; b >= 0; b--)
			{
				if (text[braces[b]] == '}')
				{
					depth++;
					continue;
				}
				if (depth > 0)
				{
					depth--;
					continue;
				}
				string header = text.Substring(0, braces[b]).Trim();
				if (header.Length == 0)
				{
					for (int h = i - 1; h >= 0 && header.Length == 0; h--)
						header = lines[h].Trim();
				}
				if (header.EndsWith('='))
					return true;
				if ((header.EndsWith(')') || header.EndsWith(']')) && CodeScanner.IndexOfOutsideLiterals(header, "= new ") > -1)
					return true;
				return header.StartsWith("enum ") || header.Contains(" enum ");
			}
		}
		return false;
	}

	private static bool EndsWithContinuation(string code)
	{
		if (code.EndsWith("=>") || code.EndsWith("++") || code.EndsWith("--"))
			return false;
		string[] endings = { "&&", "||", "+", "-", "*", "/", "%", "?", ":", ",", "(", "==", "!=", "<=", ">=", "=", "|", "&", "^", "<<" };
		foreach (string ending in endings)
		{
			if (code.EndsWith(ending, StringComparison.Ordinal))
			{
				// A label or access line ("case 1:", "default:") ends with ':' but is complete.
				if (ending == ":")
				{
					string trimmed = code.Trim();
					return !(MultiLineStatementLogic.StartsWithWord(trimmed, "case") || trimmed == "default:" || CodeScanner.ReadIdentifier(trimmed, 0) + ":" == trimmed);
				}
				return true;
			}
		}
		return false;
	}
}
