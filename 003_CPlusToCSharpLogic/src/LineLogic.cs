using System;
using System.Collections.Generic;

/// <summary>
/// Steps that take a C++ lambda introducer apart on one line, so that LambdaTokenLogic can write
/// the C# lambda: finding the introducer, and removing the capture list, specifiers, attributes
/// and trailing return type. Positions are indexes in the line.
/// </summary>
internal static class LineLogic
{
	// The capture list most recently removed, read by CheckCaptures.
	private static string lastCaptureList = "";

	/// <summary>
	/// The index of the next lambda introducer '[' at or after from, or -1. A subscript or an
	/// attribute "[[...]]" is not one: the '[' must follow the start of the line, '(', ',', '=',
	/// "return" or an operator, and its ']' must be followed by '(', '{', '&lt;', "mutable" or
	/// "->". captureEnd is the index of the closing ']'. A templated lambda gets a note.
	/// </summary>
	internal static int FindLambdaStart(string line, int from, List<string> lines, int index, out int captureEnd)
	{
		captureEnd = -1;
		int start = Math.Max(0, from) - 1;
		while ((start = CodeScanner.IndexOfOutsideLiterals(line, "[", start + 1)) > -1)
		{
			if (start + 1 < line.Length && line[start + 1] == '[')
			{
				int attributeEnd = CodeScanner.FindClosing(line, start);
				if (attributeEnd == -1)
					return -1;
				start = attributeEnd;
				continue;
			}
			if (!FollowsLambdaPosition(line, start))
				continue;
			int close = CodeScanner.FindClosing(line, start);
			if (close == -1)
				return -1;
			int next = close + 1;
			while (next < line.Length && line[next] == ' ')
				next++;
			string rest = line.Substring(next);
			if (rest.StartsWith("(") || rest.StartsWith("{") || rest.StartsWith("<") || rest.StartsWith("->") || MultiLineStatementLogic.StartsWithWord(rest, "mutable") || (rest.Length == 0 && NextLineOpensBody(lines, index)))
			{
				if (rest.StartsWith("<"))
					ConversionComments.AddPendingComment(ConversionIssue.TemplatedLambda);
				captureEnd = close;
				return start;
			}
		}
		return -1;
	}

	private static bool NextLineOpensBody(List<string> lines, int index)
	{
		return lines != null && index + 1 < lines.Count && lines[index + 1].Trim().StartsWith("{");
	}

	private static bool FollowsLambdaPosition(string line, int start)
	{
		string before = line.Substring(0, start).TrimEnd();
		if (before.Length == 0)
			return true;
		if (before.EndsWith("return") && (before.Length == 6 || !CodeScanner.IsIdentifierChar(before[before.Length - 7])))
			return true;
		char last = before[before.Length - 1];
		// After a name, ')' or ']' the bracket is a subscript.
		return !(CodeScanner.IsIdentifierChar(last) || last == ')' || last == ']' || last == '"' || last == '\'');
	}

	/// <summary>
	/// Removes a trailing return type ("-> T") that stands between the parameter list (or the
	/// introducer) and the body or the end of the line.
	/// </summary>
	internal static void RemoveReturnType(ref string line, int start)
	{
		int position = AfterIntroducerAndParameters(line, start);
		int arrow = CodeScanner.IndexOfOutsideLiterals(line, "->", position);
		if (arrow == -1)
			return;
		int bodyStart = BodyStart(line, arrow);
		// Only specifiers may lie between the parameters and the arrow.
		string between = line.Substring(position, arrow - position);
		foreach (char c in between)
		{
			if (!(char.IsLetter(c) || c == ' ' || c == '(' || c == ')' || c == '_'))
				return;
		}
		int end = bodyStart == -1 ? line.Length : bodyStart;
		line = line.Substring(0, arrow).TrimEnd() + (end < line.Length ? " " + line.Substring(end) : "");
	}

	/// <summary>
	/// Removes the capture list "[...]" at start; start is left where the parameter list or the
	/// body now begins.
	/// </summary>
	internal static void RemoveCaptureList(ref string line, ref int start)
	{
		if (start < 0 || start >= line.Length || line[start] != '[')
			return;
		int close = CodeScanner.FindClosing(line, start);
		if (close == -1)
			return;
		lastCaptureList = line.Substring(start + 1, close - start - 1).Trim();
		int next = close + 1;
		while (next < line.Length && line[next] == ' ')
			next++;
		line = line.Substring(0, start) + line.Substring(next);
		// A template parameter list of a templated lambda goes with the introducer.
		if (start < line.Length && line[start] == '<')
		{
			int angle = CodeScanner.FindClosing(line, start);
			if (angle > -1)
			{
				int after = angle + 1;
				while (after < line.Length && line[after] == ' ')
					after++;
				line = line.Substring(0, start) + line.Substring(after);
			}
		}
	}

	/// <summary>
	/// Removes mutable, constexpr, consteval, static and noexcept(...) after the parameter list;
	/// a constexpr lambda gets a note.
	/// </summary>
	internal static void RemoveSpecifiers(ref string line, int start)
	{
		int position = AfterIntroducerAndParameters(line, start);
		int end = BodyStart(line, position);
		if (end == -1)
			end = line.Length;
		string specifiers = line.Substring(position, end - position);
		string kept = specifiers;
		foreach (string word in new[] { "mutable", "constexpr", "consteval", "static", "noexcept" })
		{
			int at = CodeScanner.IndexOfWord(kept, word);
			if (at == -1)
				continue;
			if (word == "constexpr")
				ConversionComments.AddPendingComment(ConversionIssue.ConstexprLambda);
			int wordEnd = at + word.Length;
			int next = wordEnd;
			while (next < kept.Length && kept[next] == ' ')
				next++;
			if (word == "noexcept" && next < kept.Length && kept[next] == '(')
			{
				int close = CodeScanner.FindClosing(kept, next);
				if (close > -1)
					wordEnd = close + 1;
			}
			kept = kept.Substring(0, at) + kept.Substring(wordEnd);
		}
		if (kept != specifiers)
			line = line.Substring(0, position) + (kept.Trim().Length > 0 ? " " + kept.Trim() + " " : " ") + line.Substring(end);
	}

	/// <summary>
	/// Adds a note when the captures removed last cannot be kept in C#: a captured parameter pack,
	/// or locals captured by value ('=' or a name without '&amp;'), since a C# lambda sees every
	/// local by reference.
	/// </summary>
	internal static void CheckCaptures(string line, int start)
	{
		string captures = lastCaptureList;
		lastCaptureList = "";
		if (captures.Length == 0)
			return;
		bool byValue = false;
		foreach (string raw in captures.Split(','))
		{
			string capture = raw.Trim();
			if (capture.EndsWith("...") || capture.Contains("...="))
			{
				ConversionComments.AddPendingComment(ConversionIssue.LambdasCapturingParameterPacksCannotBeConverted);
				return;
			}
			if (capture == "=" || (capture.Length > 0 && capture[0] != '&' && capture != "this" && capture != "*this"))
				byValue = true;
		}
		if (byValue)
			ConversionComments.AddPendingComment(ConversionIssue.OnlyLambdasHavingAllLocalsPassedByReferenceCanBeConverted);
	}

	/// <summary>
	/// Removes attributes ("[[...]]", "__attribute__((...))") after the parameter list.
	/// </summary>
	internal static void RemoveAttributes(ref string line, int start)
	{
		int position = AfterIntroducerAndParameters(line, start);
		int end = BodyStart(line, position);
		if (end == -1)
			end = line.Length;
		string part = line.Substring(position, end - position);
		string cleaned = part;
		int at;
		while ((at = cleaned.IndexOf("[[", StringComparison.Ordinal)) > -1)
		{
			int close = cleaned.IndexOf("]]", at + 2, StringComparison.Ordinal);
			if (close == -1)
				break;
			cleaned = cleaned.Substring(0, at) + cleaned.Substring(close + 2);
		}
		while ((at = CodeScanner.IndexOfWord(cleaned, "__attribute__")) > -1)
		{
			int open = cleaned.IndexOf('(', at);
			int close = open == -1 ? -1 : CodeScanner.FindClosing(cleaned, open);
			if (close == -1)
				break;
			cleaned = cleaned.Substring(0, at) + cleaned.Substring(close + 1);
		}
		if (cleaned != part)
			line = line.Substring(0, position) + (cleaned.Trim().Length > 0 ? " " + cleaned.Trim() + " " : " ") + line.Substring(end);
	}

	/// <summary>
	/// Removes whatever lies between the parameter list (afterParams is its ')') or the lambda
	/// start (afterParams is where the body or specifiers begin) and the body's '{', a ';' or the
	/// end of the line.
	/// </summary>
	internal static void PrepareBody(ref string line, int afterParams)
	{
		if (afterParams < 0 || afterParams > line.Length)
			return;
		int from = afterParams < line.Length && line[afterParams] == ')' ? afterParams + 1 : afterParams;
		int end = from;
		while (end < line.Length && line[end] != '{' && line[end] != ';')
			end++;
		if (end == from)
			return;
		string removed = line.Substring(from, end - from);
		// Only specifier text is removed; anything with brackets or operators is left alone.
		foreach (char c in removed)
		{
			if (!(char.IsLetterOrDigit(c) || c == ' ' || c == '_' || c == '\t'))
				return;
		}
		line = line.Substring(0, from) + line.Substring(end);
	}

	/// <summary>
	/// The index after the capture list, template parameters and parameter list that start at
	/// start (each when present), else start.
	/// </summary>
	private static int AfterIntroducerAndParameters(string line, int start)
	{
		int position = Math.Max(0, Math.Min(start, line.Length));
		while (position < line.Length && line[position] == ' ')
			position++;
		foreach (char opening in new[] { '[', '<' })
		{
			if (position < line.Length && line[position] == opening)
			{
				int close = CodeScanner.FindClosing(line, position);
				if (close == -1)
					return position;
				position = close + 1;
				while (position < line.Length && line[position] == ' ')
					position++;
			}
		}
		if (position < line.Length && line[position] == '(')
		{
			int close = CodeScanner.FindClosing(line, position);
			if (close > -1)
				return close + 1;
		}
		return position;
	}

	/// <summary>
	/// The index of the body's '{' at or after from, outside literals and brackets, or -1.
	/// </summary>
	private static int BodyStart(string line, int from)
	{
		int depth = 0;
		for (int index = from; index < line.Length; index++)
		{
			char c = line[index];
			if (c == '"' || c == '\'')
			{
				index = CodeScanner.FindLiteralEnd(line, index) - 1;
				continue;
			}
			if (c == '(' || c == '[' || c == '<')
				depth++;
			else if (c == ')' || c == ']' || (c == '>' && index > 0 && line[index - 1] != '-'))
				depth--;
			else if (c == '{' && depth <= 0)
				return index;
		}
		return -1;
	}
}
