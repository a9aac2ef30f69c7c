/*
 * Converts C++ method headers into C# declaration text, working on header strings and a shared,
 * editable list of source lines. ConvertMethodHeader strips qualifiers and throw clauses and
 * rewrites the parameter list through ConvertParameters. It then moves constructor initializer
 * lists into the body as assignments or this/base calls and reshapes the return type (pointers,
 * references, templates, auto). In the declaration pass it registers the method or constructor
 * with TypeRegistry. ConvertParameters can call back into ConvertMethodHeader for function-pointer
 * parameters, emits delegate definitions into declarationBlock and records one ParameterDescriptor
 * per parameter. The remaining methods build forwarding overloads for default arguments, turn
 * function pointers into delegates, and rewrite operator[] and getter/setter methods as indexers
 * and properties by inserting accessor lines into lines, which shifts every index after the
 * insertion point.
 */
using System;
using System.Collections.Generic;
using System.Text;
using Parsing;
using Options;
using static Parsing.ParserState;
using Layout;
using static Layout.OutputLayout;
using CPlusTranspilerLogic.ConversionSupport;

internal static class MethodHeaderConverter
{
    /// <summary>
    /// Rewrites declaration in place, step by step, and re-finds or adjusts parenthesisOffset
    /// whenever text before the '(' changes. isDeclarationPass splits the work. In the declaration
    /// pass the method or constructor is registered with TypeRegistry. In the conversion pass,
    /// notes are added and initializer-list assignments are inserted into lines. lineIndex and
    /// endLineIndex are passed by ref because moving a constructor's opening brace around
    /// preprocessor blocks can shift the header line.
    /// </summary>
    public static void ConvertMethodHeader(ref string declaration, List<string> lines, ref int lineIndex, ref int endLineIndex, StringBuilder declarationBlock, string methodName, out bool isVariableArgumentList, List<string> defaultValues, string className, IReadOnlyList<BaseClassInfo> baseClasses, bool isPrototype, bool isStatic, string genericParameters, out bool returnsPointer, bool isConstructor, Dictionary<string, FunctionPointerSignature> functionPointers, string accessModifier, bool isDeclarationPass, DeclarationKind declarationKind, MethodContext context, out ReturnTypeInfo returnType, out bool hasRefParameterWithDefault, string declarationText)
	{
		// C# requires every out parameter to be assigned on every path, so all four get neutral
		// values before any parsing.
		isVariableArgumentList = false;
		returnsPointer = false;
		returnType = default;
		hasRefParameterWithDefault = false;
		// Set only when the return type ends in '&'; it reaches TypeRegistry.RegisterMethod so the
		// registry knows the original returned a reference.
		bool foundLValueReference = false;

		// Qualifiers go first so that every offset found below refers to the cleaned text.
		QualifierCleanup.RemoveQualifiers(ref declaration);

		MethodHeaderDefinitionSupport.RemoveMethodQualifiers(ref declaration, methodName, isPrototype, isDeclarationPass, out _);

		// A dynamic exception specification is cut from the throw keyword through its matching
		// ')'. For example, "void f() throw(int)" loses "throw(int)". Nothing is removed when no
		// matching ')' is found.
		int throwOffset = DeclarationParser.FindThrowClause(declaration);
		if (throwOffset > -1)
		{
			int openingParenthesisOffset = declaration.IndexOf('(', throwOffset);
			int closingParenthesisOffset = BracketMatcher.FindClosing(declaration, openingParenthesisOffset);

			if (closingParenthesisOffset > -1)
			{
				declaration = declaration.Remove(throwOffset, closingParenthesisOffset - throwOffset + 1);

				// Notes are added only in the conversion pass, so headers seen twice do not report
				// the same note twice.
				if (!isDeclarationPass)
					ConversionNotes.Add(ConversionNote.MethodThrowClause);
			}
		}

		// The parameter list offset is looked up only after the throw clause is removed, because
		// that removal moves later text.
		int parenthesisOffset = DeclarationParser.FindParameterListOffset(declaration);

		string parameterDetails = "";

		// A call-operator header has an extra "()" after Keywords.Operator. Parameter text is read
		// only when the declaration has any ')'. Otherwise parenthesisOffset becomes -1, which
		// skips all parameter, constructor and generic-insertion steps below that test it.
		if (StringExtensions.IndexOfOrdinal(StringExtensions.RemoveWhitespace(declaration), Keywords.Operator + "()") > -1)
		{
			if (declaration.LastIndexOf(')') > -1)
				parameterDetails = BracketMatcher.GetParameterText(declaration, parenthesisOffset);
			else
				parenthesisOffset = -1;
		}
		else if (parenthesisOffset > -1)
		{
			parameterDetails = BracketMatcher.GetParameterText(declaration, parenthesisOffset);

			// The parameter text is captured before a template specialization is removed. When
			// removal succeeds, the text before '(' has shrunk, so the offset is found again.
			if (MethodHeaderDefinitionSupport.RemoveTemplateSpecialization(ref declaration, parenthesisOffset))
				parenthesisOffset = DeclarationParser.FindParameterListOffset(declaration);
		}

		List<string> parameters = null;
		List<ParameterDescriptor> parameterDescriptors = null;
		string parameterList;

		// With no parameter text, parameters stays null and parameterList is empty; the
		// registration step later counts this as zero parameters.
		if (parameterDetails.Length > 0)
		{
			// The comma insertion below can lengthen parameterDetails, but the removal after
			// ConvertParameters must take out exactly the original text, so its length is kept
			// here.
			string parameterDetailsToRemove = parameterDetails;

			// A trailing C-style ellipsis joined to the last parameter, as in "const char* fmt
			// ...", gets a comma inserted before it so the split yields "..." as its own
			// parameter. A list that is only "..." or already has a comma before the dots is left
			// alone.
			if (StringExtensions.EndsWithOrdinal(parameterDetails.TrimEnd(), "...") && parameterDetails.Trim() != "...")
			{
				int ellipsesOffset = StringExtensions.FindText(parameterDetails, "...");
				if (LineText.PreviousNonSpaceChar(parameterDetails, ellipsesOffset - 1) != ',')
					parameterDetails = parameterDetails.Insert(ellipsesOffset, ",");
			}

			parameters = TextUtilities.SplitTopLevel(parameterDetails, ',', false);

			parameterDescriptors = new();
			// ConvertParameters rewrites each entry of parameters, adds one descriptor per entry,
			// appends defaults to defaultValues and returns the joined list. That list then
			// replaces the original text just after the '('.
			parameterList = ConvertParameters(declaration, parameters, parameterDescriptors, methodName, declarationBlock, lines, lineIndex, ref endLineIndex, defaultValues, className, baseClasses, accessModifier, isDeclarationPass, isPrototype, declarationKind, ref isVariableArgumentList, false, -1, context, out hasRefParameterWithDefault);
			declaration = declaration.Remove(parenthesisOffset + 1, parameterDetailsToRemove.Length).Insert(parenthesisOffset + 1, parameterList);
		}
		else
			parameterList = "";

		if (parenthesisOffset > -1)
		{
			// parenthesisOffset is passed by ref because dropping leading const keywords moves the
			// '('.
			MethodHeaderDefinitionSupport.RemoveLeadingConstKeywords(ref declaration, ref parenthesisOffset);

			if (Options.ConversionOptions.GenerateInlineAssertCode)
				CPlusToCSharpLogic.StatementFinisher.ConvertContractAttributes(ref declaration, lines, lineIndex);

			// Initializer lists are handled for constructors whose declarationKind is not
			// ConstructorMethodHeaderDeclaration; the search for ':' starts after the bracket that
			// closes the parameter list.
			if (isConstructor)
			{
				if (declarationKind != DeclarationKind.ConstructorMethodHeaderDeclaration)
				{
					int baseClassConstructorCallsOffset = -1;

					if (declaration[parenthesisOffset] == '(')
						baseClassConstructorCallsOffset = BracketMatcher.FindClosing(declaration, parenthesisOffset);
					else if (declaration[parenthesisOffset] == '[')  // This handles where this declaration block is an indexer.
						baseClassConstructorCallsOffset = BracketMatcher.FindClosing(declaration, parenthesisOffset);

					int colonOffset;

					if (baseClassConstructorCallsOffset > -1)
					{
						// A ':' directly followed by another ':' is a scope operator, not the
						// start of an initializer list, so it is ignored. Because the search
						// starts after the parameter list, the "A::" in "A::A() : x(1)" is never
						// seen.
						colonOffset = TextUtilities.IndexOfUnquoted(declaration, ':', baseClassConstructorCallsOffset);
						if (colonOffset > -1 && declaration.Length > colonOffset + 1 && declaration[colonOffset + 1] == ':')
							colonOffset = -1;
					}
					else
						colonOffset = -1;

					if (colonOffset > -1)
					{
						// openingBraceIndex is the first line after the header that starts with
						// "{"; member assignments are inserted right after it.
						LineSearch.FindLineStartingWith((IReadOnlyList<string>)lines, "{", lineIndex + 1, true, false, out int openingBraceIndex, "", false);

						// When an #endif lies between the header and the brace, the brace line
						// becomes "ignore" and a copy is placed just before the #endif. The
						// backward walk then puts a copy before each #elif or #else of the same
						// block, skipping nested blocks through endIfCount. It stops at that
						// block's #if. If no #else was seen, an #else branch holding another copy
						// is added, so every branch opens the body.
						if (openingBraceIndex > lineIndex + 1 && DeclarationScanner.ContainsLineInRange(lines, "#endif", lineIndex + 1, openingBraceIndex - lineIndex, true, false, out int endIfIndex))
						{
							string openingBraceLine = lines[openingBraceIndex];

							lines[openingBraceIndex] = "ignore";
							lines.Insert(endIfIndex, openingBraceLine);

							int endIfCount = 0;
							bool isThereAnElseBeforeEndIf = false;

							for (int k = endIfIndex - 1; k >= 0; k--)
							{
								if (TextUtilities.StartsWithWord(lines[k], 0, "#endif", true, true))
									endIfCount++;
								else if (TextUtilities.StartsWithWord(lines[k], 0, "#elif", true, true) && endIfCount == 0)
								{
									lines.Insert(k, openingBraceLine);
									endIfIndex++;

									// Any insertion at or above the header line pushes the header
									// down, so lineIndex, which is a ref parameter, follows it.
									if (lineIndex >= k)
										lineIndex = lineIndex + 1;
								}
								else if (TextUtilities.StartsWithWord(lines[k], 0, "#else", true, true) && endIfCount == 0)
								{
									isThereAnElseBeforeEndIf = true;

									lines.Insert(k, openingBraceLine);
									endIfIndex++;

									if (lineIndex >= k)
										lineIndex = lineIndex + 1;
								}
								else if (TextUtilities.StartsWithWord(lines[k], 0, "#if", true, true))
								{
									if (endIfCount == 0)
									{
										if (isThereAnElseBeforeEndIf)
											break;

										lines.Insert(endIfIndex, "#else");
										lines.Insert(endIfIndex, openingBraceLine);
										isThereAnElseBeforeEndIf = true;

										break;
									}
                                    else
                                        endIfCount--;
								}
							}

                            // Lines were inserted and moved, so the brace is searched again before
                            // assignments are placed after it.
                            LineSearch.FindLineStartingWith((IReadOnlyList<string>)lines, "{", lineIndex + 1, true, false, out openingBraceIndex, "", false);
						}

						// The declaration is cut at the colon and the rest is split into
						// initializers. For example, "Foo(int a) : Base(a), m_x(0)" leaves
						// "Foo(int a) " and the initializers "Base(a)" and " m_x(0)".
						string constructorCalls = declaration.Substring(colonOffset + 1);
						declaration = declaration.Substring(0, colonOffset);

						string indentation = TextUtilities.CurrentIndentation + Indent;
						List<string> initializers = TextUtilities.SplitTopLevel(constructorCalls, ',', false);

						// baseClassCallFlags marks every initializer that names a base class, so
						// none of them becomes a member assignment. baseClassIndex picks the
						// single one emitted as a base call, and ownClassCallIndex the delegating
						// call to this class.
						int numberOfBaseClassCalls = 0;
						int baseClassIndex = -1;
						bool[] baseClassCallFlags = new bool[initializers.Count];
						int ownClassCallIndex = -1;

						// In the declaration pass the initializer list is only cut off; calls and
						// assignments are produced in the conversion pass.
						if (!isDeclarationPass)
						{
							// The name before '(' is compared with className first. Then, only
							// when baseClasses is not null, a name containing "::" counts as a
							// base call, as does a match on Name, QualifiedName or FullName of any
							// listed base.
							if (className.Length > 0 || baseClasses != null && baseClasses.Count > 0)
							{
								for (int i = 0; i < initializers.Count; i++)
								{
									int openingParenthesisOffset = initializers[i].IndexOf('(');
									if (openingParenthesisOffset > -1)
									{
										string calleeName = initializers[i].Substring(0, openingParenthesisOffset).Trim();
										if (calleeName == className)
											ownClassCallIndex = i;
										else if (baseClasses != null)
										{
											if (calleeName.Contains("::"))
											{
												numberOfBaseClassCalls++;
												baseClassCallFlags[i] = true;
												baseClassIndex = i;
											}
											else
											{
												for (int j = 0; j < baseClasses.Count; j++)
												{
													if (calleeName == baseClasses[j].Name || calleeName == baseClasses[j].QualifiedName || calleeName == baseClasses[j].FullName)
													{
														numberOfBaseClassCalls++;
														baseClassCallFlags[i] = true;
														baseClassIndex = i;
														break;
													}
												}
											}

											// More than one base call cannot become a single
											// base(...) clause: a note is added, no base call is
											// emitted, and the loop stops, so initializers after
											// this point are not classified and fall through to
											// member assignments.
											if (numberOfBaseClassCalls > 1)
											{
												if (!isDeclarationPass)
													ConversionNotes.Add(ConversionNote.ConstructorHasCallsToMultipleBaseClassConstructors);

												baseClassIndex = -1;
												break;
											}
										}
									}
								}
							}

							// Counts inserted lines so each new assignment goes below the previous
							// one, keeping the initializer order.
							int numberOfAddedLines = 0;

							for (int i = 0; i < initializers.Count; i++)
							{
								int openingParenthesisOffset = initializers[i].IndexOf('(');
								if (openingParenthesisOffset > -1)
								{
									// A call to the class's own constructor becomes Keywords.This
									// plus the argument text. It is run through StatementConverter
									// as a statement, then appended to the declaration after " : "
									// with the trailing ';' removed.
									if (ownClassCallIndex == i)
									{
										int argumentsOffset = initializers[i].IndexOf('(');
										string constructorCall;
										if (argumentsOffset > -1)
											constructorCall = Keywords.This + initializers[i].Substring(argumentsOffset).Trim();
										else
											constructorCall = initializers[i].Trim();

										string convertedCall = StatementConverter.ConvertStatement(constructorCall + ";", true, context, false);

										declaration = declaration.TrimEnd() + " : " + convertedCall.Trim().TrimEnd(';');
									}
									else if (baseClassIndex == i)
									{
										int argumentsOffset = initializers[i].IndexOf('(');
										string constructorCall;
										if (argumentsOffset > -1)
											constructorCall = Keywords.Base + initializers[i].Substring(argumentsOffset).Trim();
										else
											constructorCall = initializers[i].Trim();

										string convertedCall = StatementConverter.ConvertStatement(constructorCall + ";", true, context, false);

										declaration = declaration.TrimEnd() + " : " + convertedCall.Trim().TrimEnd(';');
									}
									else if (!baseClassCallFlags[i])
									{
										// A member initializer such as "m_x(0)" gives memberName
										// "m_x" and the value text "0". When the value text starts
										// with '{', the values inside the braces are split one by
										// one instead.
										string memberName = initializers[i].Substring(0, openingParenthesisOffset).Trim();

										string variableInitValueList = BracketMatcher.GetEnclosedText(initializers[i], openingParenthesisOffset);

										bool isBracedInit = variableInitValueList.StartsWith('{');
										List<string> variableInitValues;
										if (isBracedInit)
										{
											string bracedContents = BracketMatcher.GetEnclosedText(variableInitValueList, 0);

											if (bracedContents.Length > 0)
												variableInitValues = TextUtilities.SplitTopLevel(bracedContents, ',', false);
											else
												variableInitValues = new List<string>();
										}
										else if (variableInitValueList.Length == 0)
											variableInitValues = new List<string>();
										else
											variableInitValues = TextUtilities.SplitTopLevel(variableInitValueList, ',', false);

										TypeRegistry.Instance.GetMemberTypeDetails(memberName, out string fullWrapperType, out string wrapperTemplateArguments, out string memberArrayClause);

										// A braced list for a member the registry reports with an
										// array clause becomes one element assignment per value.
										// "m_a({1, 2})" inserts "m_a[0] = 1;" and "m_a[1] = 2;",
										// and these lines get no "this." prefix.
										if (isBracedInit && memberArrayClause.Length > 0) // Is an array.
										{
											for (int j = 0; j < variableInitValues.Count; j++)
											{
												lines.Insert(openingBraceIndex + 1 + numberOfAddedLines, indentation + memberName + "[" + j.ToString() + "] = " + variableInitValues[j] + ";");
												numberOfAddedLines++;
											}
										}
										else
										{
											if (!isStatic)
												memberName = "this." + memberName;

											// One pair of enclosing braces that spans the whole
											// value text is stripped, so "{5}" becomes "5" before
											// the assignment is written.
											if (variableInitValueList.Length > 0 && variableInitValueList[0] == '{' && BracketMatcher.FindClosing(variableInitValueList, 0) == variableInitValueList.Length - 1)
												variableInitValueList = variableInitValueList.Substring(1, variableInitValueList.Length - 2);

											// A single value is assigned directly when the member
											// is a known value member, when its wrapper type is a
											// function pointer, or when no wrapper type is
											// registered. A registered wrapper of another kind is
											// constructed with Keywords.New and the value as its
											// argument.
											if (variableInitValues.Count == 1 && variableInitValueList.Length > 0)
											{
												if (TypeRegistry.Instance.IsKnownValueMember(memberName))
													lines.Insert(openingBraceIndex + 1 + numberOfAddedLines, indentation + memberName + " = " + variableInitValueList + ";");
												else if (fullWrapperType.Length > 0)
												{
													RegisteredType variableWrapper = TypeRegistry.Instance.FindType(fullWrapperType, TemplateArguments.Parse(wrapperTemplateArguments));
													if (variableWrapper != null)
													{
														if (variableWrapper.Category == TypeCategory.FunctionPointerType)
															lines.Insert(openingBraceIndex + 1 + numberOfAddedLines, indentation + memberName + " = " + variableInitValueList + ";");
														else
															lines.Insert(openingBraceIndex + 1 + numberOfAddedLines, indentation + memberName + " = " + Keywords.New + " " + fullWrapperType + wrapperTemplateArguments + "(" + variableInitValueList + ");");
													}
													else
														lines.Insert(openingBraceIndex + 1 + numberOfAddedLines, indentation + memberName + " = " + variableInitValueList + ";");
												}
												else
													lines.Insert(openingBraceIndex + 1 + numberOfAddedLines, indentation + memberName + " = " + variableInitValueList + ";");
											}
											else
											{
												// Zero or several values always construct a new
												// instance. Without a wrapper type the literal text
												// "<type missing>" stands where the type belongs, so
												// "m_v()" yields "this.m_v = " + Keywords.New + "
												// <type missing>();".
												if (fullWrapperType.Length > 0)
													lines.Insert(openingBraceIndex + 1 + numberOfAddedLines, indentation + memberName + " = " + Keywords.New + " " + fullWrapperType + wrapperTemplateArguments + "(" + variableInitValueList + ");");
												else
													lines.Insert(openingBraceIndex + 1 + numberOfAddedLines, indentation + memberName + " = " + Keywords.New + " <type missing>(" + variableInitValueList + ");");
											}

											numberOfAddedLines++;
										}
									}
								}
							}
						}
					}
				}
			}
		}

		// Generic parameters go right before '(' and the offset moves past them, so "T Max(" with
		// "<T>" becomes "T Max<T>(" and the offset still points at '('. Without a '(' they are
		// appended.
		if (genericParameters.Length > 0)
		{
			if (parenthesisOffset > -1)
			{
				declaration = declaration.Insert(parenthesisOffset, genericParameters);
				parenthesisOffset += genericParameters.Length;
			}
			else
				declaration += genericParameters;
		}

		string pointerTypeName = "";
		string returnTypeTemplateClause = "";
		string returnTypeArrayClause = "";
		bool fixedArray = false;

		// Return-type analysis is skipped for constructors and for headers without a name.
		if (methodName.Length > 0 && !isConstructor)
		{
            int declarationEndOffset;

			// declarationEndOffset is the start of the last whole-word occurrence of the name
			// before the parameter list; everything in front of it is the return type.
			if (parenthesisOffset > -1)
				declarationEndOffset = TextUtilities.LastIndexOfWholeWord(declaration, methodName, parenthesisOffset, true);  // last occurrence
			else
				declarationEndOffset = TextUtilities.LastIndexOfWholeWord(declaration, methodName, -1, true);  // last occurrence

			if (declarationEndOffset == -1)
			{
				declarationEndOffset = TextUtilities.IndexOfUnquoted(declaration, methodName, 0, true);
				if (declarationEndOffset > -1)
				{
					// Check for something like the following, where the search was done for "operator bool", but value found was "operator bool("
					//   GTEST_API_ explicit operator bool() const { return !TestException(); }
					int spaceOffset = declaration.LastIndexOf(' ', declarationEndOffset);
					if (spaceOffset > -1)
						declarationEndOffset = spaceOffset + 1;
				}
			}

			// "char* N(" is read like "char *N(": the space goes before the '*' or '&' marks of
			// the return type, so the character before the name is the mark.
			if (declarationEndOffset > 1 && declaration[declarationEndOffset - 1] == ' ' && (declaration[declarationEndOffset - 2] == '*' || declaration[declarationEndOffset - 2] == '&'))
			{
				// Traced on "char* N(" with the name at offset 6: marksEnd stays 5, marksStart
				// moves back to 4, and the text becomes "char *N(". declarationEndOffset becomes 4
				// + 1 + 1 = 6, which still points at N.
				int marksEnd = declarationEndOffset - 1;
				while (marksEnd > 0 && declaration[marksEnd - 1] == ' ')
					marksEnd--;
				int marksStart = marksEnd;
				while (marksStart > 0 && (declaration[marksStart - 1] == '*' || declaration[marksStart - 1] == '&'))
					marksStart--;
				if (marksStart > 0 && declaration[marksStart - 1] != ' ')
				{
					string marks = declaration.Substring(marksStart, marksEnd - marksStart);
					declaration = declaration.Substring(0, marksStart) + " " + marks + declaration.Substring(declarationEndOffset);
					declarationEndOffset = marksStart + 1 + marks.Length;
				}
			}

			// The character just before the name decides the return-type case: ']' for an array
			// clause, '*' for pointers, '&' for a reference, anything else for a plain type.
			if (declarationEndOffset > -1 && declaration.Length > declarationEndOffset - 1)
			{
				char returnTypeEndChar = TextUtilities.CharAt(declaration, declarationEndOffset - 1);

				if (returnTypeEndChar == ']')
				{
					// The whole bracket clause before the name is kept as returnTypeArrayClause,
					// and the type is the text in front of it.
					int closingBracket = declaration.LastIndexOf(']', declarationEndOffset - 1);
					int returnTypeOffset = BracketMatcher.FindArrayClauseStart(declaration, closingBracket);
					returnTypeArrayClause = declaration.Substring(returnTypeOffset, 1 + closingBracket - returnTypeOffset);
					pointerTypeName = DeclarationScanner.GetTypeBefore(declaration, returnTypeOffset, ScanOptions.None).Trim();
				}
				else if (returnTypeEndChar == '*')
				{
					// Consecutive stars are counted backwards from the last '*' before the name,
					// so "int** f(" gives pointerCount 2 with returnTypeOffset at the first star.
					// All of them are then removed from the declaration.
					int pointerCount = 1;
					int returnTypeOffset = declaration.LastIndexOf('*', declarationEndOffset);
					while (TextUtilities.CharAt(declaration, returnTypeOffset - 1) == '*')
					{
						pointerCount++;
						returnTypeOffset = declaration.LastIndexOf('*', returnTypeOffset - 1);
					}
					pointerTypeName = DeclarationScanner.GetTypeBefore(declaration, returnTypeOffset, ScanOptions.None).Trim();
					if (pointerTypeName.Length > 0)
					{
						declaration = declaration.Remove(returnTypeOffset, pointerCount);
						TextUtilities.RemoveSpaceAt(ref declaration, returnTypeOffset);
						TextUtilities.CollapseSpaces(ref declaration);
						returnsPointer = true;

						// A name ending in '>' is a template instance and is never treated as a
						// pointer to a known value type.
						bool pointerToKnownValueType = !pointerTypeName.EndsWith('>') && DeclarationParser.IsValueType(pointerTypeName);

						bool pointerToVoid = DeclarationParser.IsVoidType(pointerTypeName);
						if (pointerCount == 1)
						{
							// A single pointer return becomes "[]" only when the body shows the
							// result used as an array. void* never does, because it is turned into
							// object below.
							if (!pointerToVoid && ArrayDetector.ReturnsArray(lines, lineIndex))
							{
								returnTypeArrayClause = "[]";
								int insertOffset = declaration.IndexOf(' ', returnTypeOffset - 2);
								declaration = declaration.Insert(insertOffset, returnTypeArrayClause);
							}
						}
						else if (pointerCount > 1)
						{
							// Two or more pointers always become an array clause from
							// ArrayDetector.GetArrayClause, without looking at the body; only the
							// single-pointer case depends on usage.
							returnTypeArrayClause = ArrayDetector.GetArrayClause(pointerCount);
							int insertOffset = declaration.IndexOf(' ', returnTypeOffset - 2);
							declaration = declaration.Insert(insertOffset, returnTypeArrayClause);
						}

						if (pointerToVoid)
						{
							// A void pointer return is rewritten as object (as string with the
							// void-pointer option), and fixedArray records this for the method
							// registration.
							declaration = TextUtilities.ReplaceWholeWord(declaration, DeclarationParser.VoidTypeName, Options.PointerOptions.ConvertVoidPointerToString ? "string" : "object", false, true);
							fixedArray = true;
						}
						else if (pointerCount == 1 && returnTypeArrayClause.Length == 0 && DeclarationParser.IsCharType(pointerTypeName))
						{
							// A char pointer return is a C string.
							declaration = TextUtilities.ReplaceWholeWord(declaration, pointerTypeName, "string", false, true);
							pointerTypeName = "string";
						}
						else if (pointerToKnownValueType && pointerCount == 1)
							ConversionNotes.Add(ConversionNote.MethodReturningPointerToValueType);
					}
				}
				else if (returnTypeEndChar == '&')
				{
					// A reference return loses its '&' and is recorded through
					// foundLValueReference; the type is read from before the '&'.
					int ampersandOffset = declaration.LastIndexOf('&', declarationEndOffset);
					pointerTypeName = DeclarationScanner.GetTypeBefore(declaration, ampersandOffset, ScanOptions.None).Trim();

					declaration = declaration.Remove(ampersandOffset, 1);
					TextUtilities.RemoveSpaceAt(ref declaration, ampersandOffset);
					TextUtilities.CollapseSpaces(ref declaration);

					foundLValueReference = true;
				}
				else
					pointerTypeName = DeclarationScanner.GetTypeBefore(declaration, declarationEndOffset, ScanOptions.None).Trim();

				// A template return type is split into name and clause, and pointers inside the
				// clause are removed in both places. For example, "vector<int*>" gives the clause
				// "<int>" in the declaration and pointerTypeName "vector".
				if (pointerTypeName.EndsWith('>'))
				{
					int templateTypeOpenBracketOffset = BracketMatcher.FindOpening(pointerTypeName, pointerTypeName.Length - 1);
					if (templateTypeOpenBracketOffset > -1)
					{
						returnTypeTemplateClause = pointerTypeName.Substring(templateTypeOpenBracketOffset);

						if (returnTypeTemplateClause.IndexOf('*') > -1)
						{
							string returnTypeTemplateClauseOrig = returnTypeTemplateClause;

							returnTypeTemplateClause = returnTypeTemplateClause.Replace("*", "");
							TextUtilities.CollapseSpaces(ref returnTypeTemplateClause);
							declaration = declaration.Replace(returnTypeTemplateClauseOrig, returnTypeTemplateClause);
						}

						pointerTypeName = pointerTypeName.Substring(0, templateTypeOpenBracketOffset).TrimEnd();
					}
				}
				else if (pointerTypeName.IndexOf('>') > -1)
				{
					string pointerTypeNameOrig = pointerTypeName;

					pointerTypeName = pointerTypeName.Replace("*", "");

					declaration = declaration.Replace(pointerTypeNameOrig, pointerTypeName);
				}
				else if (pointerTypeName == Keywords.Auto)
				{
					// An auto return type is worked out from the body lines and replaced by type,
					// template clause and array clause; when none is found, auto stays and a note
					// is added.
					DeclarationParser.DetermineAutoReturnType(lines, lineIndex, out string autoTypeName, out string autoTemplateClause, out string autoArrayClause);

					if (autoTypeName.Length > 0)
					{
						declaration = TextUtilities.ReplaceWholeWord(declaration, Keywords.Auto, autoTypeName + autoTemplateClause + autoArrayClause, false, true);

						pointerTypeName = autoTypeName;
						returnTypeTemplateClause = autoTemplateClause;
						returnTypeArrayClause = autoArrayClause;
					}
					else
						ConversionNotes.Add(ConversionNote.AutoFunctionTypeNotDetermined);
				}
			}
		}

		// TryAdd keeps the first signature recorded for a delegate name, so a repeated name does
		// not replace or throw.
		if (declarationKind == DeclarationKind.FunctionPointer && functionPointers != null)
			functionPointers.TryAdd(methodName, new FunctionPointerSignature(parameterList, pointerTypeName));

		// A void return is stored as an empty type name; RegisterMethod then reports no array
		// return, since returnTypeIsArray needs a non-empty name.
		if (pointerTypeName == Keywords.Void)
			pointerTypeName = "";

		returnType = new ReturnTypeInfo(pointerTypeName, returnTypeTemplateClause, returnTypeArrayClause);

		if (methodName.Length > 0)
		{
			if (isDeclarationPass)
			{
				// Registration happens only in the declaration pass. numberOfRequiredParameters is
				// the parameter count minus the defaults collected: "f(int a, int b = 1)" gives 2
				// − 1 = 1. This holds only when defaultValues starts empty for this header.
				int parameterCount = parameters != null ? parameters.Count : 0;
				if (parameterDescriptors == null || parameterCount == parameterDescriptors.Count)
				{
					int numberOfRequiredParameters = parameterCount - defaultValues.Count;

					bool isPublic = accessModifier == Keywords.Public;
					// isProtected can be true only when the modifier is not public.
					bool isProtected = !isPublic && accessModifier == Keywords.Protected;

					if (isConstructor)
					{
						// Static constructors are never registered.
						if (!isStatic)
							TypeRegistry.Instance.RegisterConstructor(className, isPublic, isProtected, parameterCount, numberOfRequiredParameters, parameterDescriptors);
					}
					else
					{
						string methodOrOperatorName = methodName;

                        // Both flags come only from declarationKind and the return type name: a
                        // DeclspecProperty sets isNameMethodOrOperator and clears
                        // returnTypeIsArray.
                        bool isNameMethodOrOperator = declarationKind == DeclarationKind.DeclspecProperty;

                        bool returnTypeIsArray = pointerTypeName.Length > 0 && !isNameMethodOrOperator;

						TypeCategory returnTypeKnown;

						if (pointerTypeName.Length > 0)
							returnTypeKnown = TypeRegistry.Instance.GetTypeKind(pointerTypeName);
						else
							returnTypeKnown = TypeCategory.None;

						// These two flags come from whole-word searches of the finished
						// declaration text, so they see any markers the earlier steps left or
						// added.
						bool returnTypeIsPointerAlready = TextUtilities.FindWholeWord(declaration, Keywords.PointerTypeMarker, 0, true) > -1;

						bool returnTypeExplicitlyIsRef = TextUtilities.FindWholeWord(declaration, Keywords.ReferenceMarker, 0, true) > -1;

						TypeRegistry.Instance.RegisterMethod(methodOrOperatorName, className, isPublic, isProtected, isStatic, parameterCount, numberOfRequiredParameters, parameterDescriptors, fixedArray, returnTypeIsArray, isNameMethodOrOperator, pointerTypeName, returnTypeTemplateClause, returnTypeArrayClause, returnTypeKnown, returnsPointer, foundLValueReference, declarationText, returnTypeIsPointerAlready, isPrototype, returnTypeExplicitlyIsRef);
					}
				}
			}
		}

		if (declarationKind == DeclarationKind.FunctionPointer)
		{
			// Function-pointer headers get "delegate " after their leading whitespace;
			// ConvertParameters and ConvertFunctionPointerDeclaration rely on this when they build
			// the delegate definition.
			declaration = TextUtilities.GetLeadingWhitespace(declaration) + "delegate " + declaration.TrimStart();
		}

		if (declarationKind == DeclarationKind.APIDeclaration)
		{
			// In API declarations each whole-word Keywords.Static is followed by Keywords.Extern.
			declaration = TextUtilities.ReplaceWholeWord(declaration, Keywords.Static, Keywords.Static + " " + Keywords.Extern, false, true);
		}
	}

	/// <summary>
	/// Rewrites each entry of parameters in place and adds exactly one ParameterDescriptor per
	/// entry, including entries that leave early. The joining loop at the end indexes the
	/// descriptors by the same position, so parameterDescriptors must start empty. parameterCount
	/// counts only generated names, producing unnamedParameter, unnamedParameter2 and so on.
	/// Defaults are appended to defaultValues in parameter order.
	/// </summary>
	public static string ConvertParameters(string declaration, List<string> parameters, List<ParameterDescriptor> parameterDescriptors, string methodName, StringBuilder declarationBlock, List<string> lines, int lineIndex, ref int endLineIndex, List<string> defaultValues, string className, IReadOnlyList<BaseClassInfo> baseClasses, string accessModifier, bool isDeclarationPass, bool isPrototype, DeclarationKind declarationKind, ref bool isVariableArgumentList, bool isLambda, int scopeLevel, MethodContext context, out bool hasRefParameterWithDefault)
	{
        hasRefParameterWithDefault = false;

		// Holds any leading bracketed prefix split off a parameter; unset entries are null and add
		// nothing when concatenated in the join.
		string[] arrayStyleList = new string[parameters.Count];
		int parameterCount = 0;

		for (int i = 0; i < parameters.Count; i++)
		{
			bool isByReference = false;
			bool hasAmpersand = false;
			bool hadQualifierRemovedForImplicitArrayDeclaration = false;
			string templateTypeName = "";

			string parameter = parameters[i].Trim();

			// A parameter that is only "struct" is kept as is with a descriptor of type "struct"
			// and no other conversion.
			if (DeclarationParser.IsStructOnly(parameter))
			{
				parameterDescriptors.Add(new ParameterDescriptor("struct", "", "", false, false, false, false, ""));
				parameters[i] = parameter;
				continue;
			}

			DeclarationConverter.RemoveStorageClassSpecifiers(ref parameter, !isDeclarationPass, true);

			bool foundPointerToValueType = false;
			bool requiresPreInitialization = false;

			// A function-pointer parameter is turned into a delegate declaration. The recursive
			// ConvertMethodHeader call with kind FunctionPointer converts its own parameters and
			// prefixes "delegate ". Because lineIndex is a value parameter here, any shift that
			// call makes does not reach this method's caller.
			if (DeclarationParser.IsFunctionPointer(parameter, true, out string newParameter))
			{
				if (newParameter.Length > 0)
					parameter = newParameter;

				MethodHeaderDefinitionSupport.ConvertFunctionPointerDeclaration(ref parameter, lines, ref endLineIndex, false, true, false, Keywords.Public);

				string delegateName = DeclarationParser.GetFunctionPointerName(parameter);

				ConvertMethodHeader(ref parameter, lines, ref lineIndex, ref endLineIndex, declarationBlock, delegateName, out _, defaultValues, className, baseClasses, false, false, "", out _, false, null, accessModifier, isDeclarationPass, DeclarationKind.FunctionPointer, context, out _, out _, "");

				int parameterDetailsOffset = parameter.IndexOf('(');
				if (parameterDetailsOffset > -1)
				{
					// The definition is emitted only when both declarationBlock and context are
					// non-null, but the delegate type is registered and the parameter renamed in
					// every case.
					if (declarationBlock != null)
					{
						// The text "Delegate" goes before the '(' of the delegate header, so a
						// delegate named cmp is declared as type "cmpDelegate" with
						// Keywords.Public in front.
						string delegateDefinition = Keywords.Public + " " + parameter.Insert(parameterDetailsOffset, "Delegate") + ";";

						if (context != null)
						{
							// The delegate definition is appended only if the same text is not
							// already in CustomScope, so repeated signatures are emitted
							// once.
							if (CustomScope.Instance.Count == 0 || !CustomScope.Instance.Contains(delegateDefinition))
							{
								CustomScope.Instance.Add(delegateDefinition);
								declarationBlock.Append("\r\n" + TextUtilities.GetLeadingWhitespace(declaration) + delegateDefinition + "\r\n");
							}
						}
					}

					string delegateTypeName = delegateName + "Delegate";

					string currentClassOrStructName = CustomScope.Instance.CurrentClassOrStructName;

                    string fullDelegateTypeName;

					if (currentClassOrStructName.Length > 0)
						fullDelegateTypeName = currentClassOrStructName + "." + delegateTypeName;
					else
						fullDelegateTypeName = delegateTypeName;

					TypeRegistry.Instance.RegisterType(delegateTypeName, fullDelegateTypeName, TypeCategory.FunctionPointerType);

					// The whole parameter becomes the delegate type followed by the delegate's
					// name, e.g. "cmpDelegate cmp".
					parameter = delegateTypeName + " " + delegateName;
				}
			}

			// A leading bracketed prefix is moved to arrayStyleList and put back in front of the
			// parameter when the list is joined.
			if (parameter.StartsWith('['))
			{
				int closingBracket = BracketMatcher.FindClosing(parameter, 0);
				if (closingBracket > -1)
				{
					arrayStyleList[i] = parameter.Substring(0, closingBracket + 1);
					parameter = parameter.Substring(closingBracket + 1).TrimStart();
				}
			}

			parameter = TextUtilities.ReplaceWholeWord(parameter, "volatile ", "", false, true);

			bool pointerInCode = TextUtilities.FindWholeWord(parameter, Keywords.PointerMarker, 0, true) > -1;

			// A const pointer qualifies only when "*const" appears once whitespace is removed and
			// "const" occurs exactly once: "int * const p" qualifies, "const int * const p" does
			// not.
			bool isSafeConstPointer = pointerInCode && StringExtensions.IndexOfOrdinal(StringExtensions.RemoveWhitespace(parameter), "*const") > -1 && TextUtilities.CountOccurrences(parameter, "const") == 1;

			// Const and pointer-const qualifiers are removed only when the pointer marker is
			// present.
			if (pointerInCode)
			{
				QualifierCleanup.RemoveConstQualifiers(ref parameter);
				PointerQualifierCleanup.RemovePointerConst(ref parameter);
			}

			bool isNonPointerReference = false;

			// An rvalue reference is recorded with its type and left unconverted; its descriptor
			// carries all flags false.
			if (StringExtensions.IndexOfOrdinal(parameter, "&&") > -1)
			{
				if (!isDeclarationPass)
					ConversionNotes.Add(ConversionNote.RValueReference);
				parameterDescriptors.Add(new ParameterDescriptor(WordParser.GetTypeName(parameter, 0), "", "", isByReference, hasAmpersand, foundPointerToValueType, hadQualifierRemovedForImplicitArrayDeclaration, templateTypeName));
				parameters[i] = parameter;
				continue;
			}

			int ampersandOffset = parameter.IndexOf('&');

			hasAmpersand = ampersandOffset > -1;

			// A reference without the pointer marker is passed by reference, though the check
			// further down can undo that.
			if (hasAmpersand)
			{
				if (!pointerInCode)
				{
					isNonPointerReference = true;
					isByReference = true;
				}

				parameter = TextUtilities.ReplaceText(parameter, " & ", " ", false, true);
				parameter = TextUtilities.ReplaceText(parameter, "&", "", false, true);

				// After removing the ampersand, a space is put back when the type and name would
				// otherwise touch. "int&x" becomes "intx", and with the offset 3 pointing at 'x' a
				// space is inserted, giving "int x".
				if (ampersandOffset < parameter.Length && parameter[ampersandOffset] != ' ' && parameter[ampersandOffset - 1] != ' ' && parameter[ampersandOffset - 1] != '*')
					parameter = parameter.Insert(ampersandOffset, " ");

				TextUtilities.CollapseSpaces(ref parameter);
			}

			string cleanedParameter = parameter;
			QualifierCleanup.RemoveQualifiers(ref cleanedParameter);
			if (cleanedParameter != parameter)
				parameter = cleanedParameter;

			// In prototypes and function pointers, a parameter that is a single word after
			// trimming marks, or ends in '>', has no name, so one is generated. "int" becomes "int
			// unnamedParameter" and the next becomes "unnamedParameter2"; "..." is skipped.
			if (isPrototype || declarationKind == DeclarationKind.FunctionPointer)
			{
				string unqualifiedParameter = parameter.TrimStart().TrimEnd('*', '&', ' ');

				if (unqualifiedParameter.IndexOf(' ') == -1 || unqualifiedParameter.EndsWith('>'))
				{
					if (unqualifiedParameter != "...")
					{
						parameterCount++;
						parameter = parameter.TrimEnd() + " unnamedParameter" + (parameterCount == 1 ? "" : parameterCount.ToString());
					}
				}
			}

			int assignmentOffset = TextUtilities.IndexOfUnquoted(parameter, '=', 0);
			string parameterInitializer;
			// The text after the first unquoted '=' is the default value; it is appended to
			// defaultValues and removed from the parameter.
			if (assignmentOffset > -1)
			{
				parameterInitializer = parameter.Substring(assignmentOffset + 1).Trim();
				defaultValues.Add(parameterInitializer);
				parameter = parameter.Substring(0, assignmentOffset).Trim();
			}
			else if (parameter.Trim() == "..." && defaultValues.Count > 0)
			{
				parameterInitializer = "";
				defaultValues.Add(parameterInitializer);
			}
			else
				parameterInitializer = null;

			string arrayClause = "";

			// Setting the flag here, before the check below, means the params parameter itself
			// skips all pointer and array handling.
			if (parameter == "...")
			{
				isVariableArgumentList = true;
				parameter = "params object[] legacyParamArray";
			}

			string parameterType;

			// A parameter ending in '*' has no name, so its type is the whole text with marks
			// trimmed; otherwise the first type name is read.
			if (parameter.EndsWith('*'))
				parameterType = parameter.TrimEnd('*', '&', ' ');
			else
				parameterType = WordParser.GetTypeName(parameter, 0);

			bool parameterTypeDoubleNullable = DeclarationParser.IsValueType(parameterType);

			if (!isVariableArgumentList)
			{
				// For "**" parameters, array levels come from how the body uses the name, unless
				// the declaration already has '['. The pointer portion is then rewritten by
				// ConvertMultiplePointers with those levels.
				int doubleAsteriskOffset = StringExtensions.IndexOfOrdinal(parameter, "**");
				if (doubleAsteriskOffset > -1)
				{
					string pointerPortion = parameter.Substring(doubleAsteriskOffset);

					int arrayLevels = 0;

					bool isUsedAsArray;
					if (parameter.IndexOf('[') == -1)
					{
						isUsedAsArray = ArrayDetector.IsUsedAsArray(WordParser.GetLastWord(parameter, -1), lines, lineIndex, parameterType, declaration, false, out arrayLevels);
					}
					else
						isUsedAsArray = false;

					int originalPointerCount = TextUtilities.CountCharsFrom(pointerPortion, '*', 0);

					pointerPortion = DeclarationParser.ConvertMultiplePointers(pointerPortion, parameterType, arrayLevels);

					parameter = parameter.Substring(0, doubleAsteriskOffset).TrimEnd() + " " + pointerPortion;

					// The innermost char pointer is a C string: "char** argv" holds strings.
					int innerCharPointer = parameter.IndexOf('*');
					if (innerCharPointer > -1 && DeclarationParser.IsCharType(parameterType))
					{
						parameter = TextUtilities.ReplaceWholeWord(parameter.Remove(innerCharPointer, 1), parameterType, "string", false, true);
						TextUtilities.CollapseSpaces(ref parameter);
						parameterType = "string";
						parameterTypeDoubleNullable = false;
						// One star has become the string type, so the count compared against
						// arrayLevels below drops by one.
						originalPointerCount--;
						parameter = parameter.Replace(" [", "[");
						// The argv of main always holds the command line arguments.
						if ((methodName == "main" || methodName == "Main") && parameter.IndexOf('*') > -1 && parameter.IndexOf('[') == -1)
						{
							int argvPointer = parameter.IndexOf('*');
							parameter = parameter.Remove(argvPointer, 1).Insert(argvPointer, "[]").Replace("[] ", "[] ").Replace(" []", "[]");
						}
						// "string[] argv" is an array parameter, as "char* argv[]" gives.
						int stringArrayLevels = TextUtilities.CountOccurrences(parameter, "[]");
						if (stringArrayLevels > 0 && parameter.IndexOf('*') == -1)
						{
							arrayClause = TextUtilities.Repeat(stringArrayLevels, "[]");
							requiresPreInitialization = true;
						}
						else if (stringArrayLevels == 0 && parameter.IndexOf('*') == parameter.LastIndexOf('*') && !pointerInCode)
						{
							// A pointer to one C string is how C returns a string through a
							// parameter.
							isByReference = true;
						}
					}

					// A note is added when stars and detected array levels disagree for a value
					// type, except char.
					if (originalPointerCount != arrayLevels && parameterTypeDoubleNullable && !DeclarationParser.IsCharType(parameterType))
						ConversionNotes.Add(ConversionNote.NoEquivalentToPointersToValueTypes);
				}

				// An unnamed array parameter such as "int [10]", whose text before '[' is just the
				// type, gets a generated name: "int unnamedParameter[10]".
				if (parameter.EndsWith(']'))
				{
					int bracketOffset = parameter.IndexOf('[');
					if (bracketOffset > -1)
					{
						string parameterWithoutArrayClause = parameter.Substring(0, bracketOffset).TrimEnd();
						if (parameterWithoutArrayClause.TrimEnd('*', ' ') == WordParser.GetTypeName(parameter, 0))
						{
							int lastBracketOffset = parameter.LastIndexOf(']');
							string arrayDimensions = parameter.Substring(bracketOffset, 1 + lastBracketOffset - bracketOffset);

							parameterCount++;
							parameter = parameterWithoutArrayClause + " unnamedParameter" + (parameterCount == 1 ? "" : parameterCount.ToString()) + arrayDimensions;
						}
					}
				}

				if (parameter.EndsWith(']'))
				{
					// Array parameters are marked for pre-initialization, and that flag later
					// stops the "in" modifier from being added.
					requiresPreInitialization = true;

					ArraySuffixHelper.ExtractArrayDimensions(ref parameter, out string parameterTypeInBrackets, out arrayClause);

					parameter = parameter.Replace(" *", " * ");
					parameter = parameter.Replace(" * *", " **");

					// With CreateStringForVoidPointerArray, void arrays become string types. With
					// a star, the array clause is attached to string; a two-dimension clause such
					// as "[2][3]" gives "string[]"; a single dimension gives plain string and is
					// marked as a pointer to a value type.
					if (Options.PointerOptions.CreateStringForVoidPointerArray && TextUtilities.FindWholeWord(parameter, DeclarationParser.VoidTypeName, 0, true) > -1)
					{
						if (parameter.IndexOf('*') > -1)
							parameter = TextUtilities.ReplaceWholeWord(parameter, DeclarationParser.VoidTypeName, "string" + arrayClause, false, true);
						else if (StringExtensions.IndexOfOrdinal(arrayClause, "][") > -1)
						{
							int dimensionCount = 1 + TextUtilities.CountOccurrences(arrayClause, "][");
							if (dimensionCount == 2)
								parameter = TextUtilities.ReplaceWholeWord(parameter, DeclarationParser.VoidTypeName, "string[]", false, true);
							else
								parameter = TextUtilities.ReplaceWholeWord(parameter, DeclarationParser.VoidTypeName, "string[" + TextUtilities.Repeat(dimensionCount - 2, "][") + "]", false, true);
						}
						else
						{
							parameter = TextUtilities.ReplaceWholeWord(parameter, DeclarationParser.VoidTypeName, "string", false, true);
							foundPointerToValueType = true;
						}

						parameterType = "string";
					}
					else
					{
						// A parenthesized declarator has its parentheses removed and is no longer
						// by reference, and the pointer or reference mark inside gets a space
						// after it.
						if (parameter.EndsWith(')'))
						{
							int openingParenthesis = BracketMatcher.FindOpening(parameter, parameter.Length - 1);
							if (openingParenthesis > -1)
							{
								isByReference = false;
								if (parameter.Contains("(*"))
									arrayClause = "[]" + arrayClause.Substring(1);
								parameter = parameter.Replace("(*", "(* ");
								parameter = parameter.Replace("(&", "(& ");
								parameter = parameter.Remove(parameter.Length - 1, 1);
								parameter = parameter.Remove(openingParenthesis, 1);
							}
						}
						else
						{
							// A char pointer is a C string, so "char* names[]" is an array of
							// strings.
							int charPointerOffset = parameter.IndexOf('*');
							if (charPointerOffset > -1 && DeclarationParser.IsCharType(parameterType))
							{
								parameter = TextUtilities.ReplaceWholeWord(parameter.Remove(charPointerOffset, 1), parameterType, "string", false, true);
								parameterType = "string";
								parameterTypeDoubleNullable = false;
							}

							// For single-dimension arrays, each star beyond the first adds another
							// "[]" level; any star on a value type also adds a note.
							if (StringExtensions.IndexOfOrdinal(arrayClause, "][") == -1)
							{
								int pointerCount = TextUtilities.CountChar(parameter, '*');
								if (pointerCount > 1)
									arrayClause += TextUtilities.Repeat(pointerCount - 1, "[]");
								if (pointerCount > 0 & parameterTypeDoubleNullable)
									ConversionNotes.Add(ConversionNote.NoEquivalentToPointersToValueTypes);
							}
						}

						// The array clause is placed before the name, so, once the dimensions are
						// off the name, "int a" with "[]" becomes "int[] a". The stars and spaces
						// before '[' are then removed.
						string afterInitializerList = WordParser.GetLastWord(parameter, -1);

						if (afterInitializerList.Length == 0)
							parameter += arrayClause;
						else
							parameter = parameter.Insert(parameter.Length - afterInitializerList.Length, arrayClause + " ");

						parameter = parameter.Replace("*", "");
						parameter = parameter.Replace("  [", "[");
						parameter = parameter.Replace(" [", "[");

						TextUtilities.CollapseSpaces(ref parameter);
					}
				}
			}

			string templateClause = "";
			// Pointer and reference marks are removed inside the first template clause, and that
			// cleaned clause is what the descriptor and registry receive.
			int templateClauseOffset = parameter.IndexOf('<');
			if (templateClauseOffset > -1)
			{
				int closingAngleBracketOffset = BracketMatcher.FindClosingAngle(parameter, templateClauseOffset);
				if (closingAngleBracketOffset > -1)
				{
					string templateClauseOrig = parameter.Substring(templateClauseOffset, 1 + closingAngleBracketOffset - templateClauseOffset);

					templateClause = templateClauseOrig;
					templateClause = templateClause.Replace("*", "");
					templateClause = templateClause.Replace("&", "");
					parameter = parameter.Replace(templateClauseOrig, templateClause);

					MethodHeaderDefinitionSupport.ConvertInitializerListParameter(ref parameter, out hadQualifierRemovedForImplicitArrayDeclaration, out templateTypeName, ref parameterType, templateClause);
				}
			}

			string parameterName;

			// A parameter that is only its type and marks has no name. Prototypes keep it
			// nameless, while definitions get a generated name appended so the body can refer to
			// it.
			if (parameter.TrimEnd('*', '&', ' ') == parameterType + templateClause)
			{
				if (isPrototype)
					parameterName = "";
				else
				{
					parameterCount++;
					parameterName = "unnamedParameter" + (parameterCount == 1 ? "" : parameterCount.ToString());
					parameter = parameter + " " + parameterName;
				}
			}
			else
				parameterName = WordParser.GetLastWord(parameter, -1);

			if (parameterName.Length != 0 || isPrototype)
			{
				if (parameterType.Length != 0)
				{
					TypeCategory parameterTypeKnown = TypeRegistry.Instance.GetTypeKind(parameterType);

					bool parameterTypeConstValueType = TypeClassifier.IsConstValueType(parameterType);

					int pointerOffset = parameter.IndexOf('*');
					// A star counts as a pointer only outside angle brackets, so "vector<int*> v"
					// is not a pointer parameter.
					bool parameterTypeIsPointer = pointerOffset > -1 && !BracketMatcher.IsInside(parameter, pointerOffset, BracketKind.Angle);

					if (parameterTypeIsPointer)
						MethodHeaderDefinitionSupport.RemoveRestrictKeywords(ref parameter, pointerOffset);

					// A plain reference to a non-const, non-struct type stays by reference only if
					// a line after the header starts with "name =" or "name="; otherwise it is
					// passed by value.
					if (isNonPointerReference & isByReference && !parameterTypeConstValueType && !parameterTypeIsPointer && !MemberConverter.IsStructType(parameterType))
					{
						if (!LineSearch.FindLineStartingWith((IReadOnlyList<string>)lines, [parameterName + " =", parameterName + "="], lineIndex + 1, false, true, out _, false))
							isByReference = false;
					}

					if (parameterTypeIsPointer)
					{
						// A nameless prototype pointer just loses its marks, and a const value
						// type without the pointer marker becomes by reference.
						if (isPrototype && parameterName.Length == 0)
						{
							parameter = parameter.TrimEnd('*', ' ');
							if (!pointerInCode && parameterTypeConstValueType)
								isByReference = true;
						}
						else
						{
							string beforeRemoval = parameter;

							if (PointerConverter.TryRemovePointer(ref parameter, parameterName))
							{
								// A single char pointer is a C string.
								if (DeclarationParser.IsCharType(parameterType) && beforeRemoval.IndexOf('*') == beforeRemoval.LastIndexOf('*') && !DeclarationParser.HasPointerArithmetic(parameterName, lines, lineIndex + 1, false) && !ArrayDetector.IsUsedAsArray(parameterName, lines, lineIndex, parameterType, "", false, out _))
								{
									parameter = TextUtilities.ReplaceWholeWord(parameter, parameterType, "string", false, true);
									parameterType = "string";
									parameterTypeIsPointer = false;
									parameterTypeConstValueType = false;
									foundPointerToValueType = true;
								}
								else if (Options.PointerOptions.ConvertVoidPointerToString && TextUtilities.FindWholeWord(parameter, DeclarationParser.VoidTypeName, 0, true) > -1)
								{
									parameter = TextUtilities.ReplaceWholeWord(parameter, DeclarationParser.VoidTypeName, "string", false, true);
									foundPointerToValueType = true;
								}
								else if (TextUtilities.FindWholeWord(parameter, DeclarationParser.VoidTypeName, 0, true) > -1)
								{
									// Without the option a void pointer holds any object.
									parameter = TextUtilities.ReplaceWholeWord(parameter, DeclarationParser.VoidTypeName, "object", false, true);
								}

								// A pointer the body uses as an array becomes an array parameter.
								// With "int p", the insert lands before the space, giving "int[]
								// p", and collapsing spaces leaves "int[] p".
								if (!foundPointerToValueType && parameter.IndexOf('[') == -1 && ArrayDetector.IsUsedAsArray(parameterName, lines, lineIndex, parameterType, "", false, out _))
								{
									parameterTypeIsPointer = false;
									requiresPreInitialization = true;
									string afterInitializerList = WordParser.GetLastWord(parameter, -1);
									parameter = parameter.Insert(parameter.Length - afterInitializerList.Length - 1, "[] ");
									parameter = parameter.Replace("  [", "[");
									parameter = parameter.Replace(" [", "[");

									arrayClause = "[]";

									TextUtilities.CollapseSpaces(ref parameter);
								}
								else if (DeclarationParser.HasPointerArithmetic(parameterName, lines, lineIndex + 1, false))
								{
									parameterTypeIsPointer = false;
									foundPointerToValueType = false;
									parameter = beforeRemoval;
									ConversionNotes.Add(ConversionNote.PointerArithmeticDetectedOnParameter, parameterName);
								}
								else if (!pointerInCode & (parameterTypeConstValueType || MemberConverter.IsStructType(parameterType)))
									isByReference = true;
							}
						}
					}

					if (parameterInitializer != null && defaultValues != null)
					{
						// The last entry of defaultValues is this parameter's default, added a few
						// steps above.
						string finalParameterInitializer = defaultValues[defaultValues.Count - 1];

						// Only in the conversion pass and for non-array parameters is the default
						// rewritten for the parameter type and stored back; this path reads
						// context.Symbols, so context must not be null here.
						if (!isDeclarationPass && arrayClause.Length == 0)
						{
							extendedCppMethods.applyCppFunctionStreamNamespaceChanges(ref finalParameterInitializer, context.Symbols, "");
							QualifierCleanup.ConvertLiteralExpression(ref finalParameterInitializer, true);
							CPlusToCSharpLogic.Custom.ValueQualifier p = new CPlusToCSharpLogic.Custom.ValueQualifier(parameterType, templateClause, arrayClause, parameterTypeIsPointer);

							p.QualifyValue(ref finalParameterInitializer, false);
							defaultValues[defaultValues.Count - 1] = finalParameterInitializer;
						}

						// C# does not allow defaults on ref parameters, so a by-reference
						// parameter gets no "= value" and hasRefParameterWithDefault is set
						// instead.
						if (isByReference)
							hasRefParameterWithDefault = true;
						else
							parameter = parameter + " = " + finalParameterInitializer;

						if (templateClause.Length == 0 && arrayClause.Length == 0)
						{
							// A null default on a nullable candidate type wraps the type, so "int
							// x = null" becomes "System.Nullable<int> x = null".
							if (finalParameterInitializer == Keywords.Null || finalParameterInitializer == "NULL")
							{
								if (TypeClassifier.IsNullableCandidate(parameterType))
								{
									templateClause = "<" + parameterType + ">";
									string nullableName = "System.Nullable";
									parameter = TextUtilities.ReplaceWholeWord(parameter, parameterType, nullableName + templateClause, false, true);
									parameterType = nullableName;
								}
							}
						}
					}

					// The "in" modifier is added only in the conversion pass, and only for
					// parameters that did not become arrays or strings.
					if (!isDeclarationPass && !requiresPreInitialization && !foundPointerToValueType)
					{
						if (isSafeConstPointer)
							parameter = "in " + parameter;
						else if (pointerInCode && !parameterTypeIsPointer)
							parameter = "in " + parameter;
					}

					if (!isPrototype && !isDeclarationPass && declarationKind != DeclarationKind.FunctionPointer)
					{
						// Lambda parameters are registered at scopeLevel and others at level 0; a
						// non-empty RenamedName from the registry replaces each whole-word use of
						// the name in the parameter text.
						RegisteredParameter d = TypeRegistry.Instance.RegisterParameter(parameterName, parameterType, isLambda ? scopeLevel : 0, parameterTypeIsPointer, hasAmpersand, parameterTypeKnown, foundPointerToValueType, requiresPreInitialization ? arrayClause : "", templateClause, false);
						if (d != null && d.RenamedName.Length > 0)
							parameter = TextUtilities.ReplaceWholeWord(parameter, parameterName, d.RenamedName, false, true);
					}
				}
			}

			// A lambda parameter declared with Keywords.Auto loses it and keeps only its name.
			if (isLambda && StringExtensions.StartsWithOrdinal(parameter, Keywords.Auto + " "))
			{
				parameter = parameter.Substring((Keywords.Auto + " ").Length);
			}

			parameters[i] = parameter;

			parameterDescriptors.Add(new ParameterDescriptor(parameterType, templateClause, arrayClause, isByReference, hasAmpersand, foundPointerToValueType, hadQualifierRemovedForImplicitArrayDeclaration, templateTypeName));
		}

		string parameterList = "";

		for (int i = 0; i < parameters.Count; i++)
		{
			if (i > 0)
				parameterList += ", ";

			// Each entry is joined from its bracketed prefix, Keywords.Params when the matching
			// descriptor says so, and the converted text.
			parameterList += arrayStyleList[i] + ((parameterDescriptors[i].IsParams) ? Keywords.Params + " " : "") + parameters[i];
		}

		return parameterList;
	}

	/// <summary>
	/// Writes one forwarding overload per default value into declarationBlock. actualParameterList
	/// holds the defaults of the trailing parameters. Overload j keeps the first
	/// expectedParameterList.Count − j parameters and passes the rest as defaults. For "f(int a,
	/// int b, int c)" with defaults 1 and 2: j = 1 gives "f(int a, int b)" calling f(a, b, 2), and
	/// j = 2 gives "f(int a)" calling f(a, 1, 2).
	/// </summary>
	public static void AddOverloadsForDefaultArguments(MethodContext context, string methodBody, IReadOnlyList<string> actualParameterList, StringBuilder declarationBlock, bool isConstructor, bool hasReturnValue)
	{
		int parenthesisOffset = methodBody.IndexOf('(');
		if (parenthesisOffset > -1)
		{
			string beforeParenthesis = TextUtilities.GetLeadingWhitespace(methodBody);

			string methodSignature = methodBody.Substring(0, parenthesisOffset).TrimEnd();

			string parameterDetails = BracketMatcher.GetParameterText(methodBody, parenthesisOffset);

			List<string> expectedParameterList = TextUtilities.SplitTopLevel(parameterDetails, ',', false);

			// Overloads are built only when there are at least as many parameters as defaults.
			if (expectedParameterList.Count >= actualParameterList.Count)
			{
				for (int j = 1; j <= actualParameterList.Count; j++)
				{
					int numOptionalParams = expectedParameterList.Count - j;

					string methodSignatureExtra = "";

					string defaultArgList;
					if (isConstructor)
						defaultArgList = "this(";
					else if (hasReturnValue)
						defaultArgList = Keywords.Return + " " + context.Name + "(";
					else
						defaultArgList = context.Name + "(";

					for (int i = 0; i < numOptionalParams; i++)
					{
						if (i > 0)
						{
							methodSignatureExtra += ", ";
							defaultArgList += ", ";
						}

						string optionalParam = expectedParameterList[i];
						// The forwarded argument is the last word after trimming brackets, so "int
						// a[]" passes "a".
						string name = WordParser.GetLastWord(optionalParam.TrimEnd(']', '['), -1);
						methodSignatureExtra += optionalParam.Trim();

						bool hasParams = TextUtilities.StartsWithWord(optionalParam, 0, Keywords.Params + " ", true, true);

						defaultArgList = defaultArgList + (hasParams ? Keywords.Params + " " : "") + name;
					}

					// The kept parameter texts may still carry their "= value" parts, which are
					// removed before formatting.
					DefaultValueRemover.RemoveDefaults(ref methodSignatureExtra);
					ParameterListFormatter.Format(ref methodSignatureExtra);

					string declarationAndArguments = "";

					for (int i = numOptionalParams; i < expectedParameterList.Count; i++)
					{
						// The default for parameter i sits at i minus the number of parameters
						// without defaults; with three parameters and two defaults, parameter 2
						// reads entry 1.
						int optionalParamIndex = i - (expectedParameterList.Count - actualParameterList.Count);
						string defaultValue = actualParameterList[optionalParamIndex];

						QualifierCleanup.ConvertLiteralExpression(ref defaultValue, false);

						// Empty defaults, such as the placeholder added for "...", add no
						// argument.
						if (defaultValue.Length > 0)
						{
							bool defaultParamHasParams = StringExtensions.StartsWithOrdinal(expectedParameterList[i].TrimStart(), Keywords.Params + " ");
							if (i > 0)
								defaultArgList += ", ";
							// A default for a by-reference parameter is first stored in a local
							// variable, with an explicit type when it is null, and then passed as
							// that variable.
							if (defaultParamHasParams)
							{
								string variableName = OutputLayout.ParamsVariableName;
								// var cannot be initialized with null, so a null default gets the
								// explicit params type read from the signature.
								if (defaultValue == Keywords.Null)
								{
									string expectedParamType = DeclarationScanner.GetTypeAt(expectedParameterList[i].TrimStart().Substring(Keywords.Params.Length).TrimStart(), -1, ScanOptions.None);
									declarationAndArguments = expectedParamType + " " + variableName + " = " + defaultValue + ";";
								}
								else
									declarationAndArguments = Keywords.Var + " " + variableName + " = " + defaultValue + ";";
								defaultArgList = defaultArgList + Keywords.Params + " " + variableName;
							}
							else
								defaultArgList += defaultValue;
						}
					}

					string output;

					// A constructor overload has an empty body and forwards through a this(...)
					// clause. Other overloads call context.Name in the body, with Keywords.Return
					// in front when hasReturnValue is set.
					if (isConstructor)
					{
						defaultArgList += ")";
						output = methodSignature + "(" + methodSignatureExtra + ") : " + defaultArgList + "\r\n" + beforeParenthesis + "{\r\n" + beforeParenthesis + "}";
					}
					else
					{
						defaultArgList += ");";
						output = methodSignature + "(" + methodSignatureExtra + ")\r\n" + beforeParenthesis + "{" + (declarationAndArguments.Length > 0 ? "\r\n" + beforeParenthesis + OutputLayout.Indent + declarationAndArguments : "") + "\r\n" + beforeParenthesis + OutputLayout.Indent + defaultArgList + "\r\n" + beforeParenthesis + "}";
					}

					context.UsingTracker.RemoveUnneededUsingStatements(ref output);

					declarationBlock.Append("\r\n" + output);
				}
			}
		}
	}

	/// <summary>
	/// Turns a function-pointer declaration into a delegate definition plus a member of that
	/// delegate type. functionPointer is converted through ConvertMethodHeader with kind
	/// FunctionPointer and an empty default list. The definition is appended to declarationBlock
	/// once per identical text, and the delegate type is registered.
	/// </summary>
	public static void ConvertFunctionPointerDeclaration(ref string declaration, ref string functionPointer, MethodContext context, List<string> lines, int lineIndex, ref int endLineIndex, StringBuilder declarationBlock, string accessModifier)
	{
		MethodHeaderDefinitionSupport.ConvertFunctionPointerDeclaration(ref functionPointer, lines, ref endLineIndex, false, false, true, accessModifier);

		string delegateName = DeclarationParser.GetFunctionPointerName(functionPointer);

		ConvertMethodHeader(ref functionPointer, lines, ref lineIndex, ref endLineIndex, declarationBlock, delegateName, out _, [], "", null, false, false, "", out _, false, null, accessModifier, false, DeclarationKind.FunctionPointer, context, out _, out _, "");

		int parameterDetailsOffset = functionPointer.IndexOf('(');
		if (parameterDetailsOffset > -1)
		{
			// This is to prevent certain conversion cases where the resulting delegate has a space before the opening parenthesis.
			if (functionPointer[parameterDetailsOffset - 1] == ' ')
			{
				functionPointer = functionPointer.Remove(parameterDetailsOffset - 1, 1);
				parameterDetailsOffset--;
			}

			if (declarationBlock != null)
			{
				string delegateDefinition = Keywords.Public + " " + functionPointer.Insert(parameterDetailsOffset, "Delegate") + ";";

				if (context != null)
				{
					if (CustomScope.Instance.Count == 0 || !CustomScope.Instance.Contains(delegateDefinition))
					{
						CustomScope.Instance.Add(delegateDefinition);
						declarationBlock.Append("\r\n" + TextUtilities.GetLeadingWhitespace(declaration) + delegateDefinition + "\r\n");
					}
				}
			}

			string delegateTypeName = delegateName + "Delegate";

			string currentClassOrStructName = CustomScope.Instance.CurrentClassOrStructName;

			string fullDelegateTypeName;

			if (currentClassOrStructName.Length > 0)
				fullDelegateTypeName = currentClassOrStructName + "." + delegateTypeName;
			else
				fullDelegateTypeName = delegateTypeName;

			TypeRegistry.Instance.RegisterType(delegateTypeName, fullDelegateTypeName, TypeCategory.FunctionPointerType);

			int parenthesisOffset = declaration.IndexOf('(');
			int closingParenthesisOffset = BracketMatcher.FindClosing(declaration, parenthesisOffset);
			// The declaration up to and including its first balanced parenthesis group is replaced
			// by its leading whitespace, the delegate type and the delegate name.
			if (closingParenthesisOffset > -1)
				declaration = StringExtensions.ReplaceRange(declaration, 0, closingParenthesisOffset + 1, TextUtilities.GetLeadingWhitespace(declaration) + delegateTypeName + " " + delegateName);
		}
	}

	/// <summary>
	/// Rewrites operator[] as an indexer. With Keywords.Operator and Keywords.This read as operator
	/// and this, "int&amp; operator[](int i)" becomes "int this[int i]": the first replacements
	/// normalize it to "int &amp;operator[]", which becomes "int this(int i)", and the last
	/// parentheses become brackets. A declaration-only header gets an auto get/set body instead of
	/// body rewriting.
	/// </summary>
	public static void ConvertIndexerOperator(ref string declaration, List<string> lines, int lineIndex, bool isDeclarationOnly, bool hasSetter)
	{
		string beforePropertyBeginning = TextUtilities.CurrentIndentation;

		declaration = declaration.Replace("& " + Keywords.Operator, "&" + Keywords.Operator);
		// "int& operator[]" keeps a space between its type and the "this" that replaces "&operator[]".
		declaration = declaration.Replace("&" + Keywords.Operator, " &" + Keywords.Operator).Replace("  &" + Keywords.Operator, " &" + Keywords.Operator);
		declaration = declaration.Replace(Keywords.Operator + " [", Keywords.Operator + "[");
		declaration = declaration.Replace(Keywords.Operator + "[ ", Keywords.Operator + "[");
		declaration = TextUtilities.ReplaceText(declaration, "&" + Keywords.Operator + "[]", Keywords.This, false, true);
		declaration = TextUtilities.ReplaceText(declaration, Keywords.Operator + "[]", Keywords.This, false, true);

		int methodSignatureClosingDelimiter = declaration.LastIndexOf(')');
		int methodSignatureOpeningDelimiter = BracketMatcher.FindOpening(declaration, methodSignatureClosingDelimiter);
		if (methodSignatureClosingDelimiter > -1 && methodSignatureOpeningDelimiter > -1)
		{
			declaration = StringExtensions.ReplaceCharAt(declaration, methodSignatureOpeningDelimiter, '[');
			declaration = StringExtensions.ReplaceCharAt(declaration, methodSignatureClosingDelimiter, ']');
		}

		if (isDeclarationOnly)
		{
			declaration = declaration.TrimEnd(';') + "{get; set;}";
			return;
		}

		// For the first line of the body at depth 1, get and '{' are inserted after it. The
		// method's closing brace at depth 1 gets the accessor's '}' before it, plus an optional
		// set accessor. All other lines move one indent deeper.
		BraceCounter p = new();

		string setterVariableName = "";

		for (int i = lineIndex + 1; i < lines.Count; i++)
		{
			string line = lines[i];
			// Preprocessor lines are only indented, so they are not counted as braces.
			if (TextUtilities.StartsWithWord(line, 0, CommentHandler.DirectivePrefix, true, true)) // likely #if/#elif/#else/#endif
				lines[i] = Indent + lines[i];
			else
			{
				CommentHandler.SplitComment(ref line, out string lineComment);

				if (p.Process(line.Trim(), out bool junk))
				{
					if (line.Trim() == "{")
					{
						if (p.Depth == 1)
						{
							lines.Insert(i + 1, Indent + beforePropertyBeginning + Keywords.GetAccessor);
							lines.Insert(i + 2, Indent + beforePropertyBeginning + "{");
							// The accessor's own brace is not counted: the method's '}' still
							// closes depth 1.
							i += 2;
						}
						else
							lines[i] = Indent + lines[i];
					}
					else if (line.TrimStart().StartsWith('}'))
					{
						if (p.Depth == 1)
						{
							// This "}" closes the get accessor, leaving the method's own '}' to
							// close the indexer.
							lines.Insert(i, Indent + beforePropertyBeginning + "}");

							if (!hasSetter)
								break;

							lines.Insert(i + 1, Indent + beforePropertyBeginning + Keywords.SetAccessor);
							lines.Insert(i + 2, Indent + beforePropertyBeginning + "{");

							// The setter assigns value to whatever the last "return X;" line
							// returned, so "return m_data[i];" yields "m_data[i] = value;". With
							// no return line, a task comment is inserted instead.
							if (setterVariableName.Length > 0)
								lines.Insert(i + 3, Indent + Indent + beforePropertyBeginning + setterVariableName + " = value;");
							else
								lines.Insert(i + 3, CommentHandler.CommentPrefix + " " + Markers.TaskPrefix + AppCore.CurrentProductName + " cannot determine the 'set' logic for this indexer:");

							lines.Insert(i + 4, Indent + beforePropertyBeginning + "}");

							return;
						}
						else
							lines[i] = Indent + lines[i];
					}
					else
						lines[i] = Indent + lines[i];
				}
				else
				{
					lines[i] = Indent + lines[i];
					if (TextUtilities.StartsWithWord(lines[i], 0, Keywords.Return, true, true))
					{
						// Everything after Keywords.Return, trimmed and without ';', is kept; a
						// later return line overwrites an earlier one.
						setterVariableName = lines[i].TrimStart().Substring(Keywords.Return.Length).Trim().TrimEnd(';', ' ');
					}
				}
			}
		}
	}

	/// <summary>
	/// Converts a getter with no parameters or a setter with exactly one into a property. The body
	/// is wrapped in an accessor by ConvertAccessorBody, and the declaration is cut right after the
	/// method name. The property itself is added by MemberConverter at the closing-brace index.
	/// Other parameter counts leave everything unchanged.
	/// </summary>
	public static void ConvertAccessorToProperty(ref string declaration, MethodContext context, string propertyName, List<string> lines, int lineIndex, string accessModifier, StringBuilder declarationBlock)
	{
		if (StringExtensions.StartsWithOrdinal(context.Name, DeclarationParser.GetterPrefix))
		{
			if (DeclarationParser.GetParameterTypes(declaration).Count == 0)
			{
				int startIndex = lineIndex + 1;

				ConvertAccessorBody(lines, false, "", startIndex, out int closingBraceIndex);

				int nameOffset = StringExtensions.IndexOfOrdinal(declaration, context.Name);
				string returnTypeText = DeclarationScanner.GetTypeBefore(declaration, nameOffset, ScanOptions.None).Trim();
				string returnTypeName;

				int bracketOffset = returnTypeText.IndexOf('[');

				// The property type drops any array clause, so "int[] GetX" gives "int".
				if (bracketOffset > -1)
					returnTypeName = returnTypeText.Substring(0, bracketOffset);
				else
					returnTypeName = returnTypeText;

				declaration = declaration.Substring(0, nameOffset + context.Name.Length);

				MemberConverter.AddGetterProperty(lines, propertyName, returnTypeName, closingBraceIndex, context.Symbols, accessModifier, declarationBlock);
			}
		}
		else if (StringExtensions.StartsWithOrdinal(context.Name, DeclarationParser.SetterPrefix))
		{
            IReadOnlyList<string> parameterTypes = DeclarationParser.GetParameterTypes(declaration);
            if (parameterTypes.Count == 1)
			{
				int startIndex = lineIndex + 1;

				IReadOnlyList<string> parameterNames = DeclarationParser.GetParameterNames(declaration);
				string parameterName = "";
				if (parameterNames.Count == 1)
					parameterName = parameterNames[0];

				ConvertAccessorBody(lines, true, parameterName, startIndex, out int closingBraceIndex);

				// Keywords.Void in the declaration is replaced by the single parameter's type, so
				// the setter declaration reads as a value of that type.
				declaration = TextUtilities.ReplaceText(declaration, Keywords.Void, parameterTypes[0], false, true);

				int nameOffset = StringExtensions.IndexOfOrdinal(declaration, context.Name);

				declaration = declaration.Substring(0, nameOffset + context.Name.Length);

				MemberConverter.AddSetterProperty(lines, propertyName, parameterTypes[0], closingBraceIndex, context.Symbols, accessModifier, declarationBlock);
			}
		}
	}

	// Only used within this class.
	private static void ConvertAccessorBody(List<string> lines, bool isSetter, string parameterName, int startIndex, out int closingBraceIndex)
	{
		// Counts '{' lines from startIndex. The inserted accessor '{' is counted too, so when the
		// count drops back to 1, the '}' just reached is the method's own. The accessor's '}' is
		// inserted before it, and closingBraceIndex points at that inserted line.
		// closingBraceIndex stays -1 when no such brace is found.
		int numberOfOpeningCurlyBraces = 0;
		closingBraceIndex = -1;
		for (int i = startIndex; i < lines.Count; i++)
		{
			string line = lines[i];
			if (TextUtilities.StartsWithWord(line, 0, CommentHandler.DirectivePrefix, true, true)) // likely #if/#elif/#else/#endif
				lines[i] = Indent + lines[i];
			else
			{
				CommentHandler.SplitComment(ref line, out string lineComment);

				string lineStartPadding = TextUtilities.CurrentIndentation;

				if (line.Trim() == "{")
				{
					numberOfOpeningCurlyBraces++;
					// At the first '{', the accessor keyword and its own '{' are inserted; the
					// loop then visits both lines, so the accessor brace raises the count to 2.
					if (numberOfOpeningCurlyBraces == 1)
					{
						if (isSetter)
							lines.Insert(i + 1, lineStartPadding + Keywords.SetAccessor);
						else
							lines.Insert(i + 1, lineStartPadding + Keywords.GetAccessor);
						lines.Insert(i + 2, lineStartPadding + "{");
					}
					else
						lines[i] = Indent + lines[i];
				}
				else if (line.TrimStart().StartsWith('}'))
				{
					numberOfOpeningCurlyBraces--;
					if (numberOfOpeningCurlyBraces == 1)
					{
						closingBraceIndex = i;
						lines.Insert(i, Indent + lineStartPadding + "}");
						return;
					}
					else
						lines[i] = Indent + lines[i];
				}
				else
				{
					lines[i] = Indent + lines[i];
					if (isSetter)
					{
						string modifiedLine = lines[i];
						// In a setter, uses of the parameter name in body lines are replaced by
						// Keywords.Value, so the accessor reads the assigned value.
						modifiedLine = TextUtilities.ReplaceText(modifiedLine, parameterName, Keywords.Value, true, true);
						lines[i] = modifiedLine;
					}
				}
			}
		}
	}
}
