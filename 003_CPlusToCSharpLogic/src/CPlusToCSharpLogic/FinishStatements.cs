/*
 * Statement-level rewrites applied while converting C++ lines. Several methods edit the shared
 * list of lines in place: the two loop-declaration methods move a matching accessor body up under
 * an accessor keyword inserted after lineIndex, MergeNestedNamespaces collapses nested namespace
 * blocks into one qualified header, and ConvertContractAttributes turns expects/ensures attributes
 * into Contract calls placed after the next opening brace. Other helpers answer lookups (Parse
 * method names, listed exception types, convertible operators) or prefix references to global
 * fields and variables with a qualifier. Checks of AppCore.CancelRequested can stop the loops
 * midway, leaving lines or line partly edited.
 */
using System;
using System.Collections.Generic;
using System.Text;

namespace CPlusToCSharpLogic;

/// <summary>
/// Immutable pair of strings: the setters are private and only the constructor assigns them.
/// </summary>
internal sealed class StringPair
{
    public string First { get; private set; }
    public string Second { get; private set; }

    public StringPair(string first, string second)
    {
        First = first;
        Second = second;
    }

    /// <summary>
    /// MemberwiseClone gives a new pair holding the same two string references; since both
    /// properties are only set in the constructor, neither pair can alter the other.
    /// </summary>
    public StringPair Copy => (StringPair)MemberwiseClone();
}

internal static class StatementFinisher
{
    public const string Indirection = "indirection";
    public const string Dereference = "dereference";

    /// <summary>
    /// Maps a primitive type to the name of its C# Parse method; types without a case here, such as
    /// String, Decimal and Date, get an empty string, which callers need to treat as no Parse
    /// method.
    /// </summary>
    public static string GetParseMethod(PrimitiveType typeCode)
    {
        switch (typeCode)
        {
            case PrimitiveType.Boolean:
                return "bool.Parse";
            case PrimitiveType.Byte:
                return "byte.Parse";
            case PrimitiveType.Char:
                return "char.Parse";
            case PrimitiveType.Double:
                return "double.Parse";
            case PrimitiveType.Float:
                return "float.Parse";
            case PrimitiveType.Int:
                return "int.Parse";
            case PrimitiveType.Long:
                return "long.Parse";
            case PrimitiveType.SByte:
                return "sbyte.Parse";
            case PrimitiveType.Short:
                return "short.Parse";
            case PrimitiveType.UnsignedInt:
                return "uint.Parse";
            case PrimitiveType.UnsignedLong:
                return "ulong.Parse";
            case PrimitiveType.UnsignedShort:
                return "ushort.Parse";
            default:
                return "";
        }
    }


    public static bool IsListedException(string typeName)
    {
		foreach (string exceptionName in StandardLibraryNames.ExceptionTypeNames)
		{
			// C++ scope separators become dots, so std::runtime_error is compared as
			// std.runtime_error; an exact match returns true, and only qualified list names are
			// also tried through TypeInference.NamesMatch.
			string name = exceptionName.Replace("::", ".");

			if (name == typeName)
				return true;
			else if (name.IndexOf('.') > -1 && TypeInference.NamesMatch(typeName, name))
				return true;
		}
		return false;
    }

    public static bool ConvertForLoopDeclaration(List<string> lines, string name, string typeName, int lineIndex, string contextName, string contextPath, StringBuilder output)
    {
		// Scans the lines after lineIndex for a property accessor header mentioning the getter
		// name of name; the first header whose body is moved ends the method with true.
		for (int j = lineIndex + 1; j < lines.Count; j++)
		{
			string line = lines[j];
			string comment;
			Comments.SplitTrailingComment(ref line, out comment);

			if (LineText.IndexOfCode(line, LineClassifier.GetGetterName(name), 0, true) > -1 && LineClassifier.IsPropertyAccessorHeader(line))
			{
				bool hasBody = LineSearch.HasBody(line, lines, j);

				bool ignore;
				if (LineClassifier.IsMethodHeader(line, "", hasBody, out ignore))
				{
					if (!hasBody)
					{
						string temp = line.TrimEnd();
						bool ignoreRef;

						if (MethodHeaderDefinitionSupport.JoinDeclarationWithDefinition(ref temp, lines, j, contextName, output, contextPath, LineClassifier.GetGetterName(name), false, false, true, null, out ignoreRef, null))
						{
							lines[j] = temp;
							// Stepping j back makes the loop re-examine the joined line at the
							// same index, now that it has a body.
							j--;
						}
					}
					else
					{
						var vals = LineClassifier.GetInitialValues(line);
						var vars = LineClassifier.GetDeclaredNames(line);

						// The body is moved only when the header declares exactly one name with
						// exactly one initial value, and that value equals typeName.
						if (vals.Count == 1 && vars.Count == 1 && typeName == vals[0])
						{
							string temp2 = vars[0];
							string indent = LineText.CurrentIndentation;
							string indentPlusComment = LineText.Indentation(line);

							// The header is removed first, then Keywords.SetAccessor is inserted
							// at lineIndex + 1, one indent deeper than the current indentation;
							// each moved line then goes at the next k.
							lines.RemoveAt(j);

							int k = lineIndex + 1;
							lines.Insert(k, OutputConstants.Indent + indent + Keywords.SetAccessor);

							bool blockEnds = false;
							BraceCounter blockTracker = new BraceCounter();
							int m = j;
							while (true)
							{
                                if (AppCore.CancelRequested)
                                    return false;
								
								m++;

								if (m > lines.Count - 1)
									break;

								string replacementLine = lines[m];
								string replacementLineComment;
								Comments.SplitTrailingComment(ref replacementLine, out replacementLineComment);

								replacementLine = LineText.ReplaceIndentation(replacementLine, indentPlusComment, indent);
								// Each moved line is re-indented from the header's indentation to
								// the current one, and whole-word uses of the declared name become
								// Keywords.Value.
								replacementLine = LineText.ReplaceText(replacementLine, temp2, Keywords.Value, true, true);

								lines.RemoveAt(m);
								k++;

								if (replacementLineComment.Length > 0)
									lines.Insert(k, OutputConstants.Indent + replacementLine + " " + Comments.LineCommentStart + replacementLineComment);
								else
									lines.Insert(k, OutputConstants.Indent + replacementLine);

								// Copying stops once BraceCounter reports the body's block has
								// closed, or at the end of the list; the method returns true in
								// both cases.
								if (blockTracker.Process(replacementLine.Trim(), out blockEnds) && blockEnds)
									break;
							}

							return true;
						}
					}
				}
			}
		}
        return false;
    }

    public static bool ConvertForEachLoopDeclaration(List<string> lines, string name, string typeName, int lineIndex, string contextName, string contextPath, StringBuilder output)
    {
		for (int j = lineIndex + 1; j < lines.Count; j++)
		{
			string line = lines[j];
			string comment;
			Comments.SplitTrailingComment(ref line, out comment);

			// Same scan and move as ConvertForLoopDeclaration, but it looks for the setter name,
			// requires the identifier before that name to equal typeName, inserts
			// Keywords.GetAccessor, and leaves names in the moved lines unchanged.
			if (LineText.IndexOfCode(line, LineClassifier.GetSetterName(name), 0, true) > -1 && LineClassifier.IsPropertyAccessorHeader(line))
			{
				bool hasBody = LineSearch.HasBody(line, lines, j);

				bool ignore;
				if (LineClassifier.IsMethodHeader(line, "", hasBody, out ignore))
				{
					if (!hasBody)
					{
						string temp = line.TrimEnd();
						bool ignoreRef;

						if (MethodHeaderDefinitionSupport.JoinDeclarationWithDefinition(ref temp, lines, j, contextName, output, contextPath, LineClassifier.GetSetterName(name), false, false, true, null, out ignoreRef, null))
						{
							lines[j] = temp;
							j--;
						}
					}
					else
					{
						int nameEnds = TextEdit.IndexOfText(line, LineClassifier.GetSetterName(name));
						string type = Identifiers.IdentifierBefore(line.Substring(0, nameEnds), -1);

						if (typeName == type)
						{
							string indent = LineText.CurrentIndentation;
							string indentPlusComment = LineText.Indentation(line);

							lines.RemoveAt(j);

							int k = lineIndex + 1;
							lines.Insert(k, OutputConstants.Indent + indent + Keywords.GetAccessor);

							bool blockEnds = false;
							BraceCounter blockTracker = new BraceCounter();
							int m = j;
							while (true)
							{
                                if (AppCore.CancelRequested)
                                    return false;
								
								m++;

								if (m > lines.Count - 1)
									break;

								string replacementLine = lines[m];
								string replacementLineComment;
								Comments.SplitTrailingComment(ref replacementLine, out replacementLineComment);

								replacementLine = LineText.ReplaceIndentation(replacementLine, indentPlusComment, indent);

								lines.RemoveAt(m);
								k++;

								if (replacementLineComment.Length > 0)
									lines.Insert(k, OutputConstants.Indent + replacementLine + " " + Comments.LineCommentStart + replacementLineComment);
								else
									lines.Insert(k, OutputConstants.Indent + replacementLine);

								if (blockTracker.Process(replacementLine.Trim(), out blockEnds) && blockEnds)
									break;
							}

							return true;
						}
					}
				}
			}
		}

        return false;
    }

    public static void MergeNestedNamespaces(ref string line, List<string> lines, int lineIndex, ref string namespaceName)
    {
		if (Options.OutputOptions.MergeNestedNamespaces)
		{
			int k = lineIndex + 1;
			while (true)
			{
                if (AppCore.CancelRequested)
                    return;
				
				// Each round needs a '{' as the next code line and a namespace header right after
				// it; namespace a, {, namespace b becomes the header namespace a::b, and k moves
				// past b so a further level can be merged in the next round.
				int j = LineSearch.NextCodeLine(lines, k, true);

				if (j <= -1 || !LineText.MatchesAt(lines[j], 0, '{', true))
					break;

				int m = LineSearch.NextCodeLine(lines, j + 1, true);

				if (m <= -1 || !LineText.MatchesAt(lines[m], 0, "namespace ", true, true) || j <= -1)
					break;

				// n ends the outer block opened at j; the outer braces and the inner header are
				// overwritten below, so the inner namespace's own braces end up enclosing the
				// merged namespace.
				int n = LineSearch.FindBlockEnd(lines, j);

				if (n <= -1)
					break;

				namespaceName = namespaceName + "::" + LineClassifier.GetNamespaceName(lines[m]);
				line = LineText.Indentation(line) + "namespace " + namespaceName;

				int codeLength = LineText.Indentation(lines[m]).Length;

				// The enclosed lines lose one indent only when the inner header is indented deeper
				// than this line and by at least one full indent.
				if (codeLength > LineText.Indentation(line).Length && codeLength >= OutputConstants.Indent.Length)
				{
					for (int l = j + 1; l < n; l++)
					{
						string temp = lines[l];
						temp = LineText.Outdent(temp, OutputConstants.Indent.Length);

						lines[l] = temp;
					}
				}

				k = m + 1;

				// These three lines are replaced with the text "ignore" rather than removed, so
				// the indices j, m and n, and those of every other line, stay valid.
				lines[m] = "ignore";
				lines[j] = "ignore";
				lines[n] = "ignore";
			}
		}
    }

    public static void ConvertContractAttributes(ref string line, List<string> lines, int lineIndex)
    {
        int bracePos;
        // Nothing changes unless a line starting with '{' follows lineIndex; its index bracePos is
        // where the contract calls are inserted.
        if (LineSearch.FindLineStartingWith(lines, "{", lineIndex + 1, true, false, out bracePos, "", false))
        {
            bool converted = false;

			int expectCommentPos = TextEdit.IndexOfText(line, "[[expects");

			if (expectCommentPos > -1)
			{
				int expectCommentEnds = Brackets.FindClosing(line, expectCommentPos);

				if (expectCommentEnds > -1)
				{
					int colonPos = line.IndexOf(':', expectCommentPos);

					if (colonPos > -1 && colonPos < expectCommentEnds)
					{
						// The condition runs from after the first ':' to just before ']]'; for
						// [[expects: x > 0]] at position 0 the colon is at 9, and with FindClosing
						// returning 17 the length 17 - 9 - 2 = 6 gives " x > 0", trimmed to x > 0.
						string requiresCondition = line.Substring(colonPos + 1, expectCommentEnds - colonPos - "]]".Length).Trim();

						// The whole attribute, through its closing bracket, is cut from the line.
						line = line.Remove(expectCommentPos, 1 + expectCommentEnds - expectCommentPos);

						string replacementLine = LineText.Indentation(line) + OutputConstants.Indent + 
                            "System.Diagnostics.Contracts.Contract.Requires(" + requiresCondition + ");";

						lines.Insert(bracePos + 1, replacementLine);
						// Only the first converted call gets a blank line after it, separating the
						// calls from the rest of the body.
						if (!converted)
							lines.Insert(bracePos + 2, "");

						converted = true;

						CodeComment.AddPendingComment(ConversionIssue.ContractAttributesConverted);
					}
				}
			}

			int ensuresCommentPos = TextEdit.IndexOfText(line, "[[ensures");

			if (ensuresCommentPos > -1)
			{
				int ensuresCommentEnds = Brackets.FindClosing(line, ensuresCommentPos);

				if (ensuresCommentEnds > -1)
				{
					int colonPos = line.IndexOf(':', ensuresCommentPos);

					if (colonPos > -1 && colonPos < ensuresCommentEnds)
					{
						string ensuresCondition = line.Substring(colonPos + 1, ensuresCommentEnds - colonPos - "]]".Length).Trim();

						line = line.Remove(ensuresCommentPos, 1 + ensuresCommentEnds - ensuresCommentPos);

						string replacementLine = LineText.Indentation(line) + OutputConstants.Indent + "System.Diagnostics.Contracts.Contract.Ensures(" + ensuresCondition + ");";

						// Ensures is also inserted at bracePos + 1, so when both attributes are
						// present it lands above the Requires line.
						lines.Insert(bracePos + 1, replacementLine);
						if (!converted)
							lines.Insert(bracePos + 2, "");

						converted = true;

						CodeComment.AddPendingComment(ConversionIssue.ContractAttributesConverted);
					}
				}
			}
		}
    }

    public static bool CanConvertOperator(string operatorName)
    {
		// An operator name starting with "" is a user-defined literal; it queues a
		// NoEquivalentToCPlusUserDefinedLiterals comment and is rejected.
		if (TextEdit.StartsWithCode(operatorName, "\"\""))
		{
			CodeComment.AddPendingComment(ConversionIssue.NoEquivalentToCPlusUserDefinedLiterals);
			return false;
		}

		if (operatorName == "new" || operatorName == "new[]")
			return false;

		// Whitespace is removed before matching, so delete [] matches delete[]; increment,
		// decrement and * are accepted, compound assignments, &&, ||, ->*, delete, comma and = are
		// rejected, and any other operator is accepted.
		switch (TextEdit.RemoveWhitespace(operatorName))
		{
			case "--":
			case "++":
				return true;

			case "-=":
			case "+=":
			case "&&":
			case "&=":
			case "||":
			case "|=":
			case "*=":
			case "/=":
			case "^=":
			case "%=":
			case "->*":
			case "<<=":
			case ">>=":
			case "delete":
			case "delete[]":
			case ",":
			case "=":
				return false;

			case "*":
				return true;

			default:
				return true;
		}
    }

    public static void QualifyGlobalReferences(ref string line, string qualifier, string namespaceName, bool isStaticContext, IReadOnlyDictionary<string, List<Struct>> fieldsByClass, IReadOnlyDictionary<string, List<VariableConversion>> variablesByClass)
    {
        if (fieldsByClass.Count == 0 && variablesByClass.Count == 0)
            return;

        string key, namespaceToCompare;

        // With no namespaceName the lookup key is Globals, prefixed with the current namespace
        // when there is one, and declarations are compared against "Globals"; otherwise the
        // current fully qualified class name is the key.
        if (namespaceName.Length == 0)
        {
            if (CustomScope.Current.CurrentNamespace.Length > 0)
                key = CustomScope.Current.CurrentNamespace + ".Globals";
            else
                key = "Globals";
                
            namespaceToCompare = "Globals";
        }
        else
        {
            key = CustomScope.Current.CurrentFullyQualifiedClassName;
            namespaceToCompare = namespaceName;
        }

        if (fieldsByClass.ContainsKey(key))
        {
            List<Struct> currentFieldsInfo = fieldsByClass[key];

            foreach (Struct currentFieldInfo in currentFieldsInfo)
            {
                // Only non-static fields are qualified.
                if (!currentFieldInfo.Definition.IsStatic)
                {
                    int j = -1;
                    // Each whole-word occurrence is checked with
                    // DeclarationFinder.FindSuffixedDeclaration, and when it resolves to this
                    // field the qualifier and a dot are inserted before it.
                    while ((j = LineText.IndexOfWord(line, currentFieldInfo.Definition.Name, j + 1, true)) > -1)
                    {
                        // Cancelling returns at once, keeping whatever qualifiers were already
                        // inserted into line.
                        if (AppCore.CancelRequested)
                            return;
                        
                        string ignored;
                        int ignorePos, ignorableAssignmentOperatorPos;
                        string classCallPrefix;
                        if (DeclarationFinder.FindSuffixedDeclaration(line, currentFieldInfo.Definition.Name, j, VariableScope.ClassLevel, currentFieldInfo.InstanceName, currentFieldInfo.NestingLevel, currentFieldInfo.ParentNames, out ignored, out ignorePos, out ignorableAssignmentOperatorPos, out classCallPrefix, false, namespaceToCompare, currentFieldInfo.Definition, isStaticContext, CodeOrigin.UserCode, currentFieldInfo.Members, currentFieldInfo.IsResolved, currentFieldInfo.IsDeferred, false, false))
                        {
                            line = line.Insert(j, qualifier + ".");
                            // Advancing j past the inserted text puts it on the name's first
                            // character, so the search from j + 1 cannot find the same occurrence
                            // again; e.g. with qualifier Globals and the name at 4, j becomes 12.
                            j += qualifier.Length + 1;
                        }
                    }
                }
            }
        }

        if (variablesByClass.Count > 0)
        {
            List<VariableConversion> currentVariablesInfo;
            // A key missing from variablesByClass ends the method; field qualifiers already
            // inserted into line are kept.
            if (variablesByClass.ContainsKey(key))
                currentVariablesInfo = variablesByClass[key];
            else
                return;

            foreach (VariableConversion currentVariableInfo in currentVariablesInfo)
            {
                // Only variables that are not class members are qualified, using
                // DeclarationFinder.FindDeclaration with the same insert-and-skip step.
                if (!currentVariableInfo.IsClassMember)
                {
                    int j = -1;
                    while ((j = LineText.IndexOfWord(line, currentVariableInfo.OriginalName, j + 1, true)) > -1)
                    {
                        if (AppCore.CancelRequested)
                            return;
                        
                        string ignored;
                        int ignorePos, ignorableAssignmentOperatorPos;
                        if (DeclarationFinder.FindDeclaration(line, currentVariableInfo.OriginalName, j, VariableScope.ClassLevel, currentVariableInfo.IsClassMember, currentVariableInfo.ScopeName, currentVariableInfo.NestingLevel, currentVariableInfo.EnclosingScopes, out ignored, out ignorePos, out ignorableAssignmentOperatorPos, false, namespaceToCompare, isStaticContext, CodeOrigin.UserCode, false))
                        {
                            line = line.Insert(j, qualifier + ".");
                            j += qualifier.Length + 1;
                        }
                    }
                }
            }
        }
    }
}
