/*
 * Runs the last per-line pass of a C++ to C# conversion. It splits the source into lines and
 * blanks out namespace blocks with no content. It then walks the lines, passes code lines through
 * the type, keyword, operator, statement, cast and literal converters, formats them and appends
 * them to one output buffer. Top-level #define and #undef lines are held back, and only those that
 * a later #if or #elif test uses are written at the head of the result. During a merge, the loop
 * keeps running after the last line while orphaned method implementations are still pending.
 */
using System;
using System.Collections.Generic;
using System.Text;

public static class FinalPass
{

	/// <summary>
	/// Returns the converted text, or an empty string as soon as cancellation is seen.
	/// ignoreLineLimit skips the converted-line limit check, partialClassNames lists the classes
	/// whose declarations get the partial modifier, and the file header is prepended only for a
	/// non-empty fileName.
	/// </summary>
	public static string Execute(string source, HashSet<string> partialClassNames, string fileName, bool ignoreLineLimit = false)
	{
		int startTime = Environment.TickCount;
		StringBuilder output = new StringBuilder(source.Length);
		// A merge run starts by resetting orphaned-method state, so only methods found during this
		// run are pending.
		if (ConversionState.IsMerging)
			OrphanedMethods.Reset();
		// Comment text handed back by ExtractComment; it is written after the line only when the
		// line has no trailing comment.
		string pendingText = "";
		// Set by ExtractComment when the next line continues this one; that next line is then
		// appended without a line break.
		bool joinNextLine = false;
		// Helpers that consume further lines take currentIndex by ref; it is reset to lineIndex
		// for each new line.
		int currentIndex = -1;
		// Every #if and #elif test seen so far, used to decide whether a later top-level define
		// can be moved.
		List<string> directiveTests = new List<string>();
		// Top-level #define and #undef lines removed from their place, each kept once even if
		// repeated.
		HashSet<string> movedDefines = new HashSet<string>();
		// The moved lines that some later test uses; only these are written at the top of the
		// result, so a moved line that no test uses is dropped.
		HashSet<string> testedDefines = new HashSet<string>();
		// Nesting depth of #if blocks; a define inside any block stays where it is.
		int openIfCount = 0;
		List<string> lines = StringHelper.SplitLines(source);
		// Lines of empty namespace blocks become "ignore" and are skipped by the loop.
		IgnoreEmptyNamespaces(lines);
		// namespaceHandled ends the default-namespace check after the first namespace or
		// type-declaring line; namespaceAdded means a namespace was opened here, so later lines
		// are indented and a closing brace is added at the end.
		bool namespaceHandled = false;
		bool namespaceAdded = false;
		int convertedLineCount = 0;
		bool logPerformance = DiagnosticLog.IsEnabled;
		int lineIndex = -1;
		while (lineIndex < lines.Count - 1 || (ConversionState.IsMerging && OrphanedMethods.HasPending))
		{
			if (AppCore.IsCancelled)
				return "";
			if (lineIndex < lines.Count - 1)
			{
				lineIndex++;
				currentIndex = lineIndex;
			}
			else if (ConversionState.IsMerging && lineIndex == lines.Count - 1 && OrphanedMethods.HasPending)
			{
				// The pending methods are handed to AppendPending with the line list and index,
				// and the loop condition is tested again without reading a line.
				OrphanedMethods.AppendPending(lines, ref currentIndex, partialClassNames);
				continue;
			}
			string line = lines[lineIndex];
			if (!(line == "ignore"))
			{
				if (logPerformance)
					DiagnosticLog.LogLine(line, "FinalPass.Execute", fileName);
				// Comments queued for an earlier line are dropped so they are not written with
				// this one.
				ConversionComments.ClearPendingComments();
				bool appendWithoutNewLine = false;
				string trailingComment = "";
				try
				{
					bool isCommentLine = false;
					if (!string.IsNullOrWhiteSpace(line))
					{
						ConversionState.CurrentLine = line;
						bool formatLine = true;
						ReadOnlySpan<char> trimmedLine = line.AsSpan().Trim();
						// A line of a single non-blank character skips conversion and goes
						// straight to formatting.
						if (trimmedLine.Length > 1)
						{
							bool implementationNotFound = false;
							if (!ConversionState.IsMerging)
							{
								// Outside a merge, an implementation that belongs elsewhere is
								// moved and this line is consumed; if its declaration is not
								// found, the line is written unconverted after a task comment.
								if (OrphanedMethods.TryMoveImplementation(ref line, lines, ref currentIndex, out implementationNotFound))
									continue;
								if (implementationNotFound)
								{
									ConversionComments.AddPendingComment(CommentKind.MethodImplementationNotFound);
									ConversionComments.WritePendingComments(output);
									line = StringHelper.NormalizeLine(line);
									formatLine = false;
								}
							}
							if (!implementationNotFound)
							{
								// A continuation flagged by the previous line's ExtractComment
								// makes this line join that one without a line break.
								if (joinNextLine)
								{
									appendWithoutNewLine = true;
									joinNextLine = false;
								}
								CommentLines.ExtractComment(ref line, out pendingText, out var skipConversion, out joinNextLine);
								if (skipConversion)
								{
									formatLine = false;
								}
								else if (StringHelper.StartsWith(line, 0, CommentHelper.LineCommentPrefix, ignoreCase: true))
								{
									// A comment line that CommentLines reports as redundant is
									// dropped.
									if (CommentLines.IsRedundantComment(lines, line, lineIndex))
										continue;
									isCommentLine = true;
									CommentConverter.ConvertCommentLine(ref line, ref trailingComment);
								}
								else
								{
									// The count grows only for code and directive lines, not for
									// comments; at the limit a notice is written and the rest of
									// the file is left out.
									if (!ignoreLineLimit && ConversionState.IsTrialVersion && AppCore.LineLimitReached(++convertedLineCount))
									{
										AppCore.AppendLineLimitNotice(output);
										break;
									}
									ConversionState.CurrentStatement = line;
									// Directive lines are normalised but not converted or
									// formatted. For example, a top-level "#define TRACE" with no
									// earlier test naming TRACE is removed here; a later "#if
									// TRACE" puts it at the top of the result, and with no such
									// test it is dropped.
									if (line.IndexOf('#') > -1 && StringHelper.StartsWith(line, 0, '#'))
									{
										bool isDefine = StringHelper.StartsWith(line, 0, "#define ", ignoreCase: true);
										bool isUndef = !isDefine && StringHelper.StartsWith(line, 0, "#undef ", ignoreCase: true);
										if (isDefine | isUndef)
										{
											// Only defines outside every #if block are moved. If
											// an earlier test already named the symbol, moving the
											// define up would change that test, so the line stays
											// in place with a task comment.
											if (openIfCount == 0)
											{
												bool testedBefore = false;
												string symbol = IdentifierParser.ReadIdentifier(line.TrimStart().Substring(isDefine ? "#define ".Length : "#undef ".Length), 0);
												foreach (string test in directiveTests)
												{
													if (StringHelper.IndexOfWord(test, symbol, 0, ignoreCase: true) > -1)
													{
														testedBefore = true;
														break;
													}
												}
												if (testedBefore)
												{
													ConversionComments.AddPendingComment(CommentKind.TestForThisDefineOccursBeforeTheDefine);
													ConversionComments.WritePendingComments(output);
												}
												else
												{
													if (!movedDefines.Contains(line.TrimStart()))
														movedDefines.Add(line.TrimStart());
													continue;
												}
											}
										}
										else if (StringHelper.StartsWith(line, 0, "#if ", ignoreCase: true) || StringHelper.StartsWith(line, 0, "#elif ", ignoreCase: true))
										{
											// The test is the text after the first space, trimmed,
											// so "#elif X" gives "X".
											int spaceIndex = line.TrimStart().IndexOf(' ');
											string test = line.TrimStart().Substring(spaceIndex + 1).Trim();
											directiveTests.Add(test);
											// Only #if opens a level; #elif stays at the same
											// depth.
											if (StringHelper.StartsWith(line, 0, "#if ", ignoreCase: true))
												openIfCount++;
											foreach (string define in movedDefines)
											{
												// Every moved define whose symbol the test uses is
												// recorded, so a test of several symbols gets them all.
												string symbol = IdentifierParser.ReadIdentifier(define.Substring(StringHelper.StartsWith(define, 0, "#define ", ignoreCase: true) ? "#define ".Length : "#undef ".Length), 0);
												if (StringHelper.IndexOfWord(test, symbol, 0, ignoreCase: true) > -1 && !testedDefines.Contains(define))
												{
													testedDefines.Add(define);
												}
											}
										}
										else if (StringHelper.StartsWith(line, 0, "#endif", ignoreCase: true) && openIfCount > 0)
										{
											// An #endif at depth zero leaves the count at zero.
											openIfCount--;
										}
										line = StringHelper.NormalizeLine(line);
										formatLine = false;
									}
									else
									{
										// The trailing comment is split off before conversion and
										// appended again after the line is written.
										CommentHelper.SplitTrailingComment(ref line, out trailingComment);
										ConversionState.CurrentStatement = line;
										MakeClassPartial(ref line, partialClassNames);
										// A default namespace is opened before the first line that
										// declares a type, unless a namespace statement comes
										// first. The keywords need a space on each side, so a line
										// that starts with "class" does not trigger it.
										if (Options.NamespaceOptions.DefaultNamespace.Length > 0 && !namespaceHandled)
										{
											string trimmedStatement = line.TrimStart();
											if (TextSearch.StartsWithOrdinal(trimmedStatement, "namespace "))
											{
												namespaceHandled = true;
											}
											else if (TextSearch.IndexOfOrdinal(trimmedStatement, " class ") > -1 || TextSearch.IndexOfOrdinal(trimmedStatement, " struct ") > -1 || TextSearch.IndexOfOrdinal(trimmedStatement, " interface ") > -1 || TextSearch.IndexOfOrdinal(trimmedStatement, " enum ") > -1 || TextSearch.IndexOfOrdinal(trimmedStatement, " delegate ") > -1)
											{
												output.Append("\r\nnamespace " + Options.NamespaceOptions.DefaultNamespace);
												output.Append("\r\n{");
												namespaceHandled = true;
												namespaceAdded = true;
											}
										}
										// A trailing comment that holds the orphaned-method marker
										// lets MoveImplementation consume the line.
										if (trailingComment.Contains("Dorbevo Orphaned Method Implementation") && OrphanedMethods.MoveImplementation(ref line, ref trailingComment, lines, lineIndex))
											continue;
										// Each converter rewrites the line in place, and the next
										// one works on that result.
										TypeConversion.ConvertTypes(ref line);
										KeywordConversion.ConvertKeywords(ref line);
										OperatorConversion.ConvertOperators(ref line);
										StatementConversion.ConvertStatement(ref line);
										CastConversion.ConvertCasts(ref line);
										LiteralConversion.ConvertLiterals(ref line);
										// When TryJoinStatement joins this line with following
										// lines, nothing is written for it here.
										if (StatementConversion.TryJoinStatement(line, lines, ref currentIndex, trailingComment))
											continue;
										Options.Formatting.ApplyLineOptions(ref line);
										ConversionComments.WritePendingComments(output);
									}
								}
							}
						}
						if (formatLine)
						{
							// Lines after an added namespace get one extra indent unit; lines
							// before it do not.
							if (namespaceAdded)
								line = IndentHelper.IndentUnit + line;
							if (!isCommentLine)
								Options.Formatting.AdjustIndentation(ref line, lines, lineIndex);
							line = StringHelper.NormalizeLine(line);
							if (!isCommentLine)
							{
								// Literals whose only escapes are \\ and \" become verbatim:
								// "C:\\dir" becomes @"C:\dir" and "say \"hi\"" becomes @"say
								// ""hi""". A literal with no escapes is left as written.
								if (Options.Literals.UseVerbatimStrings)
								{
									int quoteIndex = -1;
									while ((quoteIndex = StringHelper.IndexOfStringStart(line, '"', quoteIndex + 1)) > -1)
									{
										if (AppCore.IsCancelled)
											return "";
										int closingQuoteIndex = StringHelper.FindClosingQuote(line, quoteIndex);
										if (closingQuoteIndex <= -1)
											break;
										bool changed = false;
										string literal = line.Substring(quoteIndex + 1, closingQuoteIndex - quoteIndex - 1);
										// A literal with any other escape, such as \n, stays an
										// ordinary string: a verbatim one would keep it as text.
										if (literal.Replace("\\\\", "").Replace("\\\"", "").IndexOf('\\') > -1)
											continue;
										if (TextSearch.IndexOfOrdinal(literal, "\\\\") > -1)
										{
											changed = true;
											literal = literal.Replace("\\\\", "\\");
										}
										if (TextSearch.IndexOfOrdinal(literal, "\\\"") > -1)
										{
											changed = true;
											literal = literal.Replace("\\\"", "\"\"");
										}
										if (!changed)
											continue;
										// When the literal ends the line the loop stops; otherwise
										// the rest of the line is appended again and the search
										// resumes just after the new closing quote.
										if (closingQuoteIndex == line.Length - 1)
										{
											line = line.Substring(0, quoteIndex) + "@\"" + literal + "\"";
											break;
										}
										string converted = line.Substring(0, quoteIndex) + "@\"" + literal + "\"";
										line = converted + line.Substring(closingQuoteIndex + 1);
										quoteIndex = converted.Length - 1;
									}
								}
							}
						}
					}
					if (isCommentLine)
						line = Options.Formatting.FormatComment(line);
					// Raw-string tags are expanded only after formatting and, for comment lines,
					// after comment formatting.
					RestoreRawStrings(ref line);
					if (!isCommentLine && !StringHelper.StartsWith(line, 0, '#'))
					{
						if (Options.Formatting.TrackBraces)
							Options.Formatting.RecordBraceLine(line, lines, lineIndex);
						// ProcessBraces may move lineIndex and may ask for the line to be dropped.
						Options.Formatting.ProcessBraces(ref line, lines, ref lineIndex, out var removeLine);
						if (removeLine)
							continue;
						Options.General.ApplyFinalOptions(ref line, lines, lineIndex);
					}
					// A global-scope prefix on a word is rewritten to Globals.; the length test
					// skips lines too short to hold that prefix.
					if (line.IndexOf('.') > -1 && line.Length > "DorbevoGlobalScope".Length)
						line = StringHelper.ReplaceWord(line, "DorbevoGlobalScope.", "Globals.", replaceAll: true, ignoreCase: true);
					// The first output line and joined lines get no preceding line break.
					if (output.Length == 0 || appendWithoutNewLine)
						output.Append(line);
					else
						output.Append("\r\n" + line);
					// A trailing comment takes priority over pendingText, and pendingText is
					// cleared only when it is written.
					if (trailingComment.Length > 0)
					{
						output.Append(" " + Options.Formatting.FormatComment(CommentHelper.LineCommentPrefix + trailingComment));
					}
					else if (pendingText.Length > 0)
					{
						output.Append(" " + pendingText);
						pendingText = "";
					}
				}
				catch
				{
					// Any exception while handling a line writes a conversion error in its place,
					// and the loop goes on with the next line.
					ConversionComments.WriteConversionError(output);
				}
			}
		}
		string result = "";
		// Tested defines go first, each on its own line, followed by a blank line.
		if (testedDefines.Count > 0)
		{
			foreach (string define in testedDefines)
				result = result + define + "\r\n";
			result += "\r\n";
		}
		result += output.ToString();
		if (namespaceAdded)
			result += "\r\n}";
		// Before cleanup, a result outside a merge gets a final line break if it lacks one.
		if (!ConversionState.IsMerging && !TextSearch.EndsWithOrdinal(result, "\r\n"))
			result += "\r\n";
		OutputCleanup.Clean(ref result);
		ConversionState.CurrentLine = "";
		if (logPerformance)
			DiagnosticLog.LogTiming(fileName, Environment.TickCount - startTime, "FP");
		if (fileName.Length > 0 && Options.General.FileHeader.Length > 0)
			result = Options.General.FileHeader + result;
		if (ConversionState.IsTrialVersion && !ConversionState.IsMerging && !string.IsNullOrWhiteSpace(result))
			return AppCore.TrialHeader + result;
		return result;
	}

	/// <summary>
	/// Expands each tagged raw-string literal: an opening quote with the open tag, then the text,
	/// the close tag and the first quote after it. The join, backslash and quote tokens in the text
	/// become a line break, a backslash and a quote. The whole span is then replaced by a C# raw
	/// literal or a verbatim string, as the option selects, and the search restarts one character
	/// after the replaced start.
	/// </summary>
	private static void RestoreRawStrings(ref string line)
	{
		int openIndex = -1;
		while ((openIndex = TextSearch.IndexOfOrdinal(line, "\"DorbevoTempRawStringOpenTag", openIndex + 1)) > -1)
		{
			if (AppCore.IsCancelled)
				break;
			int closeIndex = TextSearch.IndexOfOrdinal(line, "DorbevoTempRawStringCloseTag", openIndex + "DorbevoTempRawStringOpenTag".Length);
			if (closeIndex == -1)
				break;
			int quoteIndex = TextSearch.IndexOfOrdinal(line, "\"", closeIndex);
			if (quoteIndex == -1)
				break;
			int contentStart = openIndex + "\"".Length + "DorbevoTempRawStringOpenTag".Length;
			string content = line.Substring(contentStart, closeIndex - contentStart);
			content = content.Replace("DorbevoTempRawStringStringLiteralLineJoin", "\r\n");
			content = content.Replace("DorbevoTempRawStringBackslash", "\\");
			if (Options.RawStrings.Style == RawStringStyle.RawStringLiteral)
			{
				content = content.Replace("DorbevoTempRawStringDoubleQuote", "\"");
				// The delimiter must be longer than any run of quotes in the content: a run of 4
				// gives a 5-quote delimiter, and runs of 2 or fewer use three quotes.
				int quoteCount = RawStringHelper.MaxQuoteRun(content);
				string delimiter;
				if (quoteCount > 2)
					delimiter = StringHelper.Repeat(quoteCount + 1, "\"");
				else
					delimiter = "\"\"\"";
				// The replaced span runs from the opening quote through the closing quote,
				// inclusive, and the content sits on its own lines between the delimiters.
				line = TextSearch.ReplaceRange(line, openIndex, 1 + quoteIndex - openIndex, delimiter + "\r\n" + content + "\r\n" + delimiter);
			}
			else
			{
				// A verbatim string doubles each quote.
				content = content.Replace("DorbevoTempRawStringDoubleQuote", "\"\"");
				line = TextSearch.ReplaceRange(line, openIndex, 1 + quoteIndex - openIndex, "@\"" + content + "\"");
			}
		}
	}

	/// <summary>
	/// Marks a namespace block, from its namespace line to its block end, as "ignore" when every
	/// line between is blank, a brace, another namespace line or a comment. After each namespace
	/// the scan jumps past its block, so namespaces nested inside a kept block are not examined. A
	/// block with no end found stops the scan.
	/// </summary>
	private static void IgnoreEmptyNamespaces(List<string> lines)
	{
		for (int i = 0; i < lines.Count; i++)
		{
			if (!StringHelper.StartsWith(lines[i], 0, "namespace ", ignoreCase: true))
				continue;
			int blockEnd = BlockFinder.FindBlockEnd(lines, i);
			if (blockEnd == -1)
				break;
			bool hasContent = false;
			for (int j = i + 1; j < blockEnd; j++)
			{
				if (!string.IsNullOrWhiteSpace(lines[j]) && !StringHelper.StartsWith(lines[j], 0, '{') && !StringHelper.StartsWith(lines[j], 0, '}') && !StringHelper.StartsWith(lines[j], 0, "namespace ", ignoreCase: true) && !ConversionComments.IsCommentLine(lines[j]))
				{
					hasContent = true;
					break;
				}
			}
			if (!hasContent)
			{
				for (int k = i; k <= blockEnd; k++)
					lines[k] = "ignore";
			}
			if (blockEnd > -1)
				i = blockEnd;
		}
	}

	/// <summary>
	/// Adds partial to the first " class " when the identifier after it is in the set, so "public
	/// class Foo : Bar" becomes "public partial class Foo : Bar" if Foo is listed. A null or empty
	/// set changes nothing.
	/// </summary>
	private static void MakeClassPartial(ref string line, HashSet<string> partialClassNames)
	{
		if (partialClassNames == null || partialClassNames.Count <= 0)
			return;
		int classIndex = TextSearch.IndexOfOrdinal(line, " class ");
		if (classIndex > -1)
		{
			string className = IdentifierParser.ReadIdentifier(line, classIndex + " class ".Length);
			if (className.Length > 0 && partialClassNames.Contains(className))
				line = StringHelper.ReplaceWord(line, " class ", " partial class ", replaceAll: false, ignoreCase: true);
		}
	}
}
