using System;
using System.Collections.Generic;
using System.Text;

/// <summary>
/// Converts C++ console-output statements ("std::cout &lt;&lt; ... ;", also cerr, clog and the wide
/// streams) into System.Console.Write / WriteLine calls. Stream manipulators become format items
/// of an interpolated string; the ones C++ keeps in effect (fixed, setprecision, hex, ...) are
/// remembered across statements, as on a C++ stream. The expressions stay arguments after the
/// string ("$\"n={0}\", p->name") while the later line steps convert them; FillHoles then moves
/// them into the holes.
/// </summary>
internal static class CoutConverter
{
	private static readonly string[] OutputStreams = { "cout", "wcout", "cerr", "wcerr", "clog", "wclog" };

	// Stream state that stays in effect until changed, as on a C++ stream.
	private static bool fixedNotation;
	private static bool scientificNotation;
	private static int precision = -1;
	private static int numberBase = 10;
	private static bool upperCase;
	private static bool leftAlign;
	// Set by "cout.width(n)"; applies to the next item written only.
	private static int pendingWidth = -1;

	/// <summary>
	/// Restores the state of a fresh stream; called when a new file starts.
	/// </summary>
	internal static void Reset()
	{
		fixedNotation = false;
		scientificNotation = false;
		precision = -1;
		numberBase = 10;
		upperCase = false;
		leftAlign = false;
		pendingWidth = -1;
	}

	/// <summary>
	/// Rewrites an output statement in place. A chain continued on the following lines (lines
	/// starting with "&lt;&lt;") is joined into this one first. handled is true when the statement
	/// only changed the stream state and nothing is left to write; the caller then emits nothing.
	/// keepLine (the end of a do-while is on this line) keeps such a statement as an empty one.
	/// </summary>
	public static void ConvertCout(ref string line, StringBuilder output, List<string> lines, int index, bool keepLine, out bool handled)
	{
		handled = false;

		string indent = line.Substring(0, line.Length - line.TrimStart().Length);
		string statement = line.Trim();
		string stream = StreamAt(statement, out int streamLength);
		if (stream.Length == 0)
			return;

		string rest = statement.Substring(streamLength).TrimStart();

		if (rest.StartsWith('.'))
		{
			ConvertMemberCall(ref line, indent, stream, rest, out handled);
			if (handled && keepLine)
			{
				line = indent + ";";
				handled = false;
			}
			return;
		}

		if (!rest.StartsWith("<<"))
			return;

		// A chain continued on the next lines.
		for (int next = index + 1; !rest.TrimEnd().EndsWith(';') && next < lines.Count; next++)
		{
			string continuation = lines[next].Trim();
			if (!continuation.StartsWith("<<"))
				break;
			rest = rest.TrimEnd() + " " + continuation;
			lines[next] = "ignore";
		}

		string chain = rest.TrimEnd();
		bool hasSemicolon = chain.EndsWith(';');
		if (hasSemicolon)
			chain = chain.Substring(0, chain.Length - 1);

		List<string> parts = SplitInsertions(chain);
		// Floating-point formats set by an earlier statement apply to floating literals only; the
		// types of other expressions are unknown here, and C# would format integers with them.
		bool formatSetHere = false;
		StringBuilder format = new StringBuilder();
		int literalCount = 0;
		List<string> expressions = new List<string>();
		int width = pendingWidth;
		pendingWidth = -1;
		bool newLineAtEnd = false;

		for (int p = 0; p < parts.Count; p++)
		{
			string part = parts[p].Trim();
			if (part.Length == 0)
				continue;
			bool isLast = p == parts.Count - 1;

			if (IsManipulator(part, "endl"))
			{
				if (isLast)
					newLineAtEnd = true;
				else
					format.Append("\\n");
				continue;
			}

			if (ApplyManipulator(part, ref width))
			{
				formatSetHere = true;
				continue;
			}

			if (part.StartsWith('"') || part.StartsWith("L\"") || part.StartsWith("u8\""))
			{
				string text = JoinLiterals(part);
				if (text != null)
				{
					if (isLast && text.EndsWith("\\n") && !text.EndsWith("\\\\n"))
					{
						text = text.Substring(0, text.Length - 2);
						newLineAtEnd = true;
					}
					format.Append(Pad(EscapeBraces(text), width));
					width = -1;
					literalCount++;
					continue;
				}
			}

			if (part.StartsWith('\'') && part.EndsWith('\'') && part.Length >= 3)
			{
				string text = part.Substring(1, part.Length - 2);
				if (text == "\"")
					text = "\\\"";
				else if (text == "\\'")
					text = "'";
				if (isLast && text == "\\n")
				{
					newLineAtEnd = true;
					continue;
				}
				format.Append(Pad(EscapeBraces(text), width));
				width = -1;
				literalCount++;
				continue;
			}

			format.Append(FormatItem(ref part, expressions.Count, width, formatSetHere || IsFloatingLiteral(part)));
			expressions.Add(part);
			width = -1;
		}

		string method = StreamWriter(stream) + (newLineAtEnd ? "WriteLine" : "Write");

		if (format.Length == 0)
		{
			if (!newLineAtEnd)
			{
				// Only manipulators: the stream state changed and nothing is written.
				if (keepLine)
					line = indent + ";";
				else
					handled = true;
				return;
			}
			line = indent + method + "();";
			return;
		}

		string argument;
		string formatText = format.ToString();
		if (expressions.Count == 1 && literalCount == 0 && formatText == "{0}")
			argument = expressions[0];
		else if (expressions.Count == 0)
			argument = "\"" + formatText.Replace("{{", "{").Replace("}}", "}") + "\"";
		else
			argument = "$\"" + formatText + "\", " + string.Join(", ", expressions);

		line = indent + method + "(" + argument + ")" + (hasSemicolon ? ";" : "");
	}

	/// <summary>
	/// "cout.flush()", "cout.precision(n)", "cout.width(n)", "cout.setf(...)" and
	/// "cout.unsetf(...)". State changes consume the statement (handled); flush and put become
	/// Console calls.
	/// </summary>
	private static void ConvertMemberCall(ref string line, string indent, string stream, string rest, out bool handled)
	{
		handled = false;
		int open = rest.IndexOf('(');
		if (open == -1)
			return;
		string member = rest.Substring(1, open - 1).Trim();
		int close = CodeScan.FindClosing(rest, open);
		if (close == -1)
			return;
		string argument = rest.Substring(open + 1, close - open - 1).Trim();

		switch (member)
		{
			case "flush":
				line = indent + StreamWriter(stream) + "Flush();";
				break;
			case "put":
				line = indent + StreamWriter(stream) + "Write(" + argument + ");";
				break;
			case "write":
			{
				int comma = argument.LastIndexOf(',');
				string text = comma > -1 ? argument.Substring(0, comma).Trim() : argument;
				string count = comma > -1 ? argument.Substring(comma + 1).Trim() : "";
				line = indent + StreamWriter(stream) + "Write(" + (count.Length > 0 ? "new string(" + text + ", 0, " + count + ")" : text) + ");";
				break;
			}
			case "precision":
				if (int.TryParse(argument, out int p))
				{
					precision = p;
					handled = true;
				}
				break;
			case "width":
				if (int.TryParse(argument, out int w))
				{
					pendingWidth = w;
					handled = true;
				}
				break;
			case "setf":
			case "unsetf":
			case "flags":
				foreach (string flag in argument.Split('|', ','))
					SetFlag(flag.Trim(), member != "unsetf");
				handled = true;
				break;
			case "fill":
				// C# formatting pads with spaces only.
				ConversionComments.AddPendingComment(ConversionIssue.CoutFillFunction);
				line = Comments.CommentOut(line);
				break;
		}
	}

	private static void SetFlag(string flag, bool set)
	{
		string name = flag;
		int separator = name.LastIndexOf("::", StringComparison.Ordinal);
		if (separator > -1)
			name = name.Substring(separator + 2);
		int unused = -1;
		if (set)
			ApplyManipulator(name, ref unused);
		else if (name == "fixed")
			fixedNotation = false;
		else if (name == "scientific")
			scientificNotation = false;
		else if (name == "uppercase")
			upperCase = false;
		else if (name == "left")
			leftAlign = false;
	}

	/// <summary>
	/// Applies a stream manipulator to the state; false when part is no manipulator.
	/// </summary>
	private static bool ApplyManipulator(string part, ref int width)
	{
		string name = part.StartsWith("std::") ? part.Substring(5) : part;
		string argument = "";
		int open = name.IndexOf('(');
		if (open > -1 && name.EndsWith(')'))
		{
			argument = name.Substring(open + 1, name.Length - open - 2).Trim();
			name = name.Substring(0, open).Trim();
		}

		switch (name)
		{
			case "setw":
				width = int.TryParse(argument, out int w) ? w : -1;
				if (width == -1)
					return false;
				return true;
			case "setprecision":
				if (!int.TryParse(argument, out int p))
					return false;
				precision = p;
				return true;
			case "fixed":
				fixedNotation = true;
				scientificNotation = false;
				return true;
			case "scientific":
				scientificNotation = true;
				fixedNotation = false;
				return true;
			case "defaultfloat":
				fixedNotation = false;
				scientificNotation = false;
				return true;
			case "hex":
				numberBase = 16;
				return true;
			case "oct":
				numberBase = 8;
				ConversionComments.AddPendingComment(ConversionIssue.CoutOct);
				return true;
			case "dec":
				numberBase = 10;
				return true;
			case "setbase":
				numberBase = argument == "16" ? 16 : argument == "8" ? 8 : 10;
				ConversionComments.AddPendingComment(ConversionIssue.CoutSetBase);
				return true;
			case "uppercase":
				upperCase = true;
				return true;
			case "nouppercase":
				upperCase = false;
				return true;
			case "left":
				leftAlign = true;
				return true;
			case "right":
				leftAlign = false;
				return true;
			case "internal":
				ConversionComments.AddPendingComment(ConversionIssue.CoutInternal);
				return true;
			case "setfill":
				ConversionComments.AddPendingComment(ConversionIssue.CoutSetFill);
				return true;
			case "boolalpha":
				ConversionComments.AddPendingComment(ConversionIssue.CoutBoolAlpha);
				return true;
			case "noboolalpha":
				ConversionComments.AddPendingComment(ConversionIssue.CoutNoBoolAlpha);
				return true;
			case "showbase":
				ConversionComments.AddPendingComment(ConversionIssue.CoutShowBase);
				return true;
			case "noshowbase":
				ConversionComments.AddPendingComment(ConversionIssue.CoutNoShowBase);
				return true;
			case "showpoint":
				ConversionComments.AddPendingComment(ConversionIssue.CoutShowPoint);
				return true;
			case "noshowpoint":
				ConversionComments.AddPendingComment(ConversionIssue.CoutNoShowPoint);
				return true;
			case "showpos":
				ConversionComments.AddPendingComment(ConversionIssue.CoutShowPos);
				return true;
			case "noshowpos":
				ConversionComments.AddPendingComment(ConversionIssue.CoutNoShowPos);
				return true;
			case "unitbuf":
				ConversionComments.AddPendingComment(ConversionIssue.CoutUnitBuf);
				return true;
			case "nounitbuf":
				ConversionComments.AddPendingComment(ConversionIssue.CoutNoUnitBuf);
				return true;
			case "flush":
				ConversionComments.AddPendingComment(ConversionIssue.CoutFlush);
				return true;
			default:
				return false;
		}
	}

	/// <summary>
	/// The interpolation item for the expression numbered index under the current stream state:
	/// "{0,8:F2}", "{1:x}" and so on; FillHoles puts the expression in place of the number.
	/// </summary>
	private static string FormatItem(ref string expression, int index, int width, bool applyNumberFormat)
	{
		// The integer base stays in effect across statements; the floating-point formats only
		// where applyNumberFormat allows them.
		string spec = "";
		if (numberBase == 16)
			spec = upperCase ? "X" : "x";
		else if (numberBase == 8)
			expression = "System.Convert.ToString(" + expression + ", 8)";
		else if (!applyNumberFormat)
			spec = "";
		else if (fixedNotation)
			spec = "F" + (precision >= 0 ? precision.ToString() : "6");
		else if (scientificNotation)
			spec = (upperCase ? "E" : "e") + (precision >= 0 ? precision.ToString() : "6");
		else if (precision >= 0)
			spec = "G" + precision;

		string alignment = width > 0 ? "," + (leftAlign ? "-" : "") + width : "";
		return "{" + index + alignment + (spec.Length > 0 ? ":" + spec : "") + "}";
	}

	/// <summary>
	/// Final-pass step: "Write($\"n={0} len={1}\", p.name, s.Length)", written by
	/// ConvertCout and since converted by the line steps, becomes
	/// "Write($\"n={p.name} len={s.Length}\")".
	/// </summary>
	internal static void FillHoles(ref string line)
	{
		int open = line.IndexOf("($\"", StringComparison.Ordinal);
		if (open == -1 || !(line.Substring(0, open).EndsWith("Write") || line.Substring(0, open).EndsWith("WriteLine")))
			return;
		int end = CodeScan.SkipLiteral(line, open + 2);
		int close = CodeScan.FindClosing(line, open);
		if (close == -1 || line[end + 1] != ',')
			return;
		List<string> arguments = LineText.SplitOutsideBrackets(line.Substring(end + 2, close - end - 2), ',');
		StringBuilder literal = new StringBuilder();
		for (int i = open + 1; i <= end; i++)
		{
			literal.Append(line[i]);
			if (line[i] != '{')
				continue;
			if (line[i + 1] == '{')
			{
				literal.Append(line[++i]);
				continue;
			}
			int digits = i + 1;
			while (char.IsDigit(line[digits]))
				digits++;
			string e = arguments[int.Parse(line.Substring(i + 1, digits - i - 1))].Trim();
			// A conditional or a format-like colon inside the braces needs parentheses.
			if (e.Contains('?') || ContainsSingleColon(e) || e.Contains('"'))
				e = "(" + e + ")";
			literal.Append(e);
			i = digits - 1;
		}
		line = line.Substring(0, open + 1) + literal + line.Substring(close);
	}

	private static bool IsFloatingLiteral(string text)
	{
		string t = text.Trim().TrimStart('-', '+').ToLowerInvariant();
		return t.Length > 0 && char.IsDigit(t[0]) && !t.StartsWith("0x") && (t.Contains('.') || t.Contains('e')) && double.TryParse(t.TrimEnd('f', 'l'), System.Globalization.NumberStyles.Float, System.Globalization.CultureInfo.InvariantCulture, out _);
	}

	private static string Pad(string text, int width)
	{
		if (width <= 0)
			return text;
		int visible = text.Replace("\\\\", "\\").Length;
		if (visible >= width)
			return text;
		string padding = new string(' ', width - visible);
		return leftAlign ? text + padding : padding + text;
	}

	private static bool ContainsSingleColon(string text)
	{
		for (int i = 0; i < text.Length; i++)
		{
			if (text[i] != ':')
				continue;
			bool doubled = (i + 1 < text.Length && text[i + 1] == ':') || (i > 0 && text[i - 1] == ':');
			if (!doubled)
				return true;
		}
		return false;
	}

	private static string EscapeBraces(string text) => text.Replace("{", "{{").Replace("}", "}}");

	/// <summary>
	/// The contents of one string literal or of adjacent literals ("a" "b"); null when part holds
	/// more than literals.
	/// </summary>
	private static string? JoinLiterals(string part)
	{
		StringBuilder text = new StringBuilder();
		int i = 0;
		while (i < part.Length)
		{
			while (i < part.Length && part[i] == ' ')
				i++;
			if (i >= part.Length)
				break;
			if (part[i] == 'L')
				i++;
			else if (string.CompareOrdinal(part, i, "u8", 0, 2) == 0)
				i += 2;
			if (i >= part.Length || part[i] != '"')
				return null;
			int end = CodeScan.SkipLiteral(part, i);
			if (end >= part.Length || part[end] != '"' || end == i)
				return null;
			text.Append(part, i + 1, end - i - 1);
			i = end + 1;
		}
		return text.ToString();
	}

	private static bool IsManipulator(string part, string name) => part == name || part == "std::" + name;

	private static string StreamWriter(string stream)
	{
		switch (stream)
		{
			case "cerr":
			case "wcerr":
			case "clog":
			case "wclog":
				return "System.Console.Error.";
			default:
				return "System.Console.";
		}
	}

	/// <summary>
	/// The stream name ("cout", ...) the statement starts with, with or without "std::"; "" when
	/// it starts with none.
	/// </summary>
	private static string StreamAt(string statement, out int length)
	{
		length = 0;
		string text = statement;
		int prefix = 0;
		if (text.StartsWith("std::"))
		{
			prefix = 5;
			text = text.Substring(5);
		}
		else if (!UsingDeclarations.IsUsing("cout") && !UsingDeclarations.IsUsing(""))
		{
			// Without "using namespace std" an unqualified cout is some other name.
			return "";
		}
		foreach (string stream in OutputStreams)
		{
			if (text.StartsWith(stream, StringComparison.Ordinal) && (text.Length == stream.Length || !(char.IsLetterOrDigit(text[stream.Length]) || text[stream.Length] == '_')))
			{
				length = prefix + stream.Length;
				return stream;
			}
		}
		return "";
	}

	/// <summary>
	/// Splits "&lt;&lt; a &lt;&lt; (b &lt;&lt; 1) &lt;&lt; c" at the top-level insertion operators.
	/// </summary>
	private static List<string> SplitInsertions(string chain)
	{
		List<string> parts = new List<string>();
		int depth = 0;
		int start = 0;
		for (int i = 0; i < chain.Length; i++)
		{
			char c = chain[i];
			if (c == '"' || c == '\'')
			{
				i = CodeScan.SkipLiteral(chain, i);
				continue;
			}
			if (c == '(' || c == '[' || c == '{')
				depth++;
			else if (c == ')' || c == ']' || c == '}')
				depth--;
			else if (depth == 0 && c == '<' && i + 1 < chain.Length && chain[i + 1] == '<')
			{
				if (i > start)
					parts.Add(chain.Substring(start, i - start));
				i++;
				start = i + 1;
			}
		}
		if (start < chain.Length)
			parts.Add(chain.Substring(start));
		return parts;
	}
}
