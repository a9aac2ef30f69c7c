/*
 * Rewrites C++ loops that walk a std iterator up to end() or cend() so they drive a C# enumerator
 * with MoveNext, then rewrites the loop body to match. For_Each_Old handles while loops and
 * For_Each handles for loops. Both look the iterator up in the current variable scopes, find the
 * body's line range (braced, or a single following statement) and hand that range to
 * ForEach_iteratorBodyConversion. The body conversion edits the shared lines list in place, so it
 * must run after the loop header has been recognised and its body bounds found.
 */
using System;
using System.Collections.Concurrent;
using System.Collections.Generic;
using System.Linq;
using CPlusToCSharpLogic.WholeSourceFileProcessing;

namespace CPlusToCSharpLogic.ConversionHandlers.CompilerSpecificHandling.STL.General.STL_Algorithms;

internal class AlgorithmConversionHandlerBase : GeneralConversions
{
	/// <summary>
	/// Converts a while loop whose condition compares an iterator with an end or cend call; line is
	/// rewritten through ref, and lines is edited in place for the body.
	/// </summary>
	public static void For_Each_Old(ref string line, System.Collections.Generic.List<string> lines, int currentLineIndex)
	{
		string strippedLine = line.UnspacedConsolidatedSymbols();
		// Cheap text check on the unspaced line; loops that never mention an end call are left
		// untouched.
		if (strippedLine.TrimEnd(')').EndsWith(".end(") || strippedLine.Contains("std::end(") || strippedLine.Contains("end(") || strippedLine.TrimEnd(')').EndsWith(".cend(") || strippedLine.Contains("std::cend(") || strippedLine.Contains("cend("))
		{
			string originalIterator = "";
			int whileIndex = line.IndexOf("while", StringComparison.Ordinal);
			if (whileIndex > -1)
			{
				int temp = whileIndex + "while".Length;
				if (StringHelper.FirstNonWhiteSpaceCharAt(line, temp) == '(')
				{
					// The iterator is taken as the expression starting just after the first '(' in
					// the line, e.g. "it" from "while (it != v.end())".
					int pIndex = line.IndexOf('(');
					originalIterator = ExpressionValueAtCharIndex(line, pIndex + 1);
				}
			}
			if (originalIterator.Length == 0)
			{
				return;
			}

			// Only variables recorded as std iterators are converted; an unknown name or a
			// non-iterator type returns with the line unchanged.
			STLContainers.Item iterator = CPlusBase.CurrentVariableScopes().FindVarType(originalIterator);
			if (iterator == null || !iterator.States.IsStdIterator)
			{
				return;
			}
			string iterTypeName = iterator.States.TypeName;
			string iterNestingClause = iterator.States.NestingClause;
			// Enumerator-typed iterators, iterators without template arguments, and those whose
			// nesting clause is a single <...> group qualify; anything else is skipped.
			if (iterTypeName.EndsWith(".Enumerator") || iterNestingClause.Length == 0 || (iterNestingClause.StartsWith('<') && iterNestingClause.EndsWith('>')))
			{
				bool foundArg1 = false;
				int forBodyStartLine = -1;
				int forBodyEndLine = -1;
				if (Context.IsAtLanguageConstructOpenBrace(line, lines, currentLineIndex))
				{
					int temp;
					if (Context.SafeSearchForFirstCharOnLaterLine(lines, "{", currentLineIndex + 1, true, false, out temp))
					{
						// The body ends on the line before the closing brace; a negative result
						// means no closing brace was found, so the body is not converted.
						forBodyEndLine = Context.BodyCloseBraceLineIndex(lines, temp) - 1;
						if (forBodyEndLine > -1)
						{
							foundArg1 = true;
							forBodyStartLine = temp + 1;
						}
					}
				}
				else
				{
					// the loop has no open brace:
					forBodyStartLine = Context.BeginningOfNextLine(lines, currentLineIndex + 1, true);
					// Without braces the body is just the next statement, so start and end are the
					// same line.
					forBodyEndLine = forBodyStartLine;
					foundArg1 = true;
				}

				if (foundArg1)
				{
					bool keyValueComparison = false;
					if (iterNestingClause.Length > 0)
					{
						// Drops the first and last characters (the angle brackets) before counting
						// the template arguments.
						iterNestingClause = iterNestingClause.Substring(1, iterNestingClause.Length - 2).Trim();
						// Two arguments, e.g. "<std::string, int>", mark a map-style iterator, so
						// first and second in the body become Key and Value.
						keyValueComparison = Strings.SplitExecludingEnclosed(iterNestingClause, ',', false).Count == 2;
					}

					if (strippedLine.UnspacedContains("while(" + originalIterator + "!="))
					{
						if (strippedLine.EndsWith(".end())") || strippedLine.Contains("std::end(") || strippedLine.Contains("end(") || strippedLine.EndsWith(".cend())") || strippedLine.Contains("std::cend(") || strippedLine.Contains("cend("))
						{
							// e.g. "while (it != v.end())" becomes "while (it.MoveNext())",
							// keeping the original indentation.
							line = Indentation.Of(line) + "while (" + originalIterator + ".MoveNext())";
						}
					}

					// iterate through loop body:
					ForEach_iteratorBodyConversion(lines, forBodyStartLine, forBodyEndLine, originalIterator, keyValueComparison);
				}
			}
		}
	}

	/// <summary>
	/// Converts a three-part for loop over a std iterator; forEachReversed makes the body refer to
	/// the iterator itself instead of its Current property.
	/// </summary>
	public static void For_Each(ref string line, System.Collections.Generic.List<string> lines, int currentLineIndex, bool forEachReversed)
	{
		int forParamsIndex = line.IndexOf('(');
		string forParams = InParentheses(line, forParamsIndex);
		if (forParams.Length == 0)
		{
			return;
		}

		System.Collections.Generic.List<string> forParamsPieces = Strings.SplitExecludingEnclosed(forParams, ';', false);
		// A header that does not split into exactly init, condition and increment is not a loop
		// this handler understands.
		if (forParamsPieces.Count != 3)
		{
			return;
		}

		// double-check pattern:
		if (Strings.CharsAtSequenceMatch(forParamsPieces[1], forParamsPieces[1].Length - 1, ".end()", true, true) || Strings.CharsAtSequenceMatch(forParamsPieces[1], forParamsPieces[1].Length - 1, ".cend()", true, true) || forParamsPieces[1].Contains("std::end") || forParamsPieces[1].Contains("!= end(") || forParamsPieces[1].Contains("std::cend") || forParamsPieces[1].Contains("!= cend("))
		{
			// The first identifier of the condition is taken as the iterator name, e.g. "it" from
			// "it != m.end()".
			string forParam0Name = IdentifierNamesAt(forParamsPieces[1].Trim(), 0);
			if (forParam0Name.Length == 0)
			{
				return;
			}

			// verify variable type:
			STLContainers.Item compareVarType = CPlusBase.CurrentVariableScopes().FindVarType(forParam0Name);
			if (compareVarType == null || !compareVarType.States.IsStdIterator)
			{
				return;
			}

			string nestingClause = compareVarType.States.NestingClause;

			if (nestingClause.Length == 0 || (nestingClause.StartsWith('<') && nestingClause.EndsWith('>')))
			{
				bool foundArg1 = false;
				int temp0, forBodyStartLine = -1, forBodyEndLine = -1;
				if (Context.IsAtLanguageConstructOpenBrace(line, lines, currentLineIndex))
				{
					if (Context.SafeSearchForFirstCharOnLaterLine(lines, "{", currentLineIndex + 1, true, false, out temp0))
					{
						forBodyEndLine = Context.BodyCloseBraceLineIndex(lines, temp0) - 1;
						if (forBodyEndLine > -1)
						{
							foundArg1 = true;
							forBodyStartLine = temp0 + 1;
						}
					}
				}
				else
				{
					// the loop has no open brace:
					forBodyStartLine = Context.BeginningOfNextLine(lines, currentLineIndex + 1, true);
					forBodyEndLine = forBodyStartLine;
					foundArg1 = true;
				}

				if (foundArg1)
				{
					bool keyValueComparison = false;
					if (nestingClause.Length > 0)
					{
						nestingClause = StripOuterChar(nestingClause);
						keyValueComparison = Strings.SplitExecludingEnclosed(nestingClause, ',', false).Count == 2;
					}

					// better converts as a while-loop?
					bool convertedToWhile = false;
					// The condition is replaced only when the text before "!=" is exactly the
					// iterator name and the text after it is an end or cend form; e.g. "it !=
					// m.end()" becomes "it.MoveNext()".
					string cleansedSecondParamPiece = forParamsPieces[1].UnspacedConsolidatedSymbols();
					int notEqualsIndex = cleansedSecondParamPiece.IndexOf("!=");
					if (notEqualsIndex > -1 && cleansedSecondParamPiece.Substring(0, notEqualsIndex).TrimEnd() == forParam0Name)
					{
						string iteratorComparisonTextAfterNotEquals = GeneralConversions.SubstringAtCodeIndex(cleansedSecondParamPiece, notEqualsIndex + 1).Trim();
						if (iteratorComparisonTextAfterNotEquals.EndsWith(".end()") || iteratorComparisonTextAfterNotEquals.StartsWith("std::end") || iteratorComparisonTextAfterNotEquals.StartsWith("end(") || iteratorComparisonTextAfterNotEquals.StartsWith("std::cend") || iteratorComparisonTextAfterNotEquals.StartsWith("cend("))
						{
							forParamsPieces[1] = forParam0Name + ".MoveNext()";
							convertedToWhile = true;
						}
					}

					string cleansedThirdParamPiece = forParamsPieces[2].UnspacedConsolidatedSymbols();
					// A plain step of one is dropped, because MoveNext already advances the
					// enumerator; other increments are kept as written.
					if (cleansedThirdParamPiece == forParam0Name + "++" || cleansedThirdParamPiece == "++" + forParam0Name || cleansedThirdParamPiece == forParam0Name + "+=1")
					{
						forParamsPieces[2] = "";
						convertedToWhile = true;
					}

					if (convertedToWhile)
					{
						// The header is rebuilt from the edited pieces and split again, so the
						// while test sees the pieces as they now read.
						line = Indentation.Of(line) + "for (" + forParamsPieces[0].Trim() + "; " + forParamsPieces[1].Trim() + "; " + forParamsPieces[2].Trim() + ")";
						forParamsIndex = line.IndexOf('(');
						List<string> reducedParams = Strings.SplitExecludingEnclosed(InParentheses(line, forParamsIndex), ';', false);
						// With no initializer and no increment left, the for header is reduced to
						// a while loop on the condition alone.
						if (string.IsNullOrWhiteSpace(reducedParams[0]) && reducedParams[2].Length == 0)
						{
							line = Indentation.Of(line) + "while (" + reducedParams[1].Trim() + ")";
						}
					}

					ForEach_iteratorBodyConversion(lines, forBodyStartLine, forBodyEndLine, forParam0Name, keyValueComparison, forEachReversed);
				}
			}
		}
	}

	/// <summary>
	/// Rewrites every line from bodyStartLineNum to bodyEndLineNum inclusive, turning dereferences
	/// of iteratorName into uses of the enumerated value.
	/// </summary>
	private static void ForEach_iteratorBodyConversion(System.Collections.Generic.List<string> lines, int bodyStartLineNum, int bodyEndLineNum, string iteratorName, bool keyValueComparison, bool forEachReversed = false)
	{
		string pointedValueVarName;
		if (forEachReversed)
		{
			// A reversed walk refers to the element through the iterator name itself; the normal
			// case uses the enumerator's Current property.
			pointedValueVarName = iteratorName;
		}
		else
		{
			pointedValueVarName = iteratorName + ".Current";
		}

		for (int lineNum = bodyStartLineNum; lineNum <= bodyEndLineNum; lineNum++)
		{
			// Lines that are wholly comments are left as they are.
			if (!lines[lineNum].TrimStart().StartsWith(Conversion.CommentsOut.Marker, StringComparison.Ordinal))
			{
				string body = lines[lineNum];
				string comment;
				// The trailing comment is detached first, so replacements only touch code, and it
				// is re-attached afterwards.
				Conversion.CommentsOut.CapturePlusTerminatingNewLine(ref body, out comment);
				if (keyValueComparison)
				{
					// The first and second forms are replaced before the general "it->" and "*it"
					// forms; in the other order "(*it).first" would become "it.Current.first".
					body = body.UnspacedStringReplace("(*" + iteratorName + ").first", pointedValueVarName + ".Key");
					body = body.UnspacedStringReplace("(*" + iteratorName + ").second", pointedValueVarName + ".Value");
					body = body.UnspacedStringReplace(iteratorName + "->first", pointedValueVarName + ".Key");
					body = body.UnspacedStringReplace(iteratorName + "->second", pointedValueVarName + ".Value");
					body = body.UnspacedStringReplace(iteratorName + "->", pointedValueVarName + ".");
				}
				// "(*it)" goes before "*it" so the parentheses are consumed too, giving
				// "it.Current" rather than "(it.Current)".
				body = body.UnspacedStringReplace("(*" + iteratorName + ")", pointedValueVarName);
				body = body.UnspacedStringReplace("*" + iteratorName, pointedValueVarName);

				string cleansedBody = body.UnspacedConsolidatedSymbols();
				// A statement that only steps the iterator by one duplicates MoveNext, so the line
				// is replaced by the marker text "ignore".
				if (cleansedBody == (iteratorName + "++;") || cleansedBody == ("++" + iteratorName + ";") || cleansedBody == (iteratorName + "+=1;") || cleansedBody == (iteratorName + "=" + iteratorName + "+1;"))
				{
					body = "ignore";
				}

				if (comment.Length > 0)
				{
					// An "ignore" line does not get its comment back.
					if (body != "ignore")
					{
						body = body + " " + Conversion.CommentsOut.Marker + comment;
					}
				}
				lines[lineNum] = body;
			}
		}
	}
}
