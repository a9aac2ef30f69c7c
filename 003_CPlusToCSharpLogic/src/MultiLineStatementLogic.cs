using System;
using System.Collections.Generic;
using System.Text;

/// <summary>
/// The first pass. It brings C++ text into the one-statement-per-line shape the later passes read:
/// block comments become line comments, raw strings are stored on one line, statements split over
/// several lines are joined, "{" stands alone on its line and "}" starts a line, and directives
/// stay on their own lines. It also records what the main pass needs to know about the text
/// (include guards, macros defined inside conditionals, file-scope globals).
/// </summary>
internal static class MultiLineStatementLogic
{
	internal const string RawStringOpenTag = "DorbevoTempRawStringOpenTag";
	internal const string RawStringCloseTag = "DorbevoTempRawStringCloseTag";
	internal const string RawStringLineJoin = "DorbevoTempRawStringStringLiteralLineJoin";
	internal const string RawStringBackslash = "DorbevoTempRawStringBackslash";
	internal const string RawStringDoubleQuote = "DorbevoTempRawStringDoubleQuote";

	/// <summary>
	/// Written by the first pass for a leading global-scope "::"; FinalPass turns it into "Globals.".
	/// </summary>
	internal const string GlobalScopeMarker = "DorbevoGlobalScope";

	private enum BlockKind { Code, Type, Enum, Namespace, Extern }

	/// <summary>
	/// One physical line after comments were normalised: the code part (with its indentation) and
	/// the text of its line comment, or null when it has none.
	/// </summary>
	private sealed class SourceLine
	{
		public string Code = "";
		public string? Comment;
	}


	/// <summary>
	/// Returns the text in the first-pass shape, with CRLF line ends, or "" when cancelled.
	/// useGlobalsClass is set (never cleared) when the text declares functions or variables at
	/// file scope, outside any type. standalone is true for text that is not a project file (an
	/// in-memory input or a lambda body).
	/// </summary>
	internal static string JoinStatements(string text, bool standalone, bool isSnippet, string fileName, ref bool useGlobalsClass, MixedRealResults tracker, MixedRealContext macros)
	{
		List<string> physical = SplitAllLines(text);

		RemoveContinuations(physical);

		List<SourceLine> lines = NormalizeComments(physical);
		if (AppCore.CancelRequested)
			return "";

		if (tracker != null)
			FindIncludeGuards(lines, tracker);

		StatementJoiner joiner = new StatementJoiner(lines, macros);
		List<string> result = joiner.Run();
		if (AppCore.CancelRequested)
			return "";

		// A code snippet is converted as method code, so nothing in it is a file-scope global.
		if (joiner.HasFileScopeGlobals && !isSnippet)
			useGlobalsClass = true;

		// Blank lines after the last statement carry nothing.
		while (result.Count > 1 && result[result.Count - 1].Trim().Length == 0)
			result.RemoveAt(result.Count - 1);

		return string.Join("\r\n", result);
	}

	/// <summary>
	/// Splits on CRLF, LF or a lone CR (the samples use CR only).
	/// </summary>
	internal static List<string> SplitAllLines(string text)
	{
		List<string> lines = new List<string>();
		int start = 0;
		for (int index = 0; index < text.Length; index++)
		{
			char c = text[index];
			if (c == '\r' || c == '\n')
			{
				lines.Add(text.Substring(start, index - start));
				if (c == '\r' && index + 1 < text.Length && text[index + 1] == '\n')
					index++;
				start = index + 1;
			}
		}
		lines.Add(text.Substring(start));
		return lines;
	}

	/// <summary>
	/// Joins every line that ends in a backslash with the next one and removes the joined entries.
	/// A backslash inside a line comment is left alone.
	/// </summary>
	internal static void RemoveContinuations(List<string> lines)
	{
		for (int index = 0; index < lines.Count - 1; index++)
		{
			string line = lines[index].TrimEnd();
			while (line.EndsWith('\\') && !EndsInsideLineComment(line) && index + 1 < lines.Count)
			{
				string next = lines[index + 1];
				line = line.Substring(0, line.Length - 1).TrimEnd() + " " + next.Trim();
				lines.RemoveAt(index + 1);
				line = line.TrimEnd();
			}
			if (line.Length != lines[index].TrimEnd().Length)
				lines[index] = line;
		}
	}

	private static bool EndsInsideLineComment(string line)
	{
		return CodeScanner.FindLineComment(line) > -1;
	}

	/// <summary>
	/// Turns block comments into line comments and raw strings into one-line tagged strings, and
	/// separates each line into code and comment.
	/// </summary>
	private static List<SourceLine> NormalizeComments(List<string> physical)
	{
		string text = string.Join("\n", physical);
		List<SourceLine> lines = new List<SourceLine>();
		StringBuilder code = new StringBuilder();
		StringBuilder? comment = null;

		void Flush()
		{
			string codeText = code.ToString();
			// A comment-only line keeps its indentation.
			if (codeText.Trim().Length == 0)
				codeText = comment != null ? codeText : "";
			else
				codeText = codeText.TrimEnd();
			lines.Add(new SourceLine { Code = codeText, Comment = comment?.ToString().TrimEnd() });
			code.Clear();
			comment = null;
		}

		void AddComment(string part)
		{
			if (comment == null)
				comment = new StringBuilder(part);
			else if (part.Trim().Length > 0)
				comment.Append(' ').Append(part.Trim());
		}

		int i = 0;
		while (i < text.Length)
		{
			if (AppCore.CancelRequested)
				return lines;

			char c = text[i];
			if (c == '\n')
			{
				Flush();
				i++;
				continue;
			}
			if (c == '/' && i + 1 < text.Length && text[i + 1] == '/')
			{
				int end = text.IndexOf('\n', i);
				if (end == -1)
					end = text.Length;
				AddComment(text.Substring(i + 2, end - i - 2));
				i = end;
				continue;
			}
			if (c == '/' && i + 1 < text.Length && text[i + 1] == '*')
			{
				int end = text.IndexOf("*/", i + 2, StringComparison.Ordinal);
				if (end == -1)
					end = text.Length;
				string content = text.Substring(i + 2, end - i - 2);
				i = Math.Min(end + 2, text.Length);

				List<string> parts = SplitAllLines(content);
				if (parts.Count == 1)
				{
					int lineEnd = text.IndexOf('\n', i);
					string rest = text.Substring(i, (lineEnd == -1 ? text.Length : lineEnd) - i).Trim();
					// A comment between code on both sides, as in "f(a /* x */, b)", is dropped;
					// otherwise it becomes the line's comment.
					if (code.ToString().Trim().Length > 0 && rest.Length > 0 && !rest.StartsWith("//") && !rest.StartsWith("/*"))
					{
						// One space stands for the comment, unless one is already there.
						if (code[code.Length - 1] != ' ' && code[code.Length - 1] != '\t')
							code.Append(' ');
						while (i < text.Length && (text[i] == ' ' || text[i] == '\t'))
							i++;
					}
					else
						AddComment(" " + CleanBlockCommentLine(content).Trim());
					continue;
				}

				string indent = LeadingWhitespace(code.ToString());
				if (code.ToString().Trim().Length == 0)
					indent = code.ToString();
				AddComment(" " + CleanBlockCommentLine(parts[0]).Trim());
				if (code.ToString().Trim().Length == 0 && comment != null && comment.ToString().Trim().Length == 0)
					comment = null;
				if (code.Length > 0 || comment != null)
					Flush();
				for (int part = 1; part < parts.Count; part++)
				{
					string partText = CleanBlockCommentLine(parts[part]).TrimEnd();
					// The last part is kept only when it holds text; the closing "*/" line is dropped.
					if (part == parts.Count - 1 && partText.Trim().Length == 0)
						break;
					code.Append(indent);
					comment = new StringBuilder(" " + partText.Trim());
					Flush();
				}
				// Code after the closing "*/" continues on a line of its own; a closing line with
				// nothing else on it leaves no blank line behind.
				int restEnd = text.IndexOf('\n', i);
				if (restEnd == -1)
					restEnd = text.Length;
				if (text.Substring(i, restEnd - i).Trim().Length == 0)
				{
					i = Math.Min(restEnd + 1, text.Length);
					continue;
				}
				code.Append(indent);
				continue;
			}
			if (c == '"' || c == '\'')
			{
				if (c == '\'' && IsDigitSeparator(text, i))
				{
					code.Append(c);
					i++;
					continue;
				}
				if (c == '"' && IsRawStringStart(text, i, out int prefixLength))
				{
					if (TryReadRawString(text, i, out string encoded, out int next))
					{
						code.Length -= prefixLength;
						code.Append(encoded);
						i = next;
						continue;
					}
				}
				int close = CodeScanner.FindLiteralEnd(text, i);
				code.Append(text, i, close - i);
				i = close;
				continue;
			}
			code.Append(c);
			i++;
		}
		Flush();
		return lines;
	}

	/// <summary>
	/// Removes the " * " decoration that block comment lines often start with.
	/// </summary>
	private static string CleanBlockCommentLine(string part)
	{
		string trimmed = part.TrimStart();
		if (trimmed.StartsWith("*") && !trimmed.StartsWith("*/"))
			return trimmed.Substring(1);
		return part;
	}

	internal static string LeadingWhitespace(string line)
	{
		int index = 0;
		while (index < line.Length && (line[index] == ' ' || line[index] == '\t'))
			index++;
		return line.Substring(0, index);
	}

	/// <summary>
	/// A quote after a digit inside a number, as in 1'000'000, is a digit separator.
	/// </summary>
	private static bool IsDigitSeparator(string text, int index)
	{
		if (index == 0 || index + 1 >= text.Length || !Uri.IsHexDigit(text[index + 1]))
			return false;
		int start = index - 1;
		while (start >= 0 && (char.IsLetterOrDigit(text[start]) || text[start] == '\'' || text[start] == '.'))
			start--;
		start++;
		return start < index && char.IsDigit(text[start]);
	}

	/// <summary>
	/// True for the quote of R"...", LR"...", uR"...", UR"..." or u8R"..." when the prefix starts a
	/// token; prefixLength is the number of characters before the quote that belong to it.
	/// </summary>
	private static bool IsRawStringStart(string text, int quoteIndex, out int prefixLength)
	{
		prefixLength = 0;
		if (quoteIndex == 0 || text[quoteIndex - 1] != 'R')
			return false;
		int start = quoteIndex - 1;
		string before = text.Substring(Math.Max(0, start - 2), start - Math.Max(0, start - 2));
		if (before.EndsWith("u8"))
			start -= 2;
		else if (before.EndsWith("L") || before.EndsWith("u") || before.EndsWith("U"))
			start -= 1;
		if (start > 0 && (char.IsLetterOrDigit(text[start - 1]) || text[start - 1] == '_'))
			return false;
		prefixLength = quoteIndex - start;
		return true;
	}

	private static bool TryReadRawString(string text, int quoteIndex, out string encoded, out int next)
	{
		encoded = "";
		next = quoteIndex;
		int open = text.IndexOf('(', quoteIndex + 1);
		if (open == -1 || open - quoteIndex - 1 > 16)
			return false;
		string delimiter = text.Substring(quoteIndex + 1, open - quoteIndex - 1);
		if (delimiter.IndexOfAny(new[] { ' ', '\\', '\n', '"', ')' }) > -1)
			return false;
		string terminator = ")" + delimiter + "\"";
		int close = text.IndexOf(terminator, open + 1, StringComparison.Ordinal);
		if (close == -1)
			return false;
		string content = text.Substring(open + 1, close - open - 1);
		content = content.Replace("\\", RawStringBackslash).Replace("\"", RawStringDoubleQuote).Replace("\n", RawStringLineJoin);
		encoded = "\"" + RawStringOpenTag + content + RawStringCloseTag + "\"";
		next = close + terminator.Length;
		return true;
	}

	/// <summary>
	/// Finds include guards (#ifndef X / #define X at the top of a file or an embedded header,
	/// with the matching #endif last) and "#pragma once", and records them in the tracker.
	/// </summary>
	private static void FindIncludeGuards(List<SourceLine> lines, MixedRealResults tracker)
	{
		for (int index = 0; index < lines.Count; index++)
		{
			string code = lines[index].Code.Trim();
			if (!code.StartsWith("#"))
				continue;
			string directive = MixedRealResults.NormalizeDirective(code);
			string guard = MixedRealResults.GuardNameOf(directive);
			if (guard.Length == 0)
				continue;

			int defineIndex = NextCodeLine(lines, index + 1);
			if (defineIndex == -1)
				continue;
			string define = MixedRealResults.NormalizeDirective(lines[defineIndex].Code.Trim());
			if (define != "#define " + guard)
				continue;

			// The guard must be closed by an #endif after which only blank lines, comments or the
			// end of an embedded header follow.
			int endIndex = FindMatchingEndif(lines, index);
			if (endIndex == -1)
				continue;
			int after = NextCodeLine(lines, endIndex + 1);
			if (after == -1 || IsEmbeddedHeaderEnd(lines, endIndex + 1, after))
				tracker.AddIncludeGuard(guard);
		}
	}

	private static bool IsEmbeddedHeaderEnd(List<SourceLine> lines, int from, int nextCode)
	{
		for (int index = from; index < nextCode; index++)
		{
			string? comment = lines[index].Comment;
			if (comment != null && comment.Contains("Dorbevo Original File Option End"))
				return true;
		}
		return false;
	}

	private static int NextCodeLine(List<SourceLine> lines, int from)
	{
		for (int index = from; index < lines.Count; index++)
		{
			if (lines[index].Code.Trim().Length > 0)
				return index;
		}
		return -1;
	}

	private static int FindMatchingEndif(List<SourceLine> lines, int ifIndex)
	{
		int depth = 0;
		for (int index = ifIndex; index < lines.Count; index++)
		{
			string code = lines[index].Code.Trim();
			if (!code.StartsWith("#"))
				continue;
			string directive = MixedRealResults.NormalizeDirective(code);
			if (directive.StartsWith("#if"))
				depth++;
			else if (directive.StartsWith("#endif"))
			{
				depth--;
				if (depth == 0)
					return index;
			}
		}
		return -1;
	}

	/// <summary>
	/// Joins the normalised lines into statements and places braces on their own lines.
	/// </summary>
	private sealed class StatementJoiner
	{
		private readonly List<SourceLine> lines;
		private readonly MixedRealContext? macros;
		private readonly List<string> output = new List<string>();
		private readonly Stack<BlockKind> blocks = new Stack<BlockKind>();
		private readonly Stack<string> braceIndents = new Stack<string>();

		// The statement being collected, its indentation and its comments.
		private readonly StringBuilder current = new StringBuilder();
		private string currentIndent = "";
		private readonly List<string> currentComments = new List<string>();
		// Whole-line comments met inside an unfinished statement; written after it.
		private readonly List<string> deferredLines = new List<string>();

		private int parenDepth;
		private int bracketDepth;
		private int initializerDepth;
		private bool headerClosed;
		private int conditionalDepth;
		// The indent to return to after a statement that followed a control header on its line.
		private string? restoreIndent;
		// The statement written last, for the kind of a '{' that stands on the next line.
		private string lastStatement = "";

		public bool HasFileScopeGlobals { get; private set; }

		public StatementJoiner(List<SourceLine> lines, MixedRealContext? macros)
		{
			this.lines = lines;
			this.macros = macros;
		}

		public List<string> Run()
		{
			for (int index = 0; index < lines.Count; index++)
			{
				if (AppCore.CancelRequested)
					return output;

				SourceLine line = lines[index];
				string code = line.Code;
				string trimmed = code.Trim();

				if (trimmed.StartsWith("#"))
				{
					EmitPending();
					HandleDirective(trimmed);
					output.Add(code + CommentText(line.Comment, code));
					continue;
				}

				if (trimmed.Length == 0)
				{
					if (current.Length == 0)
						output.Add(code + CommentText(line.Comment, code));
					else if (line.Comment != null)
						deferredLines.Add(currentIndent + "//" + line.Comment);
					continue;
				}

				if (current.Length == 0)
					currentIndent = LeadingWhitespace(code);
				if (line.Comment != null)
					currentComments.Add(line.Comment.Trim());

				ScanCode(trimmed);

				if (current.Length > 0 && IsCompleteAtLineEnd(index))
					EmitPending();
				else if (current.Length == 0)
					FlushComments();
			}
			EmitPending();
			return output;
		}

		private static string CommentText(string? comment, string code)
		{
			if (comment == null)
				return "";
			return (code.Trim().Length > 0 ? " //" : "//") + comment;
		}

		private void HandleDirective(string trimmed)
		{
			string directive = MixedRealResults.NormalizeDirective(trimmed);
			if (directive.StartsWith("#if"))
				conditionalDepth++;
			else if (directive.StartsWith("#endif"))
				conditionalDepth = Math.Max(0, conditionalDepth - 1);
			else if (directive.StartsWith("#define "))
			{
				string name = CodeScanner.ReadIdentifier(directive, "#define ".Length);
				macros?.RecordDefine(name, conditionalDepth);
			}
		}

		/// <summary>
		/// Reads the code of one line character by character, ending statements and splitting
		/// braces off as it goes.
		/// </summary>
		private void ScanCode(string code)
		{
			if (current.Length > 0)
				current.Append(' ');

			int i = 0;
			while (i < code.Length)
			{
				char c = code[i];
				if (c == '"' || (c == '\'' && !IsDigitSeparator(code, i)))
				{
					int end = CodeScanner.FindLiteralEnd(code, i);
					current.Append(code, i, end - i);
					i = end;
					continue;
				}

				bool topLevel = parenDepth == 0 && bracketDepth == 0 && initializerDepth == 0;

				switch (c)
				{
					case '(':
						parenDepth++;
						break;
					case ')':
						if (parenDepth > 0)
							parenDepth--;
						break;
					case '[':
						bracketDepth++;
						break;
					case ']':
						if (bracketDepth > 0)
							bracketDepth--;
						break;
				}

				if (c == '{' && topLevel)
				{
					if (IsBlockBrace(current.ToString().Trim()))
					{
						// A brace on its own line belongs to the header written just before it.
						BlockKind kind = KindOfBlock(current.Length > 0 ? current.ToString().Trim() : lastStatement);
						if (current.Length > 0)
							EmitPending();
						restoreIndent = null;
						string braceIndent = currentIndent;
						i++;
						SkipSpaces(code, ref i);
						output.Add(braceIndent + "{" + (i >= code.Length ? TakeComments() : ""));
						blocks.Push(kind);
						braceIndents.Push(braceIndent);
						if (i < code.Length)
							currentIndent = braceIndent + "\t";
						continue;
					}
					initializerDepth++;
					current.Append(c);
					i++;
					continue;
				}
				if (c == '{')
				{
					if (parenDepth == 0 && bracketDepth == 0)
						initializerDepth++;
					current.Append(c);
					i++;
					continue;
				}
				if (c == '}' && initializerDepth > 0 && parenDepth == 0 && bracketDepth == 0)
				{
					initializerDepth--;
					current.Append(c);
					i++;
					continue;
				}
				if (c == '}' && topLevel)
				{
					if (current.Length > 0)
						EmitPending();
					if (blocks.Count > 0)
						blocks.Pop();
					lastStatement = "";
					string closing = braceIndents.Count > 0 ? braceIndents.Pop() : currentIndent;
					i++;
					// "};" and "} name;" keep their declarator on the closing line; any other text
					// (else, while, catch) starts a new line.
					int restStart = i;
					SkipSpaces(code, ref restStart);
					string rest = code.Substring(restStart);
					int semicolon = rest.IndexOf(';');
					if (semicolon > -1 && IsDeclaratorList(rest.Substring(0, semicolon)))
					{
						string declarator = rest.Substring(0, semicolon).Trim();
						i = restStart + semicolon + 1;
						SkipSpaces(code, ref i);
						output.Add(closing + "}" + (declarator.Length > 0 ? " " + declarator : "") + ";" + (i >= code.Length ? TakeComments() : ""));
					}
					else
					{
						i = restStart;
						output.Add(closing + "}" + (i >= code.Length ? TakeComments() : ""));
					}
					currentIndent = closing;
					continue;
				}

				current.Append(c);
				i++;

				if (!topLevel && !(c == ')' && parenDepth == 0))
					continue;

				if (c == ';' && parenDepth == 0 && bracketDepth == 0 && initializerDepth == 0)
				{
					EmitPending();
					SkipSpaces(code, ref i);
					continue;
				}

				// A control header ends with the parenthesis that closes its condition; a statement
				// that follows on the same line goes to a line of its own.
				if (c == ')' && parenDepth == 0 && bracketDepth == 0 && initializerDepth == 0 && !headerClosed && IsControlHeader(current.ToString().Trim()))
				{
					headerClosed = true;
					int next = i;
					SkipSpaces(code, ref next);
					if (next < code.Length && code[next] != ';' && code[next] != '{')
					{
						SplitSubStatement();
						i = next;
					}
					continue;
				}

				if (c == ':' && topLevel && IsLabel(current.ToString().Trim(), code, i))
				{
					EmitPending();
					SkipSpaces(code, ref i);
					continue;
				}

				// "else", "do" and "try" followed by a statement on the same line.
				if (topLevel && (i == code.Length || code[i] == ' ' || code[i] == '\t'))
				{
					string statement = current.ToString().Trim();
					if (statement == "else" || statement == "do" || statement == "try")
					{
						int next = i;
						SkipSpaces(code, ref next);
						if (next < code.Length && code[next] != '{' && !(statement == "else" && StartsWithWord(code.Substring(next), "if")))
						{
							SplitSubStatement();
							i = next;
						}
					}
				}

				// Enum members on one line are written one per line.
				if (c == ',' && topLevel && blocks.Count > 0 && blocks.Peek() == BlockKind.Enum)
				{
					EmitPending();
					SkipSpaces(code, ref i);
				}
			}
		}

		/// <summary>
		/// Ends a control header (or else/do) whose statement follows on the same line; that
		/// statement is written one indent deeper.
		/// </summary>
		private void SplitSubStatement()
		{
			string headerIndent = currentIndent;
			string? outerIndent = restoreIndent;
			restoreIndent = null;
			EmitPending();
			restoreIndent = outerIndent ?? headerIndent;
			currentIndent = headerIndent + "\t";
		}

		private static void SkipSpaces(string code, ref int index)
		{
			while (index < code.Length && (code[index] == ' ' || code[index] == '\t'))
				index++;
		}

		/// <summary>
		/// Decides at the end of a physical line whether the collected statement is complete even
		/// though it does not end in ';'.
		/// </summary>
		private bool IsCompleteAtLineEnd(int index)
		{
			if (parenDepth > 0 || bracketDepth > 0 || initializerDepth > 0)
				return false;

			string statement = current.ToString().Trim();
			if (statement.Length == 0)
				return false;

			if (statement == "else" || statement == "do" || statement == "try")
				return true;

			if (IsControlHeader(statement) && headerClosed)
				return true;

			if (statement.EndsWith(",") && blocks.Count > 0 && blocks.Peek() == BlockKind.Enum)
				return true;

			if (StartsWithWord(statement, "template") && statement.EndsWith(">") && AngleBalanced(statement))
				return true;

			string next = NextCodeText(index + 1);
			if (next.Length == 0)
				return true;
			if (next.StartsWith("#"))
				return true;
			if (next.StartsWith("{"))
				return IsBlockBrace(statement);
			if (next.StartsWith("}"))
				return true;

			if (statement.EndsWith(")"))
				return !StartsContinuation(next);

			// A lone upper-case macro invocation such as Q_OBJECT or DECLARE_X.
			if (IsMacroName(statement) && !StartsContinuation(next))
				return true;

			// The last enum member before the closing brace.
			return false;
		}

		private string NextCodeText(int from)
		{
			for (int index = from; index < lines.Count; index++)
			{
				string code = lines[index].Code.Trim();
				if (code.Length > 0)
					return code;
			}
			return "";
		}

		private static bool StartsContinuation(string next)
		{
			string[] starts = { ":", "const", "->", "override", "final", "noexcept", "throw", "=", "&&", "||", "+", "-", "*", "/", "%", "?", ".", "<<", ">>", ",", ")", "]", ";", "requires", "&", "|", "^", "<", ">", "volatile" };
			foreach (string start in starts)
			{
				if (next.StartsWith(start))
				{
					if (char.IsLetter(start[0]))
						return StartsWithWord(next, start);
					return true;
				}
			}
			return false;
		}

		private static bool IsMacroName(string statement)
		{
			int index = 0;
			while (index < statement.Length && (char.IsUpper(statement[index]) || char.IsDigit(statement[index]) || statement[index] == '_'))
				index++;
			return index == statement.Length && statement.Length > 1 && char.IsUpper(statement[0]);
		}

		private static bool NeedsInitializer(string statement)
		{
			return statement.EndsWith("=") || statement.EndsWith("(") || statement.EndsWith(",") || statement == "return" || statement.EndsWith(" return");
		}

		/// <summary>
		/// Writes the collected statement, its comments and any whole-line comments met inside it.
		/// </summary>
		private void EmitPending()
		{
			string statement = current.ToString().Trim();
			if (statement.Length > 0)
			{
				if (blocks.Count == 0 || AllNamespaces())
				{
					if (IsFileScopeGlobal(statement))
						HasFileScopeGlobals = true;
				}
				// A template header goes on its own line: the main pass reads it before the type or
				// method header that follows.
				if (StartsWithWord(statement, "template"))
				{
					int end = CodeScanner.FindTemplateHeaderEnd(statement);
					if (end > -1 && end < statement.Length && statement.Substring(end).Trim().Length > 0)
					{
						output.Add(currentIndent + statement.Substring(0, end).TrimEnd());
						statement = statement.Substring(end).Trim();
					}
				}
				string line = currentIndent + statement;
				output.Add(line + TakeComments());
				lastStatement = statement;
			}
			if (statement.Length > 0 && restoreIndent != null)
			{
				currentIndent = restoreIndent;
				restoreIndent = null;
			}
			current.Clear();
			parenDepth = 0;
			bracketDepth = 0;
			initializerDepth = 0;
			headerClosed = false;
			FlushComments();
		}

		private string TakeComments()
		{
			if (currentComments.Count == 0)
				return "";
			string text = string.Join(" ", currentComments);
			currentComments.Clear();
			return " // " + text.Trim();
		}

		private void FlushComments()
		{
			if (current.Length > 0)
				return;
			if (currentComments.Count > 0)
			{
				output.Add(currentIndent + "// " + string.Join(" ", currentComments).Trim());
				currentComments.Clear();
			}
			output.AddRange(deferredLines);
			deferredLines.Clear();
		}

		private bool AllNamespaces()
		{
			foreach (BlockKind kind in blocks)
			{
				if (kind != BlockKind.Namespace && kind != BlockKind.Extern)
					return false;
			}
			return true;
		}

		/// <summary>
		/// A function definition or declaration, or a variable, at file or namespace scope; types,
		/// typedefs, using lines, templates of types and forward declarations do not count.
		/// </summary>
		private static bool IsFileScopeGlobal(string statement)
		{
			string text = statement;
			if (StartsWithWord(text, "template"))
			{
				int end = CodeScanner.FindTemplateHeaderEnd(text);
				if (end == -1)
					return false;
				text = text.Substring(end).Trim();
				if (text.Length == 0)
					return false;
			}
			string[] notGlobal = { "class", "struct", "union", "enum", "namespace", "typedef", "using", "friend", "static_assert", "extern", "public", "private", "protected", "case", "default", "return", "else", "do", "try", "if", "for", "while", "switch", "catch", "goto", "break", "continue", "throw" };
			foreach (string word in notGlobal)
			{
				if (StartsWithWord(text, word))
				{
					// "extern int x;" declares a global that is defined elsewhere; "extern "C"" opens
					// a block.
					return false;
				}
			}
			if (text.StartsWith("[") || text.StartsWith("}") || text.StartsWith("{") || text == ";")
				return false;
			if (IsMacroName(text.TrimEnd(';')))
				return false;
			// A declaration has at least a type and a name before any '(' or '=' or ';'.
			int stop = text.IndexOfAny(new[] { '(', '=', ';', '{', '[' });
			// "T operator+(" declares an operator function: its head ends at the keyword.
			int op = CodeScanner.IndexOfWord(text, "operator");
			if (op > -1 && op < stop)
				stop = op + "operator".Length;
			string head = (stop == -1 ? text : text.Substring(0, stop)).Trim();
			if (head.Length == 0)
				return false;
			// "T A::f(" or "T A::x = 1;" defines a member of a type, not a global.
			if (head.Contains("::"))
			{
				string name = head.Substring(head.LastIndexOfAny(new[] { ' ', '*', '&' }) + 1);
				if (name.Contains("::") && !name.StartsWith("::"))
					return false;
			}
			// Only a declaration head: names, qualifiers, template arguments and pointer marks.
			foreach (char c in head)
			{
				if (!(char.IsLetterOrDigit(c) || c == '_' || c == ' ' || c == '\t' || c == ':' || c == '<' || c == '>' || c == ',' || c == '*' || c == '&'))
					return false;
			}
			if (head.Contains("<<") || head.Contains(">>") && !head.Contains('<'))
				return false;
			string[] words = head.Replace('*', ' ').Replace('&', ' ').Split(new[] { ' ', '\t' }, StringSplitOptions.RemoveEmptyEntries);
			if (words.Length < 2)
				return false;
			// A call statement such as "foo(x);" has a single word before '('.
			return true;
		}

		private static bool IsDeclaratorList(string text)
		{
			foreach (char c in text)
			{
				if (!(char.IsLetterOrDigit(c) || c == '_' || c == ' ' || c == ',' || c == '*' || c == '&' || c == '[' || c == ']' || c == '\t'))
					return false;
			}
			string trimmed = text.Trim();
			return trimmed.Length == 0 || !(StartsWithWord(trimmed, "while") || StartsWithWord(trimmed, "else") || StartsWithWord(trimmed, "catch"));
		}

		private static bool IsControlHeader(string statement)
		{
			string text = statement;
			if (StartsWithWord(text, "else"))
				text = text.Substring(4).TrimStart();
			foreach (string word in new[] { "if", "for", "while", "switch", "catch" })
			{
				if (StartsWithWord(text, word))
				{
					string rest = text.Substring(word.Length).TrimStart();
					if (word == "if" && StartsWithWord(rest, "constexpr"))
						rest = rest.Substring("constexpr".Length).TrimStart();
					return rest.StartsWith("(");
				}
			}
			return false;
		}

		/// <summary>
		/// True when the ':' just read ends an access specifier, a case or default label, or a
		/// goto label.
		/// </summary>
		private static bool IsLabel(string statement, string code, int nextIndex)
		{
			if (nextIndex < code.Length && code[nextIndex] == ':')
				return false;
			string text = statement.Substring(0, statement.Length - 1).TrimEnd();
			if (text.EndsWith(":"))
				return false;
			if (text == "public" || text == "private" || text == "protected" || text == "default" || text == "signals" || text == "public slots" || text == "private slots" || text == "protected slots")
				return true;
			if (StartsWithWord(text, "case"))
				return !text.Contains('?');
			if (text.Length > 0 && CodeScanner.ReadIdentifier(text, 0) == text)
				return text != "std";
			return false;
		}

		/// <summary>
		/// Decides whether a '{' opens a block or is part of an expression (an initializer list or
		/// a lambda body), from the statement text before it.
		/// </summary>
		private static bool IsBlockBrace(string statement)
		{
			if (statement.Length == 0)
				return true;

			if (NeedsInitializer(statement))
				return false;
			char last = statement[statement.Length - 1];
			if ("=([,{?!~+-*/%^|&<".IndexOf(last) > -1)
				return false;
			if (StartsWithWord(statement, "return") || StartsWithWord(statement, "co_return") || StartsWithWord(statement, "throw"))
				return false;

			if (HasTopLevelAssignment(statement))
				return false;

			if (StartsWithTypeKeyword(statement) || StartsWithWord(statement, "namespace") || StartsWithWord(statement, "extern") || StartsWithWord(statement, "inline namespace"))
				return true;
			if (statement == "else" || statement == "do" || statement == "try" || statement.EndsWith(" try"))
				return true;

			if (last == ')' || last == '}' || last == ']')
				return last == ')' || HasConstructorInitializer(statement);

			// "Ctor() : a(1), b{2}": a member initialised with braces in the initializer list.
			if (CodeScanner.IsIdentifierChar(last) && HasConstructorInitializer(statement))
			{
				int separator = Math.Max(statement.LastIndexOf(','), statement.LastIndexOf(':'));
				string member = statement.Substring(separator + 1).Trim();
				if (member.Length > 0 && CodeScanner.ReadIdentifier(member, 0) == member)
					return false;
			}

			if (statement.Contains(')'))
				return true;

			return false;
		}

		private static bool StartsWithTypeKeyword(string statement)
		{
			string text = statement;
			if (StartsWithWord(text, "template"))
			{
				int end = CodeScanner.FindTemplateHeaderEnd(text);
				if (end == -1)
					return false;
				text = text.Substring(end).TrimStart();
			}
			if (StartsWithWord(text, "typedef"))
				text = text.Substring("typedef".Length).TrimStart();
			if (StartsWithWord(text, "export"))
				text = text.Substring("export".Length).TrimStart();
			return StartsWithWord(text, "class") || StartsWithWord(text, "struct") || StartsWithWord(text, "union") || StartsWithWord(text, "enum") || StartsWithWord(text, "interface") || StartsWithWord(text, "__interface");
		}

		private static BlockKind KindOfBlock(string statement)
		{
			if (statement.Length == 0)
				return BlockKind.Code;
			if (StartsWithWord(statement, "namespace") || StartsWithWord(statement, "inline namespace"))
				return BlockKind.Namespace;
			if (StartsWithWord(statement, "extern") && !statement.Contains('('))
				return BlockKind.Extern;
			if (StartsWithTypeKeyword(statement) && !statement.Contains('('))
			{
				string text = statement;
				if (StartsWithWord(text, "typedef"))
					text = text.Substring("typedef".Length).TrimStart();
				return StartsWithWord(text, "enum") ? BlockKind.Enum : BlockKind.Type;
			}
			return BlockKind.Code;
		}

		/// <summary>
		/// "Ctor() : a(1), b{2}" : a ':' at the top level after the parameter list.
		/// </summary>
		private static bool HasConstructorInitializer(string statement)
		{
			int close = statement.IndexOf(')');
			if (close == -1)
				return false;
			int colon = statement.IndexOf(':', close);
			return colon > -1 && (colon + 1 >= statement.Length || statement[colon + 1] != ':');
		}

		private static bool HasTopLevelAssignment(string statement)
		{
			int depth = 0;
			for (int index = 0; index < statement.Length; index++)
			{
				char c = statement[index];
				if (c == '"' || c == '\'')
				{
					index = CodeScanner.FindLiteralEnd(statement, index) - 1;
					continue;
				}
				if (c == '(' || c == '[' || c == '{')
					depth++;
				else if (c == ')' || c == ']' || c == '}')
					depth--;
				else if (c == '=' && depth == 0)
				{
					char before = index > 0 ? statement[index - 1] : ' ';
					char after = index + 1 < statement.Length ? statement[index + 1] : ' ';
					if (after == '=' || "=!<>+-*/%&|^".IndexOf(before) > -1)
					{
						index++;
						continue;
					}
					// "operator=" and "= default"/"= delete" on a header are not assignments.
					string head = statement.Substring(0, index).TrimEnd();
					if (head.EndsWith("operator"))
						continue;
					return true;
				}
			}
			return false;
		}

		private static bool AngleBalanced(string statement)
		{
			int depth = 0;
			foreach (char c in statement)
			{
				if (c == '<')
					depth++;
				else if (c == '>')
					depth--;
			}
			return depth == 0;
		}
	}

	private sealed class Macro
	{
		public List<string>? Parameters;
		public bool Variadic;
		public string Body = "";
	}

	/// <summary>
	/// The second step of the first pass, for files (lambda bodies skip it). Constant-valued
	/// object-like macros ("#define PI 3.14") move into the DefineConstants store and their uses
	/// become DefineConstants.NAME; with ReplaceMacrosInline on, the uses of every other macro are
	/// expanded in the code lines (function-like macros with #, #@, ## and __VA_ARGS__). The other
	/// #define lines stay for the main pass, which writes the note about the replacement. The
	/// conditional directives are written in their C# form (#ifdef, #ifndef, defined(...)).
	/// </summary>
	internal static string ProcessMacros(string text, string fileName)
	{
		List<string> lines = SplitAllLines(text);
		Dictionary<string, Macro> active = new Dictionary<string, Macro>();
		// Constants an earlier file of the run defined (a header of a project) are known here too.
		HashSet<string> constants = new HashSet<string>(DefineConstantsStore.Names);
		bool expand = Options.Current.ReplaceMacrosInline;

		for (int index = 0; index < lines.Count; index++)
		{
			if (AppCore.CancelRequested)
				return "";

			string line = lines[index];
			string trimmed = line.Trim();
			if (trimmed.StartsWith("#"))
			{
				string directive = MixedRealResults.NormalizeDirective(trimmed);
				if (directive.StartsWith("#define "))
				{
					string name = CodeScanner.ReadIdentifier(directive, "#define ".Length);
					if (name.Length == 0)
						continue;
					active.Remove(name);
					constants.Remove(name);
					Macro? macro = ParseDefine(trimmed, name);
					if (macro == null)
						continue;
					if (macro.Parameters == null && DefineConstantsStore.TryAdd(name, macro.Body))
					{
						constants.Add(name);
						// The constant lives in DefineConstants. The directive leaves the file, or
						// stays as a bare symbol when a conditional tests the name.
						if (IsTestedBeforeRedefinition(lines, index, name))
							lines[index] = LeadingWhitespace(line) + "#define " + name;
						else
						{
							lines.RemoveAt(index);
							index--;
						}
						continue;
					}
					if (macro.Body.Length > 0)
						active[name] = macro;
				}
				else if (directive.StartsWith("#undef "))
				{
					string name = CodeScanner.ReadIdentifier(directive, "#undef ".Length);
					active.Remove(name);
					constants.Remove(name);
				}
				else if (directive.StartsWith("#if") || directive.StartsWith("#elif"))
					lines[index] = ConvertConditionalDirective(line);
				continue;
			}

			if (trimmed.Length == 0 || trimmed.StartsWith("//") || (active.Count == 0 && constants.Count == 0))
				continue;

			int commentIndex = CodeScanner.FindLineComment(line);
			string code = commentIndex == -1 ? line : line.Substring(0, commentIndex);
			string comment = commentIndex == -1 ? "" : line.Substring(commentIndex);
			string converted = ReplaceMacroUses(code, active, constants, expand, 0);
			if (converted != code)
				lines[index] = converted + comment;
		}

		return string.Join("\r\n", lines);
	}

	/// <summary>
	/// Writes a C++ conditional directive in C# form: "#ifdef X" becomes "#if X", "#ifndef X"
	/// becomes "#if ! X", "defined(X)" and "defined X" become "X", and a condition that is just 0
	/// or 1 becomes false or true. A trailing comment stays.
	/// </summary>
	private static string ConvertConditionalDirective(string line)
	{
		string indent = LeadingWhitespace(line);
		string text = line.Substring(indent.Length);
		string comment = "";
		int commentIndex = CodeScanner.FindLineComment(text);
		if (commentIndex > -1)
		{
			comment = " " + text.Substring(commentIndex);
			text = text.Substring(0, commentIndex);
		}
		text = text.Trim();

		int keywordStart = 1;
		while (keywordStart < text.Length && char.IsWhiteSpace(text[keywordStart]))
			keywordStart++;
		string keyword = CodeScanner.ReadIdentifier(text, keywordStart);
		string condition = text.Substring(keywordStart + keyword.Length).Trim();

		if (keyword == "ifdef")
		{
			keyword = "if";
			condition = CodeScanner.ReadIdentifier(condition, 0);
		}
		else if (keyword == "ifndef")
		{
			keyword = "if";
			condition = "! " + CodeScanner.ReadIdentifier(condition, 0);
		}
		else
		{
			int at;
			while ((at = CodeScanner.IndexOfWord(condition, "defined")) > -1)
			{
				int next = at + "defined".Length;
				while (next < condition.Length && condition[next] == ' ')
					next++;
				bool parenthesised = next < condition.Length && condition[next] == '(';
				string name = CodeScanner.ReadIdentifier(condition, parenthesised ? next + 1 : next);
				if (name.Length == 0)
					break;
				int end = condition.IndexOf(name, next, StringComparison.Ordinal) + name.Length;
				if (parenthesised)
				{
					int close = condition.IndexOf(')', end);
					if (close == -1)
						break;
					end = close + 1;
				}
				condition = condition.Substring(0, at) + name + condition.Substring(end);
			}
			if (condition == "0")
				condition = "false";
			else if (condition == "1")
				condition = "true";
		}
		return indent + "#" + keyword + (condition.Length > 0 ? " " + condition : "") + comment;
	}

	/// <summary>
	/// True when an #if, #ifdef, #ifndef or #elif line tests the name after its #define at
	/// defineIndex and before the name is defined again or undefined: the #define line is then
	/// kept so the test still works.
	/// </summary>
	private static bool IsTestedBeforeRedefinition(List<string> lines, int defineIndex, string name)
	{
		for (int index = defineIndex + 1; index < lines.Count; index++)
		{
			string trimmed = lines[index].Trim();
			if (!trimmed.StartsWith("#"))
				continue;
			string directive = MixedRealResults.NormalizeDirective(trimmed);
			if ((directive.StartsWith("#define ") || directive.StartsWith("#undef ")) && CodeScanner.ReadIdentifier(directive, directive.IndexOf(' ')) == name)
				return false;
			if ((directive.StartsWith("#if") || directive.StartsWith("#elif")) && ConditionalTestNames(directive).Contains(name))
				return true;
		}
		return false;
	}

	private static HashSet<string> ConditionalTestNames(string directive)
	{
		HashSet<string> names = new HashSet<string>();
		int start = directive.IndexOf(' ');
		if (start == -1)
			return names;
		for (int index = start; index < directive.Length; index++)
		{
			if (!CodeScanner.IsIdentifierChar(directive[index]) || char.IsDigit(directive[index]))
				continue;
			string name = CodeScanner.ReadIdentifier(directive, index);
			if (name.Length == 0)
				continue;
			if (name != "defined")
				names.Add(name);
			index += name.Length;
		}
		return names;
	}

	private static Macro? ParseDefine(string trimmed, string name)
	{
		int nameIndex = trimmed.IndexOf(name, trimmed.IndexOf("define", StringComparison.Ordinal) + "define".Length, StringComparison.Ordinal);
		int after = nameIndex + name.Length;
		Macro macro = new Macro();
		string rest;
		// A '(' right after the name makes a function-like macro.
		if (after < trimmed.Length && trimmed[after] == '(')
		{
			int close = trimmed.IndexOf(')', after);
			if (close == -1)
				return null;
			macro.Parameters = new List<string>();
			foreach (string parameter in trimmed.Substring(after + 1, close - after - 1).Split(','))
			{
				string p = parameter.Trim();
				if (p == "...")
					macro.Variadic = true;
				else if (p.EndsWith("..."))
				{
					macro.Variadic = true;
					macro.Parameters.Add(p.Substring(0, p.Length - 3).Trim());
				}
				else if (p.Length > 0)
					macro.Parameters.Add(p);
			}
			rest = trimmed.Substring(close + 1);
		}
		else
			rest = trimmed.Substring(after);

		int comment = CodeScanner.FindLineComment(rest);
		if (comment > -1)
			rest = rest.Substring(0, comment);
		macro.Body = rest.Trim();
		return macro;
	}

	/// <summary>
	/// Replaces the uses of the active macros and the constants in one code fragment, outside
	/// literals. Expansions are scanned again, up to a fixed depth, so nested macros expand too.
	/// </summary>
	private static string ReplaceMacroUses(string code, Dictionary<string, Macro> active, HashSet<string> constants, bool expand, int depth)
	{
		if (depth > 16)
			return code;

		StringBuilder result = new StringBuilder(code.Length);
		int index = 0;
		bool changed = false;
		while (index < code.Length)
		{
			char c = code[index];
			if (c == '"' || c == '\'')
			{
				int end = CodeScanner.FindLiteralEnd(code, index);
				result.Append(code, index, end - index);
				index = end;
				continue;
			}
			if (!(char.IsLetter(c) || c == '_') || (index > 0 && CodeScanner.IsIdentifierChar(code[index - 1])))
			{
				result.Append(c);
				index++;
				continue;
			}
			string name = CodeScanner.ReadIdentifier(code, index);
			int afterName = index + name.Length;
			string before = result.ToString().TrimEnd();
			bool member = before.EndsWith(".") || before.EndsWith("->") || (before.EndsWith("::") && !before.EndsWith(" ::"));

			if (!member && constants.Contains(name))
			{
				result.Append(DefineConstantsStore.ClassName + "." + name);
				index = afterName;
				changed = true;
				continue;
			}

			if (!member && expand && active.TryGetValue(name, out Macro? macro))
			{
				if (macro.Parameters == null)
				{
					result.Append(macro.Body);
					index = afterName;
					changed = true;
					continue;
				}
				int open = afterName;
				while (open < code.Length && code[open] == ' ')
					open++;
				if (open < code.Length && code[open] == '(')
				{
					int close = CodeScanner.FindClosing(code, open);
					if (close > -1)
					{
						List<string> arguments = SplitArguments(code.Substring(open + 1, close - open - 1));
						result.Append(ExpandFunctionMacro(macro, arguments));
						index = close + 1;
						changed = true;
						continue;
					}
				}
			}

			result.Append(name);
			index = afterName;
		}

		if (!changed)
			return code;
		return ReplaceMacroUses(result.ToString(), active, constants, expand, depth + 1);
	}

	private static List<string> SplitArguments(string text)
	{
		List<string> arguments = new List<string>();
		int depth = 0;
		int start = 0;
		for (int index = 0; index < text.Length; index++)
		{
			char c = text[index];
			if (c == '"' || c == '\'')
			{
				index = CodeScanner.FindLiteralEnd(text, index) - 1;
				continue;
			}
			if (c == '(' || c == '[' || c == '{')
				depth++;
			else if (c == ')' || c == ']' || c == '}')
				depth--;
			else if (c == ',' && depth == 0)
			{
				arguments.Add(text.Substring(start, index - start).Trim());
				start = index + 1;
			}
		}
		if (text.Trim().Length > 0 || arguments.Count > 0)
			arguments.Add(text.Substring(start).Trim());
		return arguments;
	}

	/// <summary>
	/// Substitutes the arguments into the body: "#p" gives a string literal, "#@p" a character
	/// literal, "a ## b" pastes the two tokens, and __VA_ARGS__ takes the remaining arguments.
	/// </summary>
	private static string ExpandFunctionMacro(Macro macro, List<string> arguments)
	{
		List<string> parameters = macro.Parameters ?? new List<string>();
		Dictionary<string, string> values = new Dictionary<string, string>();
		for (int index = 0; index < parameters.Count; index++)
			values[parameters[index]] = index < arguments.Count ? arguments[index] : "";
		if (macro.Variadic)
			values["__VA_ARGS__"] = arguments.Count > parameters.Count ? string.Join(", ", arguments.GetRange(parameters.Count, arguments.Count - parameters.Count)) : "";

		string body = macro.Body;
		StringBuilder result = new StringBuilder();
		int i = 0;
		while (i < body.Length)
		{
			char c = body[i];
			if (c == '"' || c == '\'')
			{
				int end = CodeScanner.FindLiteralEnd(body, i);
				result.Append(body, i, end - i);
				i = end;
				continue;
			}
			if (c == '#' && i + 1 < body.Length && body[i + 1] == '#')
			{
				// Token pasting: the spaces on both sides go.
				while (result.Length > 0 && result[result.Length - 1] == ' ')
					result.Length--;
				i += 2;
				while (i < body.Length && body[i] == ' ')
					i++;
				continue;
			}
			if (c == '#')
			{
				bool charize = i + 1 < body.Length && body[i + 1] == '@';
				int nameStart = i + (charize ? 2 : 1);
				string name = CodeScanner.ReadIdentifier(body, nameStart);
				if (name.Length > 0 && values.TryGetValue(name, out string? value))
				{
					if (charize)
						result.Append('\'' + value + '\'');
					else
						result.Append('"' + value.Replace("\\", "\\\\").Replace("\"", "\\\"") + '"');
					i = body.IndexOf(name, nameStart, StringComparison.Ordinal) + name.Length;
					continue;
				}
			}
			if ((char.IsLetter(c) || c == '_') && (i == 0 || !CodeScanner.IsIdentifierChar(body[i - 1])))
			{
				string name = CodeScanner.ReadIdentifier(body, i);
				result.Append(values.TryGetValue(name, out string? value) ? value : name);
				i += name.Length;
				continue;
			}
			result.Append(c);
			i++;
		}
		return result.ToString();
	}

	/// <summary>
	/// True when the text is C++/CLI (managed C++), which this converter does not take; marker is
	/// set to the construct that gave it away.
	/// </summary>
	internal static bool IsCppCliCode(string text, ref string marker)
	{
		foreach (string line in SplitAllLines(text))
		{
			if (AppCore.CancelRequested)
				return false;
			string code = line;
			int comment = CodeScanner.FindLineComment(code);
			if (comment > -1)
				code = code.Substring(0, comment);
			string trimmed = code.Trim();
			if (trimmed.Length == 0)
				continue;

			if (trimmed.StartsWith("#using"))
			{
				marker = "#using";
				return true;
			}
			foreach (string construct in new[] { "ref class", "ref struct", "value class", "value struct", "interface class", "interface struct" })
			{
				int at = CodeScanner.IndexOfWord(code, construct.Substring(0, construct.IndexOf(' ')));
				if (at > -1 && code.Substring(at).Replace("  ", " ").StartsWith(construct) && IsDeclarationStart(code, at))
				{
					marker = construct;
					return true;
				}
			}
			foreach (string keyword in new[] { "gcnew", "safe_cast", "pin_ptr", "interior_ptr" })
			{
				if (CodeScanner.IndexOfWord(code, keyword) > -1)
				{
					marker = keyword;
					return true;
				}
			}
			// A handle type: "String^ s" or "array<int>^".
			int caret = CodeScanner.IndexOfOutsideLiterals(code, "^");
			while (caret > 0)
			{
				int before = caret - 1;
				while (before >= 0 && code[before] == ' ')
					before--;
				int after = caret + 1;
				while (after < code.Length && code[after] == ' ')
					after++;
				// "String^ s" and "List<String^>": the '^' sits right after the type, and a space or
				// a closing bracket follows; an exclusive or ("a ^ b", "a^b") does not look like that.
				bool typeBefore = before == caret - 1 && (CodeScanner.IsIdentifierChar(code[before]) || code[before] == '>');
				bool nameAfter = after < code.Length && ((after > caret + 1 && (char.IsLetter(code[after]) || code[after] == '_')) || code[caret + 1] == '>' || code[caret + 1] == ',' || code[caret + 1] == ')');
				bool assignedBefore = code.Substring(0, Math.Max(0, before)).TrimEnd().EndsWith("=");
				if (typeBefore && nameAfter && !assignedBefore && code[after] != '=' && LooksLikeHandleDeclaration(code, before))
				{
					marker = "^";
					return true;
				}
				caret = CodeScanner.IndexOfOutsideLiterals(code, "^", caret + 1);
			}
		}
		return false;
	}

	private static bool IsDeclarationStart(string code, int at)
	{
		string before = code.Substring(0, at).Trim();
		return before.Length == 0 || before.EndsWith("public") || before.EndsWith("private") || before.EndsWith(">") || before.EndsWith(":") || before.EndsWith("sealed") || before.EndsWith("abstract");
	}

	/// <summary>
	/// "Type^ name" where the type is a single (possibly qualified or generic) name that starts the
	/// declaration, a parameter or a cast; an expression such as "a ^ b" does not match.
	/// </summary>
	private static bool LooksLikeHandleDeclaration(string code, int typeEnd)
	{
		int start = typeEnd;
		int angle = 0;
		while (start >= 0)
		{
			char c = code[start];
			if (c == '>')
				angle++;
			else if (c == '<')
				angle--;
			else if (!(CodeScanner.IsIdentifierChar(c) || c == ':' || (angle > 0 && (c == ',' || c == ' '))))
				break;
			start--;
		}
		string before = code.Substring(0, start + 1).TrimEnd();
		if (before.Length == 0)
			return true;
		char last = before[before.Length - 1];
		return last == '(' || last == ',' || last == '<' || last == '{' || last == ';' || StartsWithWord(before.Substring(before.LastIndexOf(' ') + 1), "const") || before.EndsWith(" static") || before.EndsWith(" virtual");
	}

	/// <summary>
	/// The C++ "using namespace N;" lines one project file needs: globalNamespaces maps each
	/// namespace-scope name declared in the project to its namespace, and every name this file
	/// uses (outside literals and comments) that lives in a namespace the file does not open or
	/// already use adds that namespace. Lines are joined by CRLF; "" when none is needed.
	/// </summary>
	internal static string GetFileUsings(string content, Dictionary<string, string> globalNamespaces)
	{
		if (globalNamespaces == null || globalNamespaces.Count == 0)
			return "";

		HashSet<string> identifiers = new HashSet<string>();
		HashSet<string> declared = new HashSet<string>();
		foreach (string line in SplitAllLines(content))
		{
			string code = line;
			int comment = CodeScanner.FindLineComment(code);
			if (comment > -1)
				code = code.Substring(0, comment);
			string trimmed = code.Trim();
			if (trimmed.StartsWith("#"))
				continue;
			if (StartsWithWord(trimmed, "using") && trimmed.Contains("namespace"))
			{
				string name = trimmed.Substring(trimmed.IndexOf("namespace", StringComparison.Ordinal) + "namespace".Length).Trim().TrimEnd(';').Trim();
				declared.Add(name.Replace(".", "::"));
			}

			for (int index = 0; index < code.Length; index++)
			{
				char c = code[index];
				if (c == '"' || c == '\'')
				{
					index = CodeScanner.FindLiteralEnd(code, index) - 1;
					continue;
				}
				if ((char.IsLetter(c) || c == '_') && (index == 0 || !CodeScanner.IsIdentifierChar(code[index - 1])))
				{
					string name = CodeScanner.ReadIdentifier(code, index);
					// A name qualified in the code needs no using directive.
					bool qualified = index >= 2 && code[index - 1] == ':' && code[index - 2] == ':';
					if (!qualified)
						identifiers.Add(name);
					index += name.Length - 1;
				}
			}
		}

		// Code inside namespace A::B (or one nested in it) sees the names of A::B without a using.
		HashSet<string> opened = OpenedNamespaces(content);
		List<string> usings = new List<string>();
		foreach (KeyValuePair<string, string> entry in globalNamespaces)
		{
			string ns = entry.Value.Replace(".", "::").Trim();
			if (ns.Length == 0 || declared.Contains(ns) || opened.Contains(ns) || opened.Any(name => name.StartsWith(ns + "::", StringComparison.Ordinal)) || !identifiers.Contains(entry.Key))
				continue;
			string line = "using namespace " + ns + ";";
			if (!usings.Contains(line))
				usings.Add(line);
		}
		usings.Sort(StringComparer.Ordinal);
		return string.Join("\r\n", usings);
	}

	/// <summary>
	/// The full C++ names ("Outer::Inner") of the namespaces the content opens, following the
	/// braces, so "namespace Outer { namespace Inner {" on one line or on several gives the same.
	/// An unnamed namespace adds nothing of its own; a namespace alias ("namespace X = Y;") opens none.
	/// </summary>
	private static HashSet<string> OpenedNamespaces(string content)
	{
		HashSet<string> opened = new HashSet<string>(StringComparer.Ordinal);
		// One entry per open brace: the namespace's full name, "" inside an unnamed namespace's
		// parent chain, null for any other block.
		List<string> scopes = new List<string>();
		string pending = null;
		bool inBlockComment = false;
		foreach (string line in SplitAllLines(content))
		{
			if (!inBlockComment && line.TrimStart().StartsWith("#"))
				continue;
			for (int index = 0; index < line.Length; index++)
			{
				char c = line[index];
				if (inBlockComment)
				{
					if (c == '*' && index + 1 < line.Length && line[index + 1] == '/')
					{
						inBlockComment = false;
						index++;
					}
					continue;
				}
				if (c == '/' && index + 1 < line.Length && line[index + 1] == '/')
					break;
				if (c == '/' && index + 1 < line.Length && line[index + 1] == '*')
				{
					inBlockComment = true;
					index++;
					continue;
				}
				if (c == '"' || c == '\'')
				{
					index = CodeScanner.FindLiteralEnd(line, index) - 1;
					continue;
				}
				if (c == '{')
				{
					string parent = null;
					for (int scope = scopes.Count - 1; scope >= 0 && parent == null; scope--)
						parent = scopes[scope];
					string full = null;
					if (pending != null)
					{
						full = pending.Length == 0 ? (parent ?? "") : string.IsNullOrEmpty(parent) ? pending : parent + "::" + pending;
						if (full.Length > 0)
							opened.Add(full);
					}
					scopes.Add(full);
					pending = null;
				}
				else if (c == '}')
				{
					if (scopes.Count > 0)
						scopes.RemoveAt(scopes.Count - 1);
					pending = null;
				}
				else if (c == ';' || c == '=')
					pending = null;
				else if ((char.IsLetter(c) || c == '_') && (index == 0 || !CodeScanner.IsIdentifierChar(line[index - 1])))
				{
					string word = CodeScanner.ReadIdentifier(line, index);
					index += word.Length - 1;
					if (word != "namespace")
						continue;
					// The name, possibly qualified ("A::B"); none for an unnamed namespace.
					int next = index + 1;
					StringBuilder name = new StringBuilder();
					while (next < line.Length)
					{
						if (line[next] == ' ' || line[next] == '\t')
							next++;
						else if (line[next] == ':' && next + 1 < line.Length && line[next + 1] == ':')
						{
							name.Append("::");
							next += 2;
						}
						else if (CodeScanner.IsIdentifierChar(line[next]))
						{
							string part = CodeScanner.ReadIdentifier(line, next);
							name.Append(part);
							next += part.Length;
						}
						else
							break;
					}
					pending = name.ToString();
					index = next - 1;
				}
			}
		}
		return opened;
	}

	/// <summary>
	/// Main-pass step for a statement line that is not a header: a leading global-scope "::" (as
	/// in "::count" or "::Function()") before a free member of the global namespace is written
	/// as the global-scope marker, which the final pass turns into the Globals class; before any
	/// other name (a namespace such as std, or an API function) it is dropped. In a field
	/// declaration only the initializer can refer to a global member, so "::" in the type part is
	/// always dropped.
	/// </summary>
	internal static void ConvertGlobalScopeQualifiers(ref string line, bool isFieldDeclaration)
	{
		int index = -1;
		while ((index = CodeScanner.IndexOfOutsideLiterals(line, "::", index + 1)) > -1)
		{
			int before = index - 1;
			while (before >= 0 && line[before] == ' ')
				before--;
			// Only a "::" that does not follow a name, a template argument list or a closing bracket
			// is the global scope.
			if (before >= 0 && (CodeScanner.IsIdentifierChar(line[before]) || line[before] == '>' || line[before] == ')' || line[before] == ']' || line[before] == ':'))
				continue;
			string name = CodeScanner.ReadIdentifier(line, index + 2);
			if (name.Length == 0)
				continue;
			bool inInitializer = !isFieldDeclaration || line.LastIndexOf('=', index) > -1;
			string afterName = line.Substring(index + 2).TrimStart().Substring(name.Length).TrimStart();
			if (inInitializer && !afterName.StartsWith("::") && CPlusToCSharpLogic.Language.CodeFix.GlobalClassConversion.IsGlobalNamespaceMember(name))
			{
				line = line.Substring(0, index) + GlobalScopeMarker + line.Substring(index);
				index += GlobalScopeMarker.Length + 1;
			}
			else
			{
				line = line.Remove(index, 2);
				index--;
			}
		}
	}

	/// <summary>
	/// Main-pass preparation of the first-pass lines: trailing white space goes, and a lone ';'
	/// (an empty declaration) outside any block is marked "ignore", since C# allows none there.
	/// </summary>
	internal static void PrepareLines(List<string> lines)
	{
		int depth = 0;
		for (int index = 0; index < lines.Count; index++)
		{
			string line = lines[index].TrimEnd();
			if (line.Length != lines[index].Length)
				lines[index] = line;
			string trimmed = line.TrimStart();
			if (trimmed == "{")
				depth++;
			else if (trimmed.StartsWith("}"))
				depth = Math.Max(0, depth - 1);
			else if (trimmed == ";" && depth == 0)
				lines[index] = "ignore";
		}
	}

	internal static bool StartsWithWord(string text, string word)
	{
		if (!text.StartsWith(word, StringComparison.Ordinal))
			return false;
		return text.Length == word.Length || !(char.IsLetterOrDigit(text[word.Length]) || text[word.Length] == '_');
	}
}
