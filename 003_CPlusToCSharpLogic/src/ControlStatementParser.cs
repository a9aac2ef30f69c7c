using System;
using System.Collections.Generic;

/// <summary>
/// Tests and small parsers for control statements (if, else if, for, while, switch labels) and
/// for the typedef prefix of type definitions.
/// </summary>
internal static class ControlStatementParser
{
	// Brace depth at which each pending "typedef struct ... {" closes, innermost last.
	private static readonly Stack<int> pendingTypedefDepths = new Stack<int>();
	private static int typeLevelDepth;
	// The type of the first part of a for-init; later parts without a type reuse it.
	private static string forInitType = "";

	/// <summary>
	/// Forgets the typedef state; called when a new file starts.
	/// </summary>
	internal static void Reset()
	{
		pendingTypedefDepths.Clear();
		typeLevelDepth = 0;
	}

	/// <summary>
	/// True for "if (" and "if constexpr (" at the start of the line.
	/// </summary>
	public static bool IsIfStatement(string line)
	{
		string s = line.TrimStart();
		if (!MultiLineStatementLogic.StartsWithWord(s, "if"))
			return false;
		string rest = s.Substring(2).TrimStart();
		if (MultiLineStatementLogic.StartsWithWord(rest, "constexpr") || MultiLineStatementLogic.StartsWithWord(rest, "consteval"))
			rest = rest.Substring(rest.IndexOf(' ') > -1 ? rest.IndexOf(' ') : rest.Length).TrimStart();
		if (rest.StartsWith('!'))
			rest = rest.Substring(1).TrimStart();
		return rest.StartsWith('(');
	}

	/// <summary>
	/// True for "else if (" at the start of the line.
	/// </summary>
	public static bool IsElseIfStatement(string line)
	{
		string s = line.TrimStart();
		if (!MultiLineStatementLogic.StartsWithWord(s, "else"))
			return false;
		return IsIfStatement(s.Substring(4));
	}

	/// <summary>
	/// True for "for (" at the start of the line.
	/// </summary>
	public static bool IsForStatement(string line)
	{
		string s = line.TrimStart();
		return MultiLineStatementLogic.StartsWithWord(s, "for") && s.Substring(3).TrimStart().StartsWith('(');
	}

	/// <summary>
	/// True for a line starting with "while (" (or "} while ("). A condition followed only by ';'
	/// is the end of a do-while (isDoWhileEnd); any other is a while loop (isWhile).
	/// </summary>
	public static bool IsWhileStatement(string line, out bool isWhile, out bool isDoWhileEnd)
	{
		isWhile = false;
		isDoWhileEnd = false;
		string s = line.Trim();
		bool afterBrace = false;
		if (s.StartsWith('}'))
		{
			s = s.Substring(1).TrimStart();
			afterBrace = true;
		}
		if (!MultiLineStatementLogic.StartsWithWord(s, "while"))
			return false;
		int open = s.IndexOf('(');
		if (open == -1 || s.Substring(5, open - 5).Trim().Length > 0)
			return false;
		int close = CodeScan.FindClosing(s, open);
		string rest = close > -1 ? s.Substring(close + 1).Trim() : "";
		if (afterBrace || rest == ";")
			isDoWhileEnd = true;
		else
			isWhile = true;
		return true;
	}

	/// <summary>
	/// True when the code before the case/default label (or the switch's closing brace) at
	/// index falls through, i.e. the previous statement of the section is not a break, return,
	/// goto, throw or continue. The first label of a switch and labels stacked on each other
	/// do not fall through.
	/// </summary>
	public static bool PreviousSectionFallsThrough(string label, List<string> lines, int index)
	{
		for (int i = index - 1; i >= 0; i--)
		{
			string previous = StripComment(lines[i]).Trim();
			if (previous.Length == 0 || previous == "ignore" || previous.StartsWith('#'))
				continue;

			if (previous.EndsWith('{'))
				return false;

			// Another label directly above: labels are stacked on one section.
			if (IsLabel(previous))
				return false;

			if (previous == "}" || previous == "};")
			{
				// A closing brace ends a nested block; the section falls through unless that
				// block's last statement leaves it.
				int open = FindOpeningLine(lines, i);
				if (open == -1)
					return true;
				string header = StripComment(lines[open]).Trim();
				if (header == "{" || header.StartsWith("case ") || header.StartsWith("default"))
					return PreviousSectionFallsThrough(label, lines, i);
				return true;
			}

			string first = ReadWord(previous);
			if (first is "break" or "return" or "goto" or "throw" or "continue" or "co_return")
				return false;
			if (previous.StartsWith("std::exit(") || previous.StartsWith("exit(") || previous.StartsWith("abort(") || previous.StartsWith("std::abort("))
				return false;
			return true;
		}
		return false;
	}

	/// <summary>
	/// Parses one comma-separated part of a for-loop init: "int i = 0" gives name i, type int and
	/// value 0. A later part without a type ("j = 5") gives an empty type; declaresVariable is
	/// true when the part declares (its own type, or reuseType for a later part).
	/// </summary>
	public static void ParseForInitPart(string part, bool isFirst, bool reuseType, out string name, out string type, out string initialValue, out bool isPointer, out bool declaresVariable)
	{
		name = "";
		type = "";
		initialValue = "";
		isPointer = false;
		declaresVariable = false;

		string p = part.Trim();
		if (p.Length == 0)
			return;

		string target = p;
		int equals = IndexOfAssignment(p);
		if (equals > -1)
		{
			target = p.Substring(0, equals).Trim();
			initialValue = p.Substring(equals + 1).Trim();
		}
		else
		{
			// "int i(0)" and "int i{0}" initialise with brackets.
			int open = p.IndexOfAny(new[] { '(', '{' });
			if (open > 0)
			{
				int close = CodeScan.FindClosing(p, open);
				if (close == p.Length - 1)
				{
					target = p.Substring(0, open).Trim();
					initialValue = p.Substring(open + 1, close - open - 1).Trim();
				}
			}
		}

		isPointer = target.Contains('*');
		string cleaned = target.Replace("*", " ").Replace("&", " ").Trim();
		int nameStart = cleaned.Length;
		while (nameStart > 0 && (char.IsLetterOrDigit(cleaned[nameStart - 1]) || cleaned[nameStart - 1] == '_'))
			nameStart--;
		name = cleaned.Substring(nameStart);
		string typePart = cleaned.Substring(0, nameStart).Trim();
		if (isFirst)
			forInitType = typePart;
		// Only a pointer to a value type stays a pointer; a class pointer becomes a reference.
		isPointer = isPointer && PointerAndReferenceConverter.IsValueType(typePart.Length > 0 ? typePart : forInitType);

		if (typePart.Length > 0)
		{
			type = typePart;
			declaresVariable = true;
		}
		else if (!isFirst && reuseType)
		{
			declaresVariable = true;
		}
	}

	/// <summary>
	/// Outside method bodies, handles the typedef prefix. A plain typedef ("typedef int Id;") is
	/// recorded and its line dropped (it becomes "ignore"). From a type definition that opens a
	/// body ("typedef struct X {") "typedef " is removed, and from the matching closing line the
	/// typedef names ("} X, *PX;" becomes "}"). removed is true when any of this was done, so a
	/// closing brace is not taken to declare fields.
	/// </summary>
	public static void HandleTypedefPrefix(ref string line, out bool removed)
	{
		removed = false;
		string s = line.Trim();
		string indent = line.Substring(0, line.Length - line.TrimStart().Length);

		// "typedef unsigned int uint32;" names a type; its uses are replaced by the type itself
		// (TypeNameRegistry.RewriteTypeNames), so the line writes nothing.
		if (MultiLineStatementLogic.StartsWithWord(s, "typedef") && s.EndsWith(';') && s.IndexOf('(') == -1 && s.IndexOf('{') == -1)
		{
			if (RecordTypedefs(s.Substring("typedef".Length).Trim().TrimEnd(';').Trim()))
			{
				line = "ignore";
				removed = true;
				return;
			}
		}

		if (MultiLineStatementLogic.StartsWithWord(s, "typedef"))
		{
			string rest = s.Substring("typedef".Length).TrimStart();
			if ((MultiLineStatementLogic.StartsWithWord(rest, "struct") || MultiLineStatementLogic.StartsWithWord(rest, "class") || MultiLineStatementLogic.StartsWithWord(rest, "union") || MultiLineStatementLogic.StartsWithWord(rest, "enum")) && !rest.EndsWith(';'))
			{
				line = indent + rest;
				pendingTypedefDepths.Push(typeLevelDepth + 1);
				removed = true;
				s = rest;
			}
		}

		int opens = 0;
		int closes = 0;
		foreach (char c in s)
		{
			if (c == '{')
				opens++;
			else if (c == '}')
				closes++;
		}

		if (closes > 0 && s.StartsWith('}') && pendingTypedefDepths.Count > 0 && pendingTypedefDepths.Peek() == typeLevelDepth)
		{
			pendingTypedefDepths.Pop();
			string names = s.Substring(1).Trim();
			if (names.Length > 0 && names != ";")
			{
				line = indent + "}";
				removed = true;
			}
		}

		typeLevelDepth += opens - closes;
		if (typeLevelDepth < 0)
			typeLevelDepth = 0;
		while (pendingTypedefDepths.Count > 0 && pendingTypedefDepths.Peek() > typeLevelDepth + 1)
			pendingTypedefDepths.Pop();
	}

	/// <summary>
	/// Finds the subscript right after the name at [start, end): indexStart and indexEnd are the
	/// first and last index of the text between '[' and ']'. False when no non-empty subscript
	/// follows.
	/// </summary>
	public static bool FindSubscript(string code, int start, int end, out int indexStart, out int indexEnd)
	{
		indexStart = -1;
		indexEnd = -1;
		if (start < 0 || end > code.Length || end < start)
			return false;
		int i = end;
		while (i < code.Length && code[i] == ' ')
			i++;
		if (i >= code.Length || code[i] != '[')
			return false;
		int close = CodeScan.FindClosing(code, i);
		if (close == -1 || close == i + 1)
			return false;
		indexStart = i + 1;
		indexEnd = close - 1;
		return true;
	}

	/// <summary>
	/// Records each name of "type name, *pointerName, arrayName[4]" with its type; false when the
	/// text declares no name.
	/// </summary>
	private static bool RecordTypedefs(string declaration)
	{
		List<string> parts = new List<string>();
		int depth = 0;
		int start = 0;
		for (int i = 0; i < declaration.Length; i++)
		{
			char c = declaration[i];
			if (c == '<' || c == '[')
				depth++;
			else if (c == '>' || c == ']')
				depth--;
			else if (c == ',' && depth == 0)
			{
				parts.Add(declaration.Substring(start, i - start).Trim());
				start = i + 1;
			}
		}
		parts.Add(declaration.Substring(start).Trim());

		string baseType = "";
		bool recorded = false;
		for (int p = 0; p < parts.Count; p++)
		{
			string part = parts[p];
			string arrayPart = "";
			int bracket = part.IndexOf('[');
			if (bracket > -1)
			{
				arrayPart = "[]";
				part = part.Substring(0, bracket).TrimEnd();
			}
			int nameStart = part.Length;
			while (nameStart > 0 && (char.IsLetterOrDigit(part[nameStart - 1]) || part[nameStart - 1] == '_'))
				nameStart--;
			string name = part.Substring(nameStart);
			string before = part.Substring(0, nameStart).Trim();
			if (name.Length == 0)
				return recorded;
			string pointers = "";
			if (p == 0)
			{
				string trimmed = before.TrimEnd('*', '&', ' ');
				pointers = before.Substring(trimmed.Length).Replace(" ", "");
				baseType = trimmed;
				if (baseType.Length == 0)
					return false;
			}
			else
			{
				pointers = before.Replace(" ", "");
			}
			TypedefLogic.AddTypedef(name, baseType + pointers + arrayPart);
			recorded = true;
		}
		return recorded;
	}

	private static bool IsLabel(string text)
	{
		if (!text.EndsWith(':') || text.EndsWith("::"))
			return false;
		return text.StartsWith("case ") || text.StartsWith("case(") || text.TrimEnd(':').Trim() == "default";
	}

	private static int FindOpeningLine(List<string> lines, int closeIndex)
	{
		int depth = 0;
		for (int i = closeIndex; i >= 0; i--)
		{
			string text = StripComment(lines[i]);
			for (int c = text.Length - 1; c >= 0; c--)
			{
				if (text[c] == '}')
					depth++;
				else if (text[c] == '{')
				{
					depth--;
					if (depth == 0)
						return i;
				}
			}
		}
		return -1;
	}

	private static string StripComment(string line)
	{
		for (int i = 0; i < line.Length - 1; i++)
		{
			char c = line[i];
			if (c == '"' || c == '\'')
			{
				i = CodeScan.SkipLiteral(line, i);
				continue;
			}
			if (c == '/' && line[i + 1] == '/')
				return line.Substring(0, i);
		}
		return line;
	}

	private static int IndexOfAssignment(string text)
	{
		int depth = 0;
		for (int i = 0; i < text.Length; i++)
		{
			char c = text[i];
			if (c == '"' || c == '\'')
			{
				i = CodeScan.SkipLiteral(text, i);
				continue;
			}
			if (c == '(' || c == '[' || c == '{' || c == '<')
				depth++;
			else if (c == ')' || c == ']' || c == '}' || c == '>')
				depth--;
			else if (c == '=' && depth <= 0)
			{
				bool comparison = (i + 1 < text.Length && text[i + 1] == '=') || (i > 0 && text[i - 1] is '=' or '!' or '<' or '>');
				if (!comparison)
					return i;
			}
		}
		return -1;
	}

	private static string ReadWord(string text)
	{
		int i = 0;
		while (i < text.Length && (char.IsLetterOrDigit(text[i]) || text[i] == '_'))
			i++;
		return text.Substring(0, i);
	}
}
