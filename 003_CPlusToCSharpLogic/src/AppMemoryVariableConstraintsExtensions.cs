/*
 * Hoists C++ static local variables found after a given line into declarations above it, renaming
 * each with a prefix. It also prefixes class names referenced in an expression.
 * MoveStaticLocalVariables edits sourceLines in place, so indexes after cvLineIndex shift as it
 * inserts lines.
 */
using System;
using System.Collections.Generic;

internal static class AppMemoryVariableConstraintsExtensions
{
	/// <summary>
	/// Each listed reference is replaced as a whole word by the pointer identifier, an underscore
	/// and the name, so pointer "p" turns "Node" into "p_Node". An empty list or an empty pointer
	/// leaves the expression unchanged.
	/// </summary>
	public static void PrefixClassReferences(ref string cvObjectExpression, string cvPointerIdentifier, List<string> cvClassReferences)
	{
		if (cvClassReferences.Count > 0 && cvPointerIdentifier.Length > 0)
			for (int i = 0; i < cvClassReferences.Count; ++i)
				cvObjectExpression = LineText.ReplaceWord(cvObjectExpression, cvClassReferences[i], cvPointerIdentifier + "_" + cvClassReferences[i], true, true);
	}
	
	/// <summary>
	/// Removes static local declarations that follow cvLineIndex, leaving marker comments, and
	/// re-inserts them above cvLineIndex with each name given the conversion prefix. With prefix
	/// "F", "count" becomes "F_count". Scanning stops at the first line Process reports as a
	/// delimiter.
	/// </summary>
	public static bool MoveStaticLocalVariables(List<string> sourceLines, int cvLineIndex, bool madeStatic, List<string> cvDefinedIdentifiers, string cvConversionPrefix, string cvNamespaceTypeAccessModifier)
	{
		 string indentation = LineText.Indentation(sourceLines[cvLineIndex]);
		 bool hasLocalStatics = false;
		 List<string> transformedStatics = new List<string>();
		 
		BraceCounter braceCounter = new BraceCounter();
		// The bound is read again on each pass because the inserts below grow the list.
		for (int j = cvLineIndex + 1; j < sourceLines.Count; j++)
		{	
			string lvalue = sourceLines[j];
			// Whole-line comments are skipped so their text is neither brace-counted nor taken for
			// a declaration.
			if (LineText.MatchesAt(lvalue, 0, Comments.SourceLineComment, true, true))
				continue;
			
			string lvalue_dup;
			Comments.SplitTrailingComment(ref lvalue, out lvalue_dup);
			
			bool isDelimitor;
			if (braceCounter.Process(lvalue.Trim(), out isDelimitor))
			{
				if (!isDelimitor)
					continue;
				break;
			}
			else
			{
				LineNormalizer.NormalizeMethodLine(ref lvalue);
				bool wrongCase = false, isCase;
				
				if (Expressions.IsVariableDeclaration(lvalue, out wrongCase, out isCase) && LineText.MatchesAt(lvalue, 0, Keywords.Static + " ", true, true))
				{
					// The issue comment is inserted at j, which pushes the commented declaration
					// to j+1, so j is advanced to point at it again.
					sourceLines[j] = Comments.CommentOut(sourceLines[j]);
					ConversionComments.InsertComment(sourceLines, j, ConversionIssue.StaticLocalVariableMoved);
					++j;
					hasLocalStatics = true;
					
					lvalue = LineText.ReplaceText(lvalue, Keywords.Static + " ", "", false, true);
					
					string type = Expressions.ExpressionAfter(lvalue, -1, ExpressionOptions.None).Trim();
					string typeMinusPtr = type.TrimEnd(new char[] { '*', ' ' });
					
					// For "static int a, b = 2, c;" the remaining parts are inserted from last to
					// first at j+1. That leaves lines declaring b and then c in source order, and
					// later passes of this loop hoist them. The current line keeps only the first
					// declarator.
					List<string> multipleVariables = LineText.SplitOutsideBrackets(lvalue, ',', false);
					if (multipleVariables.Count > 1)
					{
						for (int z = multipleVariables.Count - 1; z > 0; z--)
						{
							string nextVariable = LineText.Indentation(lvalue) + Keywords.Static + " " + type + " " + multipleVariables[z];
							if (!nextVariable.EndsWith(';'))
								nextVariable += ";";
							sourceLines.Insert(j + 1, nextVariable);
						}
						lvalue = multipleVariables[0].TrimEnd() + ";";
					}
					
					string staticVariableName = LineClassifier.GetDeclaredVariableName(lvalue, typeMinusPtr, out _);
					if (cvDefinedIdentifiers != null)
						cvDefinedIdentifiers.Add(staticVariableName);
					
					string transformed = indentation;
					transformed += lvalue.Trim();
					if (madeStatic)
						transformed = indentation + Keywords.Static + " " + transformed.TrimStart();

					transformed = LineText.ReplaceWord(transformed, staticVariableName, cvConversionPrefix + "_" + staticVariableName, true, true);
					transformedStatics.Add(transformed);
				}
			}
		}
		
		if (hasLocalStatics)
		{
			// n counts the lines inserted so far, so each static adds an optional issue comment,
			// "private:" and its declaration, in order, above the original line. The access label
			// and the blank line go in at the same index, which leaves the blank line first and
			// the label directly above the original line.
			int n = 0;
			for (int i = 0; i < transformedStatics.Count; i++)
			{
				if (!CustomScope.Current.IsCollectingSourceInfo)
				{
					ConversionComments.InsertComment(sourceLines, cvLineIndex + n, ConversionIssue.StaticLocalVariable);
					++n;
				}
				sourceLines.Insert(cvLineIndex + n, "private:");
				++n;
				sourceLines.Insert(cvLineIndex + n, transformedStatics[i]);
				++n;
			}
			if (cvNamespaceTypeAccessModifier.Length > 0)
				sourceLines.Insert(cvLineIndex + n, cvNamespaceTypeAccessModifier + ":");
			sourceLines.Insert(cvLineIndex + n, "");
		}
		return hasLocalStatics;
	}
}
