using System;
using System.Collections.Generic;
using CPlusToCSharpConverter.Models.Replacements;

/// <summary>
/// The custom replacements of a conversion: text replacements applied to each source line before
/// it is converted, and member replacements applied to calls on objects of a given class.
/// </summary>
internal static class CustomReplacements
{
	private static readonly List<(string Search, string Replacement)> textReplacements = new List<(string, string)>();
	private static readonly List<MemberReplacement> memberReplacements = new List<MemberReplacement>();

	/// <summary>
	/// Forgets all replacements.
	/// </summary>
	internal static void Clear()
	{
		textReplacements.Clear();
		memberReplacements.Clear();
	}

	/// <summary>
	/// Adds a text replacement. A search text holding "\n" spans several source lines.
	/// </summary>
	internal static void AddTextReplacement(string search, string replacement)
	{
		if (search.Length > 0)
			textReplacements.Add((search.Replace("\r\n", "\n"), replacement.Replace("\r\n", "\n")));
	}

	internal static void AddMemberReplacement(MemberReplacement replacement) => memberReplacements.Add(replacement);

	/// <summary>
	/// The replacement for memberName called with argumentCount arguments on className (with or
	/// without "std::"), or null when there is none.
	/// </summary>
	public static MemberReplacement? FindMemberReplacement(string className, int argumentCount, string memberName)
	{
		foreach (MemberReplacement replacement in memberReplacements)
		{
			if (replacement.MemberName == memberName && SameClass(replacement.ClassName, className) &&
				(replacement.ArgumentCount == -1 || replacement.ArgumentCount == argumentCount))
				return replacement;
		}
		return null;
	}

	/// <summary>
	/// The member replacements registered for a class, or null when there are none.
	/// </summary>
	internal static IReadOnlyList<MemberReplacement>? ForClass(string className)
	{
		List<MemberReplacement>? result = null;
		foreach (MemberReplacement replacement in memberReplacements)
		{
			if (SameClass(replacement.ClassName, className))
			{
				result ??= new List<MemberReplacement>();
				result.Add(replacement);
			}
		}
		return result;
	}

	/// <summary>
	/// Applies the text replacements that span several lines: when the line and the lines after
	/// it start with the search text, the whole match is replaced on this line and the other
	/// lines it covered are marked "ignore".
	/// </summary>
	public static void ApplyMultiLineTextReplacements(ref string line, List<string> lines, int lineIndex)
	{
		foreach ((string search, string replacement) in textReplacements)
		{
			string[] searchLines = search.Split('\n');
			if (searchLines.Length < 2 || lineIndex + searchLines.Length > lines.Count)
				continue;
			int start = line.IndexOf(searchLines[0], StringComparison.Ordinal);
			if (start == -1 || !line.EndsWith(searchLines[0], StringComparison.Ordinal))
				continue;
			bool matches = true;
			for (int j = 1; j < searchLines.Length && matches; j++)
			{
				string other = lines[lineIndex + j];
				matches = j == searchLines.Length - 1 ? other.StartsWith(searchLines[j], StringComparison.Ordinal) : other == searchLines[j];
			}
			if (!matches)
				continue;
			string last = lines[lineIndex + searchLines.Length - 1];
			string rest = last.Substring(searchLines[searchLines.Length - 1].Length);
			line = line.Substring(0, start) + replacement.Replace("\n", " ") + rest;
			for (int j = 1; j < searchLines.Length; j++)
				lines[lineIndex + j] = "ignore";
		}
	}

	/// <summary>
	/// Applies the single-line text replacements.
	/// </summary>
	public static void ApplyTextReplacements(ref string line)
	{
		foreach ((string search, string replacement) in textReplacements)
		{
			if (search.IndexOf('\n') == -1 && line.Contains(search, StringComparison.Ordinal))
				new TextReplacer(replacement, search).Apply(ref line);
		}
	}

	/// <summary>
	/// Applies the first of handlers that matches the member call after the object at
	/// [start, end) ("obj.member(args)" or "obj-&gt;member(args)"). True when the call was rewritten;
	/// end then points after the rewritten call.
	/// </summary>
	public static bool ApplyMemberReplacement(ref string code, IReadOnlyList<MemberReplacement> handlers, string name, ref int start, ref int end, out MemberReplacement? matched)
	{
		matched = null;
		if (handlers == null || handlers.Count == 0 || end >= code.Length)
			return false;

		int accessor = CodeScan.SkipSpaces(code, end);
		int memberStart;
		if (accessor < code.Length && code[accessor] == '.')
			memberStart = accessor + 1;
		else if (accessor + 1 < code.Length && code[accessor] == '-' && code[accessor + 1] == '>')
			memberStart = accessor + 2;
		else
			return false;
		memberStart = CodeScan.SkipSpaces(code, memberStart);
		int memberEnd = memberStart;
		while (memberEnd < code.Length && CodeScan.IsIdentifierChar(code[memberEnd]))
			memberEnd++;
		string member = code.Substring(memberStart, memberEnd - memberStart);
		int open = CodeScan.SkipSpaces(code, memberEnd);
		if (member.Length == 0 || open >= code.Length || code[open] != '(')
			return false;
		int close = CodeScan.FindClosing(code, open);
		if (close == -1)
			return false;
		string arguments = code.Substring(open + 1, close - open - 1).Trim();
		int argumentCount = CodeScan.CountArguments(arguments);

		foreach (MemberReplacement handler in handlers)
		{
			if (handler.MemberName != member || (handler.ArgumentCount != -1 && handler.ArgumentCount != argumentCount))
				continue;

			string objectText = code.Substring(start, end - start);
			string newArguments = handler.ReplacementArguments.Length == 0 ? arguments : SubstituteArguments(handler.ReplacementArguments, objectText, arguments);
			string call;
			if (handler.TargetClass.Length > 0 && !handler.KeepClass)
				call = handler.TargetClass.Replace("::", ".") + "." + handler._replacementMember + "(" + (handler.ReplacementArguments.Length == 0 ? objectText + (arguments.Length > 0 ? ", " + arguments : "") : newArguments) + ")";
			else
				call = objectText + "." + handler._replacementMember + "(" + newArguments + ")";

			code = code.Substring(0, start) + call + code.Substring(close + 1);
			end = start + call.Length;
			matched = handler;
			return true;
		}
		return false;
	}

	private static string SubstituteArguments(string pattern, string objectText, string arguments)
	{
		List<string> values = new List<string>();
		int depth = 0;
		int partStart = 0;
		for (int i = 0; i < arguments.Length; i++)
		{
			char c = arguments[i];
			if (c == '"' || c == '\'')
			{
				i = CodeScan.SkipLiteral(arguments, i);
				continue;
			}
			if (c == '(' || c == '[' || c == '{')
				depth++;
			else if (c == ')' || c == ']' || c == '}')
				depth--;
			else if (c == ',' && depth == 0)
			{
				values.Add(arguments.Substring(partStart, i - partStart).Trim());
				partStart = i + 1;
			}
		}
		if (arguments.Trim().Length > 0)
			values.Add(arguments.Substring(partStart).Trim());

		string result = pattern;
		for (int i = values.Count; i >= 1; i--)
			result = result.Replace("$" + i, values[i - 1]);
		return result.Replace("$0", objectText);
	}

	private static bool SameClass(string registered, string className)
	{
		string a = registered.StartsWith("std::", StringComparison.Ordinal) ? registered.Substring(5) : registered;
		string b = className.StartsWith("std::", StringComparison.Ordinal) ? className.Substring(5) : className;
		return a == b;
	}
}
