/*
 * Rewrites C++ method-related header lines (function pointers, constructors, methods, destructors,
 * old-style parameter lists, nested types) into target-language form for C#, Java or Python, one
 * line at a time. Most methods edit the current line through a ref parameter and some also edit
 * the shared lines list, inserting new lines and overwriting consumed ones with the marker
 * "ignore" so that other indexes stay put. The central join step searches forward from an in-class
 * declaration for its out-of-class definition, moves the body up under the declaration, and tells
 * callers to step lineIndex back so the merged header is classified again. C++ features with no
 * target equivalent are dropped and reported through ConversionComments.AddPendingComment. Shared
 * state comes from CustomScope.Current, AppData.Instance, Options.Current, the Target flags and
 * AppCore.CancelRequested.
 */
using CPlusTranspilerLogic.ConversionSupport;
using System.Collections.Generic;
using System.Text;

namespace CPlusTranspilerLogic.ConversionSupport;

/// <summary>
/// Stateless helpers: apart from the read-only restrict keyword list, all state comes through
/// parameters and shared singletons.
/// </summary>
internal static class MethodHeaderDefinitionSupport
{
	/// <summary>
	/// Drops a zero initializer before the semicolon, for example "int x = 0;" becomes "int x ;"
	/// and then "int x;", and "virtual void f() = 0;" becomes "virtual void f();".
	/// </summary>
	public static void RemoveZeroInitializations(ref string line)
	{
		line = LineText.ReplaceText(line, "=0;", ";", false, true);
		line = LineText.ReplaceText(line, "= 0;", ";", false, true);
		line = LineText.ReplaceText(line, " ;", ";", false, true);
	}

	/// <summary>
	/// Turns a C++ function pointer "ret (*name)(params)" into a header for a delegate type named
	/// name + "Delegate". For plain declarations it also inserts a following line that declares the
	/// variable. Worked example, in class Foo: "int(*cb)(int a);" becomes "int cbDelegate(int a);",
	/// and "cbDelegate cb;" is inserted after it. cbDelegate is registered as "Foo.cbDelegate".
	/// lineIndex ends on the last inserted line.
	/// </summary>
	public static void ConvertFunctionPointerDeclaration(ref string line, List<string> lines, ref int lineIndex, bool isInsideMethod, bool isParameter, bool isTypeDefinition,
		string accessModifier)
	{
		// Removing the null initializer first keeps the '=' check after the parameter list from
		// copying "null" into the variable line.
		if (TextEdit.EndsWithCode(line, "=null;") || TextEdit.EndsWithCode(line, "= null;"))
		{
			//remove initialization to null
			int equalsIndex = line.LastIndexOf('=');
			line = line.Substring(0, equalsIndex).TrimEnd() + ";";
		}

		// A typedef only loses its keyword: it names a type, so it gets no companion variable
		// line.
		bool isTypedef = LineText.MatchesAt(line, 0, "typedef", true, true);
		if (isTypedef)
		{
			line = LineText.ReplaceText(line, "typedef ", "", false, true);
		}
		// openParen and closeParen surround "*name". Every later insert or removal adjusts
		// closeParen so it keeps pointing at the same ')'.
		int openParen = LineText.IndexOfCode(line, '(', 0);
		int closeParen = Brackets.FindClosing(line, openParen);
		string name =
			LineClassifier.GetFunctionPointerName(line, out int nameIndex);
		string initialization = "";
		// The companion variable line is built only for plain declarations. Parameters, typedefs
		// and type definitions are only rewritten in place.
		if (isTypedef == false && isParameter == false && isTypeDefinition == false)
		{
			string arrayPart;
			// For "void (*handlers[4])(int);" the "[4]" is cut out of the header and re-attached
			// to the variable, giving "handlersDelegate handlers[4];". closeParen moves left by
			// its length.
			if (LineText.NextNonSpaceChar(line, nameIndex) == '[')
			{
				//array of function pointers
				int openBracket = line.IndexOf('[', nameIndex);
				int closeBracket = Brackets.FindClosingBracket(line, openBracket);
				arrayPart = line.Substring(openBracket, 1 + closeBracket - openBracket);
				line = line.Remove(openBracket, arrayPart.Length);
				closeParen -= arrayPart.Length;
			}
			else
			{
				arrayPart = "";
			}

			// This snapshot is taken before "Delegate" is inserted. It is used below to find a
			// separate definition of a static member.
			string originalDeclaration = line
				.TrimStart();
			originalDeclaration =
				originalDeclaration.TrimEnd(new char[]
				{
					';',
					' '
				});
			// Inserting the eight characters of "Delegate" ahead of closeParen shifts that index
			// right by the same amount.
			line = line.Insert(nameIndex, "Delegate");
			closeParen += "Delegate".Length;
			string delegateName =
				name + "Delegate";
			// With an enclosing class, the registry name is qualified with "." and the C++ lookup
			// name with "::". In class Foo, name cb gives "Foo.cbDelegate" and "Foo::cb". Outside
			// any class, both names stay bare.
			string enclosingTypeName =
				CustomScope.Current.CurrentFullyQualifiedClassName;
			string qualifiedDelegateName;
			string qualifiedName;
			if (enclosingTypeName.Length > 0)
			{
				qualifiedDelegateName = enclosingTypeName + "." +
				                        delegateName;
				qualifiedName =
					enclosingTypeName +
					"::" + name;
			}
			else
			{
				qualifiedDelegateName = delegateName;
				qualifiedName = name;
			}

			AppData.Instance.RegisterType(delegateName,
				qualifiedDelegateName, TypeCategory.FunctionPointerType);
			// isStatic is tested on the header after "typedef" is stripped. It decides whether
			// "static" is carried onto the variable line.
			bool isStatic =
				LineText.MatchesAt(line, 0, Keywords.Static, true, true);
			// Python non-static members get a constructed value, "cbDelegate cb = new
			// cbDelegate();". Every other case gets a bare declaration that keeps any "static"
			// prefix.
			if (Target.TargetLanguageIsPython && !isStatic)
			{
				initialization = delegateName + " " +
					name + arrayPart +
					" = new " + delegateName + "();";
			}
			else
			{
				initialization =
					(isStatic ? Keywords.Static + " " : "") +
					delegateName + " " + name +
					arrayPart + ";";
			}

			// For a static class member, the declaration text is rewritten to look like its
			// out-of-class definition: "static" is removed and the name is qualified as "Foo::cb".
			// A line starting with that text, searched from lineIndex, is then blanked to
			// "ignore".
			if (isStatic && TextEdit.IndexOfText(qualifiedName, "::") > -1)
			{
				//remove "static" from member delegate declaration
				originalDeclaration =
					LineText.ReplaceWord(originalDeclaration, Keywords.Static + " ", "",
						false, true);
				//qualify the name with the enclosing type name
				originalDeclaration =
					LineText.ReplaceWord(originalDeclaration,
						name, qualifiedName, false, true);
				if (LineSearch.FindLineStartingWith(lines,
					    originalDeclaration, lineIndex, false, true, out int definitionIndex))
				{
					//drop the out-of-class definition
					lines[definitionIndex] = "ignore";
				}
			}
		}

		// The pointed-to function's own parameter list follows closeParen. After it, the header
		// may carry "= value" or "const = value".
		int parameterOpenParen = line.IndexOf('(', closeParen);
		int parameterCloseParen = Brackets.FindClosing(line, parameterOpenParen);
		if (line.Length > parameterCloseParen + 1)
		{
			// Example: "void (*f)(int) = &handler;" gives the variable line "fDelegate f =
			// handler;". The '&' and spaces are stripped from the assigned value, and the header
			// is cut back to "void fDelegate(int);".
			if (LineText.NextNonSpaceChar(line, parameterCloseParen + 1) == '=' ||
			    TextEdit.StartsWithCode(TextEdit.RemoveWhitespace(line.Substring(parameterCloseParen + 1)),
				    Keywords.Const + "="))
			{
				int equalsIndex = line.IndexOf('=', parameterCloseParen);
				if (initialization.Length > 0)
				{
					//move the assigned value into the delegate initialization
					initialization =
						initialization.TrimEnd(';') + " = " +
						line
							.Substring(equalsIndex + 1)
							.TrimStart(new char[]
							{
								'&',
								' '
							});
				}
				else
				{
					// Without a companion line, the assignment is kept as its own "name = value;"
					// line right after the header, and lineIndex moves onto it.
					lineIndex = lineIndex + 1;
					lines.Insert(lineIndex, LineText.CurrentIndentation + name + " " +
					               line.Substring(equalsIndex));
				}

				line = line.Substring(0, equalsIndex).TrimEnd();
				line = line + ";";
			}
		}

		// lineIndex is advanced past the inserted variable line so that the caller continues after
		// it.
		if (initialization.Length > 0)
		{
			//insert initialization after declaration
			lineIndex = lineIndex + 1;
			lines.Insert(lineIndex, LineText.CurrentIndentation + initialization);
		}

		// A pointer that is itself const ("...) const;") has no delegate equivalent. The const is
		// dropped and a pending comment records it.
		if (LineText.MatchesBefore(line, line.Length - 1, Keywords.Const + ";", false, true))
		{
			ConversionComments.AddPendingComment(ConversionIssue.ConstDelegates);
			line = line.TrimEnd(new char[]
			{
				';',
				' '
			});
			line = line.Substring(0, line.Length - Keywords.Const.Length).TrimEnd();
			line = line + ";";
		}

		// Removing the ')' after "*name" first leaves openParen unchanged, because that ')' lies
		// to the right of openParen.
		line = line.Remove(closeParen, 1);

		// Text between '(' and '*' is a modifier unless it ends in ':' (a scope such as "Foo::")
		// or '>'. Either way, everything from after '(' up to and including the '*' is removed.
		// For "( X *", modifierLength is 3, the modifier is "X", and a comment is queued.
		int asteriskIndex = line.IndexOf('*', openParen);
		if (asteriskIndex > -1 &&
		    asteriskIndex < closeParen)
		{
			int modifierLength =
				asteriskIndex - 1 - openParen;
			if (modifierLength > 0)
			{
				string modifier =
					line.Substring(openParen + 1, modifierLength).Trim();
				if (modifier.Length > 0 &&
				    !modifier.EndsWith(':') &&
				    !modifier.EndsWith('>'))
				{
					//a modifier precedes the '*', so give a comment
					ConversionComments.AddPendingComment(ConversionIssue.FunctionPointerContainedUnconvertedModifier);
				}
			}

			line = line.Remove(openParen + 1, asteriskIndex - openParen);
		}

		// Removing '(' leaves the return type next to the name. Trace: "int(*f)(x);" becomes
		// "int(*f(x);", then "int(f(x);", then "intf(x);". The missing space is then inserted,
		// giving "int f(x);".
		line = line.Remove(openParen, 1);
		if (line[openParen - 1] != ' ')
		{
			line = line.Insert(openParen, " ");
			openParen++;
		}

		// When '(' was followed by a space, that space now sits at openParen and is dropped.
		if (line[openParen] == ' ')
		{
			line = line.Remove(openParen, 1);
		}

		// Closes any gap left after a "::" scope qualifier.
		line = line.Replace(":: ", "::");
	}

	/// <summary>
	/// Strips "friend" and, for constructor declarations, tries to merge the out-of-class
	/// definition into the declaration. On a join, lines[lineIndex] receives the merged header,
	/// lineIndex is stepped back one, and joined is set. The method then returns before the
	/// explicit and calling-convention removal at its end. notJoined is set only when a constructor
	/// declaration found no definition. For other header kinds, both flags stay false.
	/// </summary>
	public static void ConvertConstructorDeclaration(ref string line, LineKind headerType, bool addComments, List<string> lines, ref int lineIndex, out bool isConstructorDeclaration, StringBuilder otherDefinitions, string originalMethodName, string className, 
		string headerPrefix, out bool notJoined, out bool joined, out string methodName, List<string> movedLines, out bool removedPreprocessor,
		Stack<string> originNotesStack
	)
	{
		joined = false;
		notJoined = false;
		isConstructorDeclaration = false;
		removedPreprocessor = false;

		// methodName is read before "friend " is stripped from the line.
		methodName = LineClassifier.GetMethodName(line);

		bool friend;
		if (LineText.MatchesAt(line, 0, "friend ", true, true))
		{
			if (addComments)
			{
				// The comment is optional, but "friend" is removed whether or not addComments is
				// set.
				ConversionComments.AddPendingComment(ConversionIssue.TargetLanguageHasNoConceptOfFriendFunction);
			}

			line = LineText.ReplaceText(line, "friend ", "", false, true);
			friend = true;
		}
		else
		{
			friend = false;
		}

		if (headerType == LineKind.ConstructorMethodHeaderDeclaration)
		{
			isConstructorDeclaration = true;
			// Constructors are matched by exact name only (loose match off) and never as
			// properties.
			if (JoinDeclarationWithDefinition(ref line, lines, lineIndex, className, otherDefinitions, originalMethodName, methodName, friend, false, false, movedLines,
				out removedPreprocessor, originNotesStack))
			{
				// A non-empty headerPrefix is put back between the indentation and the merged
				// header text.
				if (headerPrefix.Length > 0)
				{
					//this allows partial join to method implementation
					lines[lineIndex] = LineText.Indentation(line) + headerPrefix + " " + line.TrimStart();
				}
				else
				{
					lines[lineIndex] = line;
				}

				//step back so the joined header is processed again
				lineIndex = lineIndex - 1;
				joined = true;
				return;
			}
			else
			{
				notJoined = true;
			}
		}

		// Reached when no join happened, so the header continues through normal conversion without
		// these modifiers.
		RemoveExplicitKeyword(ref line);
		RemoveCallingConventionModifiers(ref line);
	}

	/// <summary>
	/// Pre-cleans a method declaration and, if it is a standard declaration, joins it with its
	/// out-of-class definition. The cleaning drops "export", any trailing return type, "friend" and
	/// a leading "volatile", and splits comma-separated declarations. The join works as in the
	/// constructor path: merged header into lines[lineIndex], lineIndex stepped back,
	/// joinedMethodName set. headerType may be reclassified after a split, which is why it is
	/// passed by ref.
	/// </summary>
	public static void ConvertMethodHeaderDeclaration(ref string line, ref LineKind headerType, bool addComments, List<string> lines, ref int lineIndex, StringBuilder otherDefinitions,
		ref int insertionIndex, bool isClassScope, string originalMethodName, string templatePrefix, string headerPrefix, string className, out bool joined, out bool hasNoMethodName,
		out string joinedMethodName, out bool notJoined, out bool isDeclaration, List<string> movedLines, out bool removedPreprocessor,
		Stack<string> originNotesStack)
	{
		joined = false;
		hasNoMethodName = false;
		joinedMethodName = "";
		notJoined = false;
		isDeclaration = false;
		removedPreprocessor = false;

		if (LineText.MatchesAt(line, 0, "export ", true, true))
		{
			line = LineText.ReplaceWord(line, "export ", "", false, true);
		}

		//check for suffix return type.  Do this check before checking for standard header declaration
		int arrowIndex = TextEdit.IndexOfText(line, "->");
		// A "->" counts as a trailing return type only when it directly follows a ')' and is not
		// inside round brackets, so "p->x" inside a default value is left alone. Example: "auto
		// f(int x) -> int;" becomes "auto f(int x);", and a definition line is cut at the arrow.
		if (arrowIndex > -1 && LineText.PreviousNonSpaceChar(line, arrowIndex - 1) == ')' && !Brackets.IsInside(line, arrowIndex, BracketKind.Round))
		{
			ConversionComments.AddPendingComment(ConversionIssue.NoEquivalentToCPlusSuffixReturnTypeSyntax);
			if (line.EndsWith(';'))
			{
				line = line.Substring(0, arrowIndex).TrimEnd() + ";";
			}
			else
			{
				line = line.Remove(arrowIndex).TrimEnd();
			}
		}

		// A standard header that has no body is treated like a declaration, so it can be split as
		// well.
		if (headerType == LineKind.StandardMethodHeaderDeclaration ||
		    (headerType == LineKind.StandardMethodHeader && LineClassifier.IsBodilessMethodHeader(line)))
		{
			if (SplitMultipleDeclarations(ref line, lines, ref insertionIndex))
			{
				// After a split, the shortened line holds only the first declaration and is
				// classified again.
				headerType = LineClassifier.ClassifyLine(line, isClassScope, originalMethodName, lines, lineIndex, templatePrefix.Length > 0, headerPrefix);
			}
		}

		bool friend;
		if (LineText.MatchesAt(line, 0, "friend ", true, true))
		{
			if (addComments)
			{
				ConversionComments.AddPendingComment(ConversionIssue.TargetLanguageHasNoConceptOfFriendFunction);
			}

			line = LineText.ReplaceText(line, "friend ", "", false, true);
			friend = true;
		}
		else
		{
			friend = false;
		}

		if (LineText.MatchesAt(line, 0, "volatile ", true, true))
		{
			line = LineText.ReplaceText(line, "volatile ", "", false, true);
		}

		if (headerType == LineKind.StandardMethodHeaderDeclaration)
		{
			isDeclaration = true;
			string methodName = LineClassifier.GetMethodName(line);

			// With no readable name the method stops early; isDeclaration is already true.
			if (methodName.Length == 0)
			{
				hasNoMethodName = true;
				return;
			}

			// Operator methods use loose matching, which compares text with whitespace removed, so
			// "operator==" and "operator ==" still match.
			bool isOperator = LineText.MatchesAt(methodName, 0, Keywords.Operator, false, true);
			bool isProperty = LineClassifier.IsPropertyAccessorHeader(line);
			if (JoinDeclarationWithDefinition(ref line, lines, lineIndex, className, otherDefinitions, originalMethodName, methodName, friend,
				    isOperator, isProperty,
				    movedLines, out removedPreprocessor, originNotesStack))
			{
				if (headerPrefix.Length > 0)
				{
					//this allows partial join to method implementation
					lines[lineIndex] = LineText.Indentation(line) + headerPrefix + " " + line.TrimStart();
				}
				else
				{
					lines[lineIndex] = line;
				}
				// The caller's loop increment lands on the same index again, so the merged header
				// is reprocessed.
				lineIndex = lineIndex - 1;
				joinedMethodName = methodName;
				joined = true;
				return;
			}
			else
			{
				notJoined = true;
			}
		}
	}


	/// <summary>
	/// Splits one declaration off a line that declares several functions. "int f(int), g(char);"
	/// becomes "int f(int);" in place, and "int g(char);" is inserted at the next insertionIndex.
	/// The text before the first name (return type and qualifiers) is copied to the new line, and
	/// leading '*' or spaces of the second declarator are trimmed. Only the first name is split off
	/// each time, so "int f(), g(), h();" leaves "int g(), h();" in the inserted line. Returns
	/// false for anything not ending in ';'.
	/// </summary>
	private static bool SplitMultipleDeclarations(ref string line,
		List<string> lines, ref int insertionIndex)
	{
		if (!LineText.MatchesBefore(line, line.Length - 1, ';', true))
		{
			return false;
		}

		//confirm line includes a parameter list
		int openParen = LineText.IndexOfCode(line, '(', 0);
		if (-1 < openParen)
		{
			int closeParen = Brackets.FindClosing(line, openParen);
			// At least two characters must follow the first ')' for a second declarator to fit.
			if (closeParen > -1 &&
			    closeParen < line.Length - 2)
			{
				//see if there's another pair of parens after the first parameter list
				int nextOpenParen = LineText.IndexOfCode(line, '(', closeParen + 1);
				if (nextOpenParen > -1)
				{
					//now verify that the char after the parameter list is , or =0,
					if (LineText.NextNonSpaceChar(line, closeParen + 1) == ',' ||
					    TextEdit.StartsWithCode(TextEdit.RemoveWhitespace(line.Substring(closeParen + 1)), "=0,"))
					{
						// The last comma before the second '(' separates the two declarators, even
						// when a "=0" follows the first one.
						int commaIndex = line.LastIndexOf(',', nextOpenParen);
						//this is possible collection of multiple method decl
						string firstName = Identifiers.WordBefore(line, openParen - 1);
						int firstNameIndex = TextEdit.LastIndexOfWord(line, firstName, openParen);
						string nextDeclaration = line.Substring(0, firstNameIndex) + line.Substring(commaIndex + 1).TrimStart(new char[]
						{
							'*',
							' '
						});
						insertionIndex = insertionIndex + 1;
						lines.Insert(insertionIndex, nextDeclaration);
						line = line.Substring(0, commaIndex).TrimEnd();
						line = line + ";";
						return true;
					}
				}
			}
		}

		return false;
	}

	/// <summary>
	/// Final conversion of a method header. It renames copy assignment, adapts a free "main",
	/// decides whether the line is a declaration, and converts destructors to Dispose (C#), close
	/// (Java) or "def close(self):" (Python). Other headers have trailing sealed, final and
	/// override moved to the front, and calling-convention words and an explicit "this" parameter
	/// removed. methodName is always re-read from the line, so the value passed in is ignored.
	/// </summary>
	public static void ConvertMethodHeader(ref string line, LineKind headerType, bool addComments, List<string> lines,
		int lineIndex, string className, out bool isDestructorConverted, ref string methodName, out bool isDeclaration, bool forceDeclaration, out bool isDuplicateDestructor, out bool isDestructorDeclaration, out bool isDestructor)
	{
		isDestructorConverted = false;
		isDuplicateDestructor = false;
		isDeclaration = false;
		isDestructorDeclaration = false;
		isDestructor = false;
		methodName = LineClassifier.GetMethodName(line);
		// The check for "&&" leaves move assignment ("operator =(T&& other)") unchanged; only copy
		// assignment becomes CopyAssignmentMethodName.
		if (Target.TargetLanguageIsCSharp && methodName == Keywords.Operator + " =" &&
		    LineText.IndexOfCode(line, "&&", 0, true) == -1)
		{
			if (addComments)
			{
				ConversionComments.AddPendingComment(ConversionIssue.CopyFromMethodConvertedFromCopyAssignmentOperator);
			}

			line = LineText.ReplaceText(line, Keywords.Operator + " =", LineClassifier.CopyAssignmentMethodName, false, true);
			methodName = LineClassifier.CopyAssignmentMethodName;
		}

		// Only a free function named main, outside any class, is treated as the program entry
		// point.
		if (methodName == "main" && className.Length == 0)
		{
			if (Target.TargetLanguageIsCSharp)
			{
				line = LineText.ReplaceText(line, "main", "Main", false, true);
				methodName = "Main";
			}

			// "static" is prepended unless the line already contains it anywhere. Python headers
			// are left without it.
			if (!Target.TargetLanguageIsPython &&
				LineText.IndexOfCode(line, Keywords.Static, 0, true) == -1)
			{
				line = LineText.Indentation(line) + Keywords.Static + " " + line.Trim();
			}

			// The body of main is scanned for argv, argc and return statements. Unless another
			// return value is found, an int Main becomes void and its "return 0" lines are dropped.
			int bodyEndIndex = LineSearch.FindBlockEnd(lines, lineIndex);
			if (bodyEndIndex > -1)
			{
				string intTypeName = TypeInference.ToCSharpName(PrimitiveType.Int);

				bool returnsInt;
				if (Target.TargetLanguageIsPython)
				{
					// For non-Python targets, "static" was just put in front, so an int main then
					// starts with "static int ".
					returnsInt = LineText.MatchesAt(line, 0, intTypeName + " ", true, true);
				}
				else
				{
					returnsInt = LineText.MatchesAt(line, 0, "static " + intTypeName + " ", true, true);
				}

				//if this is set then main returns something other than 0, so then don't make main void
				bool returnsValue = false;
				List<int> returnZeroIndexes = new List<int>();
				bool argcUsedInBody = false;
				bool argcUsed = LineText.IndexOfWord(line, "argc", 0, true) > -1;
				bool argvUsed = LineText.IndexOfWord(line, "argv", 0, true) > -1;
				// In Java, an empty parameter list gets "char** args", so the header carries an
				// args parameter even when the C++ main took none.
				if (Target.TargetLanguageIsJava && !argvUsed)
				{
					//ensure main has an args parameter
					int openParen = line.IndexOf('(');
					if (LineText.NextNonSpaceChar(line, openParen + 1) == ')')
					{
						line = line.Insert(openParen + 1, "char** args");
					}
				}
				// argv is renamed as a whole word in the header and in every line of the body.
				if (argvUsed)
				{
					line = LineText.ReplaceWord(line, "argv", "args", true, true);
				}

				for (int i = lineIndex + 1; i < bodyEndIndex; i++)
				{
					string bodyLine = lines[i];
					if (argvUsed)
					{
						bodyLine = LineText.ReplaceWord(bodyLine, "argv", "args", true, true);
						lines[i] = bodyLine;
					}
					// Only lines that start with "return " are inspected. "return 0" marks a line
					// for removal, and any other return makes returnsValue true. Example: a body
					// with "return 0;" and "return 1;" keeps int; a body with only "return 0;"
					// becomes void, and that line is set to "ignore".
					if (returnsInt && LineText.MatchesAt(bodyLine, 0, Keywords.Return + " ", true,
						    true))
					{
						if (LineText.MatchesAt(bodyLine, 0, Keywords.Return + " 0", true, true))
						{
							returnZeroIndexes.Add(i);
						}
						else
						{
							returnsValue = true;
						}
					}

					if (argcUsed && LineText.IndexOfWord(bodyLine, "argc", 0, true) > -1)
					{
						argcUsedInBody = true;
					}
				}

				if (returnsInt && !returnsValue)
				{
					line = LineText.ReplaceWord(line, intTypeName, "void", false, true);
					foreach (int returnZeroIndex in returnZeroIndexes)
					{
						lines[returnZeroIndex] = "ignore";
					}
				}

				// argc is dropped only when no body line uses it and the header contains the exact
				// text "<int name> argc,".
				if (!argcUsedInBody && line.Contains(intTypeName + " argc,"))
				{
					//remove it
					line = line.Replace(intTypeName + " argc,", "");
				}
			}

		}

		// forceDeclaration takes priority. Otherwise a header without a body, or an API
		// declaration, counts as a declaration.
		if (forceDeclaration)
		{
			isDeclaration = true;
		}
		else if (LineClassifier.IsBodilessMethodHeader(line))
		{
			isDeclaration = true;
		}
		else if (headerType == LineKind.APIDeclaration)
		{
			isDeclaration = true;
		}
		else
		{
			isDeclaration = false;
		}

		RemoveExplicitKeyword(ref line);
		// A destructor is recognized only when the line starts with '~' or with "virtual ~".
		if (LineText.MatchesAt(line, 0, '~', true) || LineText.MatchesAt(line, 0, Keywords.Virtual + " ~", true, true))
		{
			isDestructor = true;
			bool isVirtual =
				LineText.MatchesAt(line, 0, Keywords.Virtual, true, true);
			UserCode currentType =
				AppData.Instance.CurrentTypeInfo;
			// A missing current type counts as having no disposable base. A disposable base marks
			// this destructor as a possible duplicate for the caller.
			bool hasBaseDestructor =
				currentType !=
				null &&
				currentType
					.BaseIsDisposable;
			if (hasBaseDestructor)
			{
				//potential duplicate dtor
				isDuplicateDestructor = true;
			}

			if (addComments)
			{
				// noexcept is removed from destructors only when addComments is set.
				RemoveNoExcept(ref line);
			}

			isDestructorDeclaration = isDeclaration;
			if (Target.TargetLanguageIsCSharp)
			{
				// In C#, a declaration becomes "public void Dispose();" and the whole line is
				// replaced. A definition gets override (disposable base and virtual), new
				// (disposable base, not virtual), virtual (no base, virtual) or nothing.
				if (isDeclaration)
				{
					line = LineText.Indentation(line) + Keywords.Public + " " + Keywords.Void + " Dispose();";
				}
				else if (hasBaseDestructor)
				{
					if (isVirtual)
					{
						line = LineText.Indentation(line) + Keywords.Public + " " + Keywords.Override + " " +
						      Keywords.Void + " Dispose()";
					}
					else
					{
						line = LineText.Indentation(line) + Keywords.Public + " " + Keywords.New + " " +
						      Keywords.Void + " Dispose()";
					}
				}
				else if (isVirtual)
				{
					//virtual destructor
					line = LineText.Indentation(line) + Keywords.Public + " " + Keywords.Virtual + " " +
					      Keywords.Void + " Dispose()";
				}
				else
				{
					line = LineText.Indentation(line) + Keywords.Public + " " + Keywords.Void + " Dispose()";
				}
			}
			else if (Target.TargetLanguageIsJava)
			{
				//close() method
				if (isVirtual)
				{
					line = LineText.Indentation(line) + Keywords.Public + " " + Keywords.Void + " close()";
				}
				else
				{
					line = LineText.Indentation(line) + Keywords.Public + " " + Keywords.Final + " " +
					      Keywords.Void + " close()";
				}
				if (isDeclaration)
				{
					line = line + ";";
				}
			}
			else if (Target.TargetLanguageIsPython)
			{
				line = LineText.Indentation(line) + "def close(self):";
				// The three inserts all use lineIndex + 1, so they are added in reverse and end up
				// as "{", an indented "pass", then "}" under the def line.
				if (isDeclaration)
				{
					lines.Insert(lineIndex + 1, LineText.Indentation(line) + "}");
					lines.Insert(lineIndex + 1, LineText.Indentation(line) + OutputConstants.Indent + "pass");
					lines.Insert(lineIndex + 1, LineText.Indentation(line) + "{");
				}
			}

			isDestructorConverted = true;
		}
		else
		{
			//not a destructor
			int closeParen = line.LastIndexOf(')');
			if (closeParen > -1)
			{
				MoveTrailingModifiersToFront(ref line, closeParen);
			}

			RemoveCallingConventionModifiers(ref line);

			// A C++ explicit object parameter, as in "void f(this Foo& self)", loses its "this "
			// word, and a comment notes it.
			int explicitObjectIndex = LineText.IndexOfWord(line, Keywords.This + " ", 0, true);
			if (explicitObjectIndex > -1)
			{
				line = line.Remove(explicitObjectIndex, Keywords.This.Length + 1);
				ConversionComments.AddPendingComment(ConversionIssue.ExplicitObjectParameter);
			}

		}
	}

	/// <summary>
	/// Strips a leading "explicit" from constructors and other headers. It is kept when the line
	/// starts with "explicit operator" or contains "::operator", so conversion operators keep it.
	/// </summary>
	private static void RemoveExplicitKeyword(ref string line)
	{
		if (LineText.MatchesAt(line, 0, "explicit", true, true))
		{
			if (!LineText.MatchesAt(line, 0, "explicit " + Keywords.Operator, true, true))
			{
				if (LineText.IndexOfCode(line, "::operator", 0, true) == -1)
				{
					line = LineText.ReplaceText(line, "explicit ", "", false, true);
				}
			}
		}
	}

	/// <summary>
	/// Removes inline and platform calling-convention or export words, queuing one pending comment
	/// per word removed; inline is removed silently. Only one of "inline" and "forceinline" is
	/// removed per call. "interrupt" and "far" are left in the line and only produce a comment.
	/// </summary>
	private static void RemoveCallingConventionModifiers(ref string line)
	{
		if (LineText.IndexOfWord(line, "inline ", 0, true) > -1)
		{
			line = LineText.ReplaceWord(line, "inline ", "", false, true);
		}
		else if (LineText.IndexOfWord(line, "forceinline ", 0, true) > -1)
		{
			line = LineText.ReplaceWord(line, "forceinline ", "", false, true);
		}

		if (LineText.IndexOfWord(line, "CALLBACK ", 0, true) > -1)
		{
			line = LineText.ReplaceWord(line, "CALLBACK ", "", false, true);
			ConversionComments.AddPendingComment(ConversionIssue.CallbackNotAvailable);
		}

		if (LineText.IndexOfWord(line, "WINAPI ", 0, true) > -1)
		{
			line = LineText.ReplaceWord(line, "WINAPI ", "", false, true);
			ConversionComments.AddPendingComment(ConversionIssue.WINAPINotAvailable);
		}

		if (LineText.IndexOfWord(line, "APIENTRY ", 0, true) > -1)
		{
			line = LineText.ReplaceWord(line, "APIENTRY ", "", false, true);
			ConversionComments.AddPendingComment(ConversionIssue.APIENTRYNotAvailable);
		}

		if (LineText.IndexOfWord(line, "EXPORT ", 0, true) > -1)
		{
			line = LineText.ReplaceWord(line, "EXPORT ", "", false, true);
			ConversionComments.AddPendingComment(ConversionIssue.EXPORTNotAvailable);
		}

		if (LineText.IndexOfWord(line, "EXAPI ", 0, true) > -1)
		{
			line = LineText.ReplaceWord(line, "EXAPI ", "", false, true);
			ConversionComments.AddPendingComment(ConversionIssue.EXAPINotAvailable);
		}

		if (LineText.IndexOfWord(line, "_fastcall ", 0, true) > -1)
		{
			line = LineText.ReplaceWord(line, "_fastcall ", "", false, true);
			ConversionComments.AddPendingComment(ConversionIssue.FastcallNotAvailable);
		}

		if (LineText.IndexOfWord(line, "__fastcall ", 0, true) > -1)
		{
			line = LineText.ReplaceWord(line, "__fastcall ", "", false, true);
			ConversionComments.AddPendingComment(ConversionIssue.FastcallNotAvailable);
		}

		if (LineText.IndexOfWord(line, "_saveregs ", 0, true) > -1)
		{
			line = LineText.ReplaceWord(line, "_saveregs ", "", false, true);
			ConversionComments.AddPendingComment(ConversionIssue.SaveregsNotAvailable);
		}

		if (LineText.IndexOfWord(line, "__stdcall ", 0, true) > -1)
		{
			line = LineText.ReplaceWord(line, "__stdcall ", "", false, true);
			ConversionComments.AddPendingComment(ConversionIssue.StdcallNotAvailable);
		}

		if (LineText.IndexOfWord(line, "__checkReturn ", 0, true) > -1)
		{
			line = LineText.ReplaceWord(line, "__checkReturn ", "", false,true);
			ConversionComments.AddPendingComment(ConversionIssue.CheckReturnNotAvailable);
		}

		if (LineText.IndexOfWord(line, "__cdecl ", 0, true) > -1)
		{
			line = LineText.ReplaceWord(line, "__cdecl ", "", false, true);
			ConversionComments.AddPendingComment(ConversionIssue.CDeclNotAvailable);
		}

		if (LineText.IndexOfWord(line, "interrupt ", 0, true) > -1)
		{
			//will not know what's available so just comment
			ConversionComments.AddPendingComment(ConversionIssue.InterruptModifer);
		}

		if (LineText.IndexOfWord(line, "far ", 0, true) > -1)
		{
			ConversionComments.AddPendingComment(ConversionIssue.FarModifier);
		}
	}


	/// <summary>
	/// Searches forward from the declaration for a matching out-of-class definition and merges it.
	/// A match must contain the qualified name, have a body, be a method header, and have the same
	/// parameter types. On a match, parameter names and defaults missing from the definition are
	/// filled in from the declaration, and comments above the definition go to OtherDefinitions.
	/// The body is moved directly under the declaration, an enclosing #if block is resolved, and
	/// MethodHeader becomes the merged header text. Returns false when nothing matches or when
	/// cancellation is requested.
	/// </summary>
	public static bool JoinDeclarationWithDefinition(
		ref string MethodHeader,
		List<string> Lines, int IndexOfMethodHeader,
		string StructOrClassName,
		StringBuilder OtherDefinitions,
		string OriginalMethodName,
		string MethodName, bool IsFriend, bool LooseMatch, bool IsProperty, List<string> MovedLines,
		out bool RemovedPreprocessor, Stack<string> OriginNotesStack)
	{
		RemovedPreprocessor = false;
		string RelativeQualifiedName, FullyQualifiedName;
		if (!IsFriend)
		{
			// Two names are tried. Example: class "Widget" with an empty class path gives
			// RelativeQualifiedName "Widget::Draw" and FullyQualifiedName "Draw". A friend is
			// looked up by its bare name only.
			string namespaceName = CustomScope.Current.CurrentClassPath.Replace(".", "::");
			string scope = (StructOrClassName.Length > 0 && namespaceName.Length > 0 ? StructOrClassName + "::" : StructOrClassName) + namespaceName;
			RelativeQualifiedName = scope.Length > 0
				? scope + "::" + MethodName
				: MethodName;
			FullyQualifiedName = namespaceName.Length > 0
				? namespaceName + "::" + MethodName
				: MethodName;
		}
		else
		{
			RelativeQualifiedName = MethodName;
			FullyQualifiedName = MethodName;
		}

		// The declaration's parameter types, names and defaults are parallel lists, compared
		// position by position with the definition's lists.
		LineClassifier.SplitParameters(MethodHeader, out List<string> parameterTypes, out List<string> parameterNames, out List<string> defaultValues);

		int parameterCount = parameterTypes.Count;
		int insertIndex = 0;

		string headerIndent = LineText.Indentation(MethodHeader);
		string currentScope = StructOrClassName;
		Stack<string> originFiles = null;
		// Stack.ToArray lists items from the top down, so pushing them from last to first rebuilds
		// the same order. Peek then matches the caller's stack, while the caller's stack stays
		// unchanged.
		if (Options.Current.AddOriginComments && OriginNotesStack != null)
		{
			originFiles = new Stack<string>();
			if (OriginNotesStack.Count > 0)
			{
				string[] notes = OriginNotesStack.ToArray();
				for (int noteIndex = notes.Length - 1; noteIndex >= 0; noteIndex--)
				{
					originFiles.Push(notes[noteIndex]);
				}
			}
		}
		int preprocessorIndex = -1;
		bool codeAfterPreprocessor = false;
		string preprocessorCondition = "";
		for (int i = IndexOfMethodHeader + 1; i < Lines.Count; i++)
		{
			string line = Lines[i].TrimEnd();
			// Source-line comments only maintain the origin-file stack: a start marker pushes the
			// text after its first ':', and an end marker pops.
			if (LineText.MatchesAt(line, 0, Comments.SourceLineComment, true, true))
			{
				if (Options.Current.AddOriginComments && originFiles != null)
				{
					if (line.Contains("Dorbevo Original File Option Start"))
					{
						int colonIndex = line.IndexOf(':');
						if (colonIndex > -1)
						{
							string originFile = line.Substring(colonIndex + 1);
							originFiles.Push(originFile);
						}
					}
					else if (line.Contains("Dorbevo Original File Option End"))
					{
						if (originFiles.Count > 0)
						{
							originFiles.Pop();
						}
					}
				}
			}
			else
			{
				if (LineText.MatchesAt(line, 0, '#', true))
				{
					// The line after an #if or #elif is noted with its condition, so the directive
					// can be moved along with the definition that follows it.
					if (LineText.MatchesAt(line, 0, "#if", true, true))
					{
						preprocessorIndex = i;
						preprocessorCondition = line.TrimStart().Substring("#if".Length).Trim();
						continue;
					}
					else if (LineText.MatchesAt(line, 0, "#elif", true, true))
					{
						preprocessorIndex = i;
						preprocessorCondition = line.TrimStart().Substring("#elif".Length).Trim();
						continue;
					}
				}
				else if (preprocessorIndex > -1)
				{
					// The directive stays attached for the line right after it and one more
					// non-empty line. The next non-empty line clears it, so a directive counts
					// only when the definition header is close below it.
					if (i > preprocessorIndex + 1 && line.Length > 0)
					{
						if (codeAfterPreprocessor)
						{
							//second code line after the directive, so done with block.
							preprocessorIndex = -1;
							codeAfterPreprocessor = false;
						}
						else
						{
							codeAfterPreprocessor = true;
						}
					}
				}

				// A trailing comment is kept aside and re-attached to the merged header; a line
				// that held only a comment is skipped.
				Comments.SplitTrailingComment(ref line, out string trailingComment);
				if (line.Length == 0)
				{
					//skip it...comment line took up whole non-whitespace line
					continue;
				}

				// Type names in the scanned line are rewritten before the name and parameter
				// comparisons.
				TypeNameRegistry.RewriteTypeNames(ref line, true);

				// Once a namespace block is seen, currentScope no longer equals the class name.
				// From then on only the relative name can match.
				if (LineText.MatchesAt(line, 0, "namespace ", true, true) && LineSearch.HasBody(line,
					    Lines, i))
				{
					currentScope = LineClassifier.GetNamespaceName(line);
				}

				string matchedName = "";
				bool isMatch = false;
				if (LineText.IndexOfCode(line, RelativeQualifiedName, 0, true) > -1 || (LooseMatch &&
					    LineText.IndexOfNameInCompactText(TextEdit.RemoveWhitespace(line), TextEdit.RemoveWhitespace(RelativeQualifiedName), 0, true) > -1))
				{
					matchedName = LineText.FindSpelling(line, RelativeQualifiedName);
					isMatch = true;
				}
				else if (currentScope == StructOrClassName)
				{
					if (LineText.IndexOfCode(line, FullyQualifiedName, 0, true) > -1 || (LooseMatch &&
						    LineText.IndexOfNameInCompactText(TextEdit.RemoveWhitespace(line), TextEdit.RemoveWhitespace(FullyQualifiedName),
							    0, true) > -1))
					{
						matchedName = LineText.FindSpelling(line, FullyQualifiedName);
						isMatch = true;
					}
				}

				if (isMatch)
				{
					// Whatever still qualifies the matched name in the definition ("Outer::" of
					// "Outer::Inner::f" matched as "Inner::f") names the scopes the declaration
					// already sits in, so it goes with the name.
					matchedName = WithLeadingQualifiers(line, matchedName);
				}
				// Requiring a body skips other declarations and plain calls that merely mention
				// the name.
				if (isMatch &&
				    LineSearch.HasBody(line, Lines, i))
				{
					if (LineClassifier.IsMethodHeader(line, OriginalMethodName, true, out bool _))
					{
						//all parameter types must match
						LineClassifier.SplitParameters(line, out List<string> definitionTypes, out List<string> definitionNames,
							out List<string> definitionDefaults);

						// Comparing parameter types picks the right overload when several
						// definitions share a name.
						if (LineClassifier.ParameterTypesMatch(parameterTypes, definitionTypes))
						{
							string arguments = "";
							int openParen = LineText.IndexOfCode(line, "(", 0, true);
							int closeParen = -1;
							if (openParen > -1)
							{
								closeParen = Brackets.FindClosing(line, openParen);
								arguments = Brackets.InnerRaw(line, openParen,
									closeParen);
							}

							// Each position adds the declaration's parameter name when the
							// definition left it out, and the declaration's default when the
							// definition has none. Example: definition "(int, int n)" with
							// declaration names count and n becomes "(int count, int n)".
							if (parameterCount > 0 && !string.IsNullOrWhiteSpace(arguments))
							{
								//get all args as string
								string newArguments = "";
								List<string> argumentList = LineText.SplitOutsideBrackets(arguments, ',', false);
								for (int argumentIndex = 0; argumentIndex < argumentList.Count; argumentIndex++)
								{
									if (argumentIndex > 0)
									{
										newArguments = newArguments + ", ";
									}

									newArguments = newArguments + argumentList[argumentIndex].Trim();
									if (parameterNames[argumentIndex].Length > 0 && definitionNames[argumentIndex].Length == 0)
									{
										newArguments = newArguments + " " + parameterNames[argumentIndex];
									}

									if (defaultValues[argumentIndex].Length > 0 && definitionDefaults[argumentIndex].Length == 0)
									{
										newArguments += defaultValues[argumentIndex];
									}

								}

								//update args on definition header
								line = TextEdit.ReplaceRange(line, openParen, 1 + closeParen - openParen, "(" + newArguments + ")");
							}

							// The definition's indentation is recorded so that moved lines can be
							// re-indented from it to the header's indentation.
							string definitionIndent = LineText.Indentation(line);
							// After the header is removed, index i points at the first line that
							// followed it.
							Lines.RemoveAt(i);

							insertIndex = IndexOfMethodHeader;

							//gather up comments preceding the definition
							bool hasComments = false;
							Stack<string> comments = new Stack<string>();
							// Walks upward from just above the removed header. Template header
							// lines become "ignore". Blank lines and comments are collected and
							// blanked, except origin-file markers and conversion comments; origin
							// markers are left in place and not collected. The walk stops at the
							// first other line. The stack then yields the comments top-down:
							// leading blanks collapse into one "\r\n", and each remaining entry is
							// appended as "\r\n" + text. When OtherDefinitions is null, the
							// collected comments are discarded.
							for (int j = i - 1; j > -1; j--)
							{
								if (LineClassifier.IsTemplateHeader(Lines[j]))
								{
									Lines[j] = "ignore";
								}
								else if (string.IsNullOrWhiteSpace(Lines[j]))
								{
									comments.Push(Lines[j]);
									hasComments = true;
									Lines[j] = "ignore";
								}
								else if (LineText.MatchesAt(Lines[j], 0, Comments.LineCommentStart, true, true))
								{
									string comment = Lines[j];
									//don't remove original file option comments
									if (!LineText.MatchesAt(comment, 0, Comments.LineCommentStart + "Dorbevo Original File Option Start", true, true) && !LineText.MatchesAt(comment, 0, Comments.LineCommentStart + "Dorbevo Original File Option End", true, true))
									{
										if (!ConversionComments.IsConversionComment(comment))
										{
											comment = LineText.ReplaceIndentation(comment, definitionIndent, headerIndent);
											comments.Push(comment);
											hasComments = true;
										}

										Lines[j] = "ignore";
									}
								}
								else
								{
									if (!hasComments)
									{
										break;
									}

									bool atStart = true;
									bool pendingBlankLine = false;
									while (comments.Count > 0)
									{
										if (AppCore.CancelRequested)
										{
											return false;
										}
										string comment = comments.Pop();
										if (atStart && string.IsNullOrWhiteSpace(comment))
										{
											pendingBlankLine = true;
											continue;
										}

										if (atStart)
										{
											atStart = false;
										}

										if (pendingBlankLine)
										{
											if (OtherDefinitions != null)
											{
												OtherDefinitions.Append("\r\n");
											}

											pendingBlankLine = false;
										}

										if (OtherDefinitions != null)
										{
											OtherDefinitions.Append("\r\n" + comment);
										}
									}
									break;
								}
							}

							bool hadPreprocessor;
							// When a directive was attached, the lines from it up to the
							// definition go to MovedLines and are blanked, and the closing
							// directive is handled after the body moves.
							if (preprocessorIndex > -1)
							{
								hadPreprocessor = true;
								if (MovedLines != null)
								{
									for (int k = preprocessorIndex; k < i; k++)
									{
										MovedLines.Add(Lines[k]);
										Lines[k] = "ignore";
									}
								}

								preprocessorIndex = -1;
							}
							else
							{
								hadPreprocessor = false;
							}

							//move the method body up to the declaration
							BraceCounter braceCounter = new BraceCounter();
							int bodyIndex = i - 1;
							bool pastEnd = false;
							string bodyLine;
							do
							{
								if (AppCore.CancelRequested)
								{
									return false;
								}
								bodyIndex++;
								if (bodyIndex > Lines.Count - 1)
								{
									pastEnd = true;
									break;
								}
								bodyLine = Lines[bodyIndex].TrimEnd();

								Comments.SplitTrailingComment(ref bodyLine, out string bodyComment);

								bodyLine = LineText.ReplaceIndentation(bodyLine, definitionIndent, headerIndent);
								// Qualified names inside the body (for example recursive calls
								// "Widget::Draw") are reduced to the plain method name;
								// source-line comments are left as they are.
								if (!LineText.MatchesAt(bodyLine, 0, Comments.SourceLineComment, true, true))
								{
									bodyLine = LineText.ReplaceText(bodyLine, matchedName, MethodName, false, true);
								}

								Lines.RemoveAt(bodyIndex);
								insertIndex++;
								if (bodyComment.Length > 0)
								{
									Lines.Insert(insertIndex, bodyLine + " " + Comments.LineCommentStart + bodyComment);
								}
								else
								{
									Lines.Insert(insertIndex, bodyLine);
								}
							} while (!braceCounter.Process(bodyLine.Trim(), out bool isClosed) || !isClosed);
							// A blank separator follows the moved body unless the next line is
							// already blank or a closing brace.
							if (!pastEnd && insertIndex + 1 < Lines.Count && !string.IsNullOrWhiteSpace(Lines[insertIndex + 1]) && Lines[insertIndex + 1].Trim() != "}" && Lines[insertIndex + 1].Trim() != "};")
							{
								Lines.Insert(insertIndex + 1, "");
							}

							// The directive closing the definition's block is resolved. #endif is
							// dropped, #elif becomes #if for the branch that remains, and #else
							// becomes "#if ! condition". For example, "#if WIN" with a later
							// "#else" leaves "#if ! WIN".
							if (hadPreprocessor && bodyIndex < Lines.Count)
							{
								//remove any closing preproc.
								int closingIndex = LineSearch.NextCodeLine(Lines, bodyIndex);
								if (closingIndex > -1)
								{
									string directive = Lines[closingIndex].Trim();
									if (TextEdit.StartsWithCode(directive, "#endif"))
									{
										RemovedPreprocessor = true;
										Lines[closingIndex] = "ignore";
									}
									else if (TextEdit.StartsWithCode(directive, "#elif"))
									{
										RemovedPreprocessor = true;
										directive = directive.Replace("#elif", "#if");
										Lines[closingIndex] = LineText.Indentation(Lines[closingIndex]) + directive;
									}
									else if (TextEdit.StartsWithCode(directive, "#else"))
									{
										RemovedPreprocessor = true;
										Lines[closingIndex] = LineText.Indentation(Lines[closingIndex]) + "#if ! " + preprocessorCondition;
									}
								}

								preprocessorCondition = "";
							}

							// "void Widget::Draw(int x)" becomes "void Draw(int x)", as the header
							// now sits inside the class.
							line = LineText.ReplaceText(line, matchedName, MethodName, false, true);
							// Modifiers written only on the declaration are carried over: static
							// and virtual go in front, sealed and override at the end. For
							// example, declaration "virtual void Draw(int x);" with definition
							// "void Widget::Draw(int x)" gives "virtual void Draw(int x)".
							bool keepStatic = LineText.IndexOfWord(MethodHeader, Keywords.Static, 0, true) > -1 && LineText.IndexOfWord(line, Keywords.Static, 0, true) == -1;
							bool keepVirtual = LineText.IndexOfWord(MethodHeader, Keywords.Virtual, 0, true) > -1 && LineText.IndexOfWord(line, Keywords.Virtual, 0, true) == -1;
							bool keepSealed = LineText.IndexOfWord(MethodHeader, Keywords.Sealed, 0, true) > -1 && LineText.IndexOfWord(line, Keywords.Sealed, 0, true) == -1;
							bool keepOverride = LineText.IndexOfWord(MethodHeader, Keywords.Override, 0, true) > -1 && LineText.IndexOfWord(line, Keywords.Override, 0, true) == -1;
							if (IsProperty)
							{
								MethodHeader = LineText.Indentation(MethodHeader) + (keepStatic ? Keywords.Static + " " : "") + (keepVirtual ? Keywords.Virtual + " " : "") + "__property " + line.Trim() + Comments.LineCommentStart + trailingComment;
							}
							else
							{
								// An "= ..." suffix on the declaration is kept. From ") =
								// default;" the text " = default" is appended after the definition
								// header.
								int assignmentIndex = TextEdit.IndexOfText(MethodHeader, ") =");
								string assignmentSuffix;
								if (assignmentIndex > -1)
								{
									assignmentSuffix = MethodHeader.Substring(assignmentIndex + 1).TrimEnd(new char[]
									{
										';',
										' '
									});
								}
								else
								{
									assignmentSuffix = "";
								}

								MethodHeader = LineText.Indentation(MethodHeader) + (keepStatic ? Keywords.Static + " " : "") +
								       (keepVirtual ? Keywords.Virtual + " " : "") + line.Trim() + assignmentSuffix;
								// The merged header notes the file on top of the origin stack,
								// which is the innermost start marker still open where the
								// definition was found.
								if (Options.Current.AddOriginComments && originFiles != null && originFiles.Count > 0)
								{
									MethodHeader = MethodHeader + " " + Comments.SourceLineComment + "Method definition originates from: " +
									               originFiles.Peek();
								}
							}

							if (keepSealed)
							{
								MethodHeader = MethodHeader + " " + Keywords.Sealed;
							}

							if (keepOverride)
							{
								MethodHeader = MethodHeader + " " + Keywords.Override;
							}

							return true;
						}
					}
				}
			}
		}
		//didn't find definition
		return false;
	}

	/// <summary>
	/// name as it stands before the parameter list of the definition header line, together with
	/// the "X::" qualifiers written straight before it; name itself when it is not found there.
	/// </summary>
	private static string WithLeadingQualifiers(string line, string name)
	{
		// Uses the last occurrence of name before the parameter list, or anywhere when the line
		// has no '('.
		int openParen = LineText.IndexOfCode(line, '(', 0);
		int index = -1;
		int found = -1;
		while ((found = LineText.IndexOfCode(line, name, found + 1, true)) > -1 && (openParen == -1 || found < openParen))
			index = found;
		if (index == -1)
			return name;
		int start = index;
		// Each pass steps left over "::" and one identifier, allowing spaces in between. For "void
		// Outer::Inner::f()" and name "Inner::f", the result is "Outer::Inner::f". A leading "::"
		// with no identifier before it ends the walk.
		while (true)
		{
			int before = start - 1;
			while (before >= 0 && line[before] == ' ')
				before--;
			if (before < 1 || line[before] != ':' || line[before - 1] != ':')
				break;
			before -= 2;
			while (before >= 0 && line[before] == ' ')
				before--;
			int qualifierEnd = before;
			while (before >= 0 && LineText.IsIdentifierChar(line[before]))
				before--;
			if (before == qualifierEnd)
				break;
			start = before + 1;
		}
		return line.Substring(start, index + name.Length - start);
	}

	/// <summary>
	/// Order matters: noexcept is removed first, so trailing const or volatile then sits at the end
	/// of the line where the checks below look for it. extern and consteval follow.
	/// </summary>
	public static void RemoveMethodQualifiers(ref string line, string methodName, bool isDeclaration, bool suppressComments, out bool isConst)
	{
		RemoveNoExcept(ref line);

		RemoveTrailingQualifiers(ref line, isDeclaration, suppressComments, out isConst);
		RemoveExternLinkage(ref line, methodName);

		int constevalIndex = LineText.IndexOfWord(line, "consteval ", 0, true);
		if (constevalIndex > -1)
		{
			line = line.Remove(constevalIndex, "consteval ".Length);
			ConversionComments.AddPendingComment(ConversionIssue.ConstEvalMethod);
		}
	}

	/// <summary>
	/// noexcept is removed only when it ends the line or is followed by ';', alone or as
	/// "noexcept(...)". Other positions are left alone. Example: "void f() noexcept;" becomes "void
	/// f() ;", because the removal stops just before the ';'.
	/// </summary>
	private static void RemoveNoExcept(ref string line)
	{
		int noexceptIndex = TextEdit.IndexOfText(line, "noexcept");
		bool remove = false;
		int removeEndIndex = -1;
		if (noexceptIndex > -1)
		{
			if (noexceptIndex + "noexcept".Length == line.Length)
			{
				remove = true;
				removeEndIndex = line.Length - 1;
			}
			else
			{
				char ch = LineText.NextNonSpaceChar(line, noexceptIndex + "noexcept".Length);
				if (ch == ';')
				{
					remove = true;
					removeEndIndex = line.IndexOf(';', noexceptIndex) - 1;
				}
				else if (ch == '(')
				{
					int openParen = line.IndexOf('(', noexceptIndex);
					int closeParen = Brackets.FindClosing(line, openParen);
					if (closeParen > -1)
					{
						//noexcept with a condition
						if (closeParen == line.Length - 1)
						{
							remove = true;
							removeEndIndex = line.Length - 1;
						}
						else if (LineText.NextNonSpaceChar(line, closeParen + 1) == ';')
						{
							//next char after whitespace is ';'
							remove = true;
							removeEndIndex = line.IndexOf(';', closeParen + 1) - 1;
						}
					}
				}
			}

			if (remove)
			{
				line = line.Remove(noexceptIndex, 1 + removeEndIndex - noexceptIndex);
				ConversionComments.AddPendingComment(ConversionIssue.NoEquivalentToNoExcept);
			}
		}
	}

	/// <summary>
	/// Strips const, constexpr and volatile placed after the parameter list, checking for ';' or
	/// "=0;" endings on declarations and the bare word at the end of definitions. isConst is set
	/// for a trailing const or constexpr. The combined "const volatile" is handled first and
	/// returns early, leaving isConst false. Example: "int Get() const;" becomes "int Get();", and
	/// "virtual int Get() const = 0;" becomes "virtual int Get() = 0;".
	/// </summary>
	private static void RemoveTrailingQualifiers(ref string line, bool isDeclaration, bool suppressComments, out bool isConst)
	{
		isConst = false;
		// Normalizing the order means a single check catches both "volatile const" and "const
		// volatile".
		line = LineText.ReplaceWord(line, "volatile const", "const volatile", false, true);

		bool const_volatile = false;
		if (isDeclaration)
		{
			if (LineText.MatchesBefore(line, line.Length - 1, "const volatile;", false, true))
			{
				const_volatile = true;
				line = line.TrimEnd(new char[]
				{
					';',
					' '
				});
				line = line.Substring(0, line.Length - "const volatile".Length).TrimEnd() + ";";
			}
			else if (TextEdit.EndsWithCode(TextEdit.RemoveWhitespace(line), TextEdit.RemoveWhitespace("const volatile=0;")))
			{
				//pure virtual
				const_volatile = true;
				int qualifierIndex = LineText.LastIndexOfWord(line, "const volatile", -1, true);
				line = line.Remove(qualifierIndex, "const volatile".Length);
				LineText.CollapseSpaces(ref line);
			}
		}
		else if (LineText.MatchesBefore(line, line.Length - 1, "const volatile", false, true))
		{
			const_volatile = true;
			line = line.Substring(0, line.Length - "const volatile".Length).TrimEnd();
		}

		if (const_volatile)
		{
			if (!suppressComments)
			{
				ConversionComments.AddPendingComment(ConversionIssue.ConstVolatileMethodsNotAvailable);
			}			
			return;
		}

		if (isDeclaration)
		{
			//check the end of the line for const
			if (LineText.MatchesBefore(line, line.Length - 1, Keywords.Const + ";", false, true))
			{
				isConst = true;
				line = line.TrimEnd(new char[]
				{
					';',
					' '
				});
				line = line.Substring(0, line.Length - Keywords.Const.Length).TrimEnd() + ";";
			}
			else if (LineText.MatchesBefore(line, line.Length - 1, "constexpr;", false, true))
			{
				isConst = true;
				line = line.TrimEnd(new char[]
				{
					';',
					' '
				});
				line = line.Substring(0, line.Length - "constexpr".Length).TrimEnd() + ";";
			}
			else if (TextEdit.EndsWithCode(TextEdit.RemoveWhitespace(line), Keywords.Const + "=0;"))
			{
				//pure virtual
				isConst = true;
				int qualifierIndex = LineText.LastIndexOfWord(line, Keywords.Const, -1, true);
				line = line.Remove(qualifierIndex, Keywords.Const.Length);
				//remove preceding space
				LineText.CollapseSpaces(ref line);
			}
		}
		else if (LineText.MatchesBefore(line, line.Length - 1, Keywords.Const, false, true))
		{
			isConst = true;
			line = line.Substring(0, line.Length - Keywords.Const.Length).TrimEnd();
		}
		else if (LineText.MatchesBefore(line, line.Length - 1, "constexpr", false, true))
		{
			isConst = true;
			line = line.Substring(0, line.Length - "constexpr".Length).TrimEnd();
		}

		if (isConst && !suppressComments)
		{
			ConversionComments.AddPendingComment(ConversionIssue.ConstMethodsNotAvailable);			
		}

		bool isVolatile = false;
		if (isDeclaration)
		{
			//check the end of the line for volatile
			if (LineText.MatchesBefore(line, line.Length - 1, "volatile;", false, true))
			{
				isVolatile = true;
				line = line.TrimEnd(new char[]
				{
					';',
					' '
				});
				line = line.Substring(0, line.Length - "volatile".Length).TrimEnd() + ";";
			}
			else if (TextEdit.EndsWithCode(TextEdit.RemoveWhitespace(line), "volatile=0;"))
			{
				//pure virtual
				isVolatile = true;
				int qualifierIndex = LineText.LastIndexOfWord(line, "volatile", -1, true);
				line = line.Remove(qualifierIndex, "volatile".Length);
				LineText.CollapseSpaces(ref line);
			}
		}
		else if (LineText.MatchesBefore(line, line.Length - 1, "volatile", false, true))
		{
			isVolatile = true;
			line = line.Substring(0, line.Length - "volatile".Length).TrimEnd();
		}

		if (isVolatile && !suppressComments)
		{
			ConversionComments.AddPendingComment(ConversionIssue.VolatileMethodsNotAvailable);			
		}
	}

	/// <summary>
	/// Removes extern "C" and extern "C++" linkage in either letter case, then any bare extern
	/// placed before the method name. An extern after the name is kept.
	/// </summary>
	private static void RemoveExternLinkage(ref string line, string methodName)
	{
		//remove extern "C" / extern "c" / extern "C++" / extern "c++"
		line = LineText.ReplaceWord(line, Keywords.Extern + " \"C\" ", "", false, true);
		line = LineText.ReplaceWord(line, Keywords.Extern + " \"c\" ", "", false, true);
		line = LineText.ReplaceWord(line, Keywords.Extern + " \"C++\" ", "", false, true);
		line = LineText.ReplaceWord(line, Keywords.Extern + " \"c++\" ", "", false, true);

		int methodNameIndex = LineText.IndexOfWord(line, methodName, 0, true);
		if (methodNameIndex > -1)
		{
			int externIndex = LineText.IndexOfWord(line, Keywords.Extern, 0, true);
			if (externIndex > -1 && externIndex < methodNameIndex)
			{
				line = line.Remove(externIndex, Keywords.Extern.Length + 1);
			}
		}
	}

	/// <summary>
	/// A Keywords.Sealed word after the parameter list, or else a Keywords.Final word, moves to the
	/// front as sealed for C# or final for Java; Python only loses it. A trailing override moves to
	/// the front for C# and Java, and any "virtual " is dropped, since both cannot appear together.
	/// </summary>
	private static void MoveTrailingModifiersToFront(ref string line, int closeParenIndex)
	{
		bool hasTrailingOverride = LineText.IndexOfCode(line, " " + Keywords.Sealed, 0, true) > closeParenIndex;
		bool hasTrailingJavaModifier = !hasTrailingOverride && LineText.IndexOfCode(line, " " + Keywords.Final, 0, true) > closeParenIndex;
		if (hasTrailingOverride | hasTrailingJavaModifier)
		{
			if (hasTrailingOverride)
			{
				line = LineText.ReplaceText(line, " " + Keywords.Sealed, "", false, true);
			}
			else if (hasTrailingJavaModifier)
			{
				line = LineText.ReplaceText(line, " " + Keywords.Final, "", false, true);
			}

			if (Target.TargetLanguageIsCSharp)
			{
				line = LineText.Indentation(line) + Keywords.Sealed + " " + line.Trim();
			}
			else if (Target.TargetLanguageIsJava)
			{
				line = LineText.Indentation(line) + Keywords.Final + " " + line.Trim();
			}
		}

		if (LineText.IndexOfCode(line, " " + Keywords.Override, 0, true) > closeParenIndex)
		{
			line = LineText.ReplaceText(line, " " + Keywords.Override, "", false, true);
			if (Target.TargetLanguageIsCSharp || Target.TargetLanguageIsJava)
			{
				line = LineText.Indentation(line) + Keywords.Override + " " + line.Trim();
			}

			line = LineText.ReplaceWord(line, Keywords.Virtual + " ", "", false, true);
		}
	}

	/// <summary>
	/// Removes up to two const and up to two constexpr words that occur before nameIndex, restoring
	/// the indentation each time. nameIndex is then shifted by how much the trimmed text shrank.
	/// Example: "    const int x" with x at 14 becomes "    int x"; the trimmed length goes from 11
	/// to 5, so nameIndex moves to 8.
	/// </summary>
	public static void RemoveLeadingConstKeywords(ref string line, ref int nameIndex)
	{
		string indent = LineText.Indentation(line);
		int originalLength = line.Trim().Length;
		for (int i = 1; i <= 2; i++)
		{
			int constIndex = LineText.IndexOfWord(line, Keywords.Const, 0, true);
			if (constIndex <= -1 || constIndex >= nameIndex)
			{
				break;
			}

			int constLength = Keywords.Const.Length;
			line = line.Remove(constIndex, constLength);
			LineText.CollapseSpaces(ref line);
			//addresses potential left over empty whitespace
			line = indent + line.TrimStart();
		}

		for (int i = 1; i <= 2; i++)
		{
			int constexprIndex = LineText.IndexOfWord(line, "constexpr", 0, true);
			if (constexprIndex <= -1 || constexprIndex >= nameIndex)
			{
				break;
			}

			int constexprLength = "constexpr".Length;
			line = line.Remove(constexprIndex, constexprLength);
			LineText.CollapseSpaces(ref line);
			//addresses potential left over empty whitespace
			line = indent + line.TrimStart();
		}

		if (originalLength > line.Trim().Length)
		{
			nameIndex -= (originalLength - line.Trim().Length);
		}
	}

	/// <summary>
	/// Drops template arguments right before the parameter list: "void f&lt;int&gt;(int x)" becomes
	/// "void f(int x)". An operator&lt;=&gt; name is excluded because its '&gt;' is not a closing
	/// angle bracket.
	/// </summary>
	public static bool RemoveTemplateSpecialization(ref string line, int openParenIndex)
	{
		if (LineText.PreviousNonSpaceChar(line, openParenIndex - 1) == '>' && !LineText.MatchesBefore(line, openParenIndex - 1, "<=>", true, true))
		{
			int closeAngleIndex = line.LastIndexOf('>', openParenIndex);
			int openAngleIndex = Brackets.FindOpening(line, closeAngleIndex);
			if (openAngleIndex > -1)
			{
				line = line.Remove(openAngleIndex, 1 + closeAngleIndex - openAngleIndex);
				ConversionComments.AddPendingComment(ConversionIssue.CPlusTemplateSpecializationIsRemoved);
				return true;
			}
		}
		return false;
	}

	private static readonly IReadOnlyList<string> RestrictKeywords = new System.Collections.ObjectModel.ReadOnlyCollection<string>(new string[]
	{
		"restrict",
		"__restrict__",
		"__restrict"
	});

	/// <summary>
	/// A restrict keyword is removed only when it starts exactly at index + 1 and the line does not
	/// end with it. Only the keyword text is removed, so the surrounding spaces stay.
	/// </summary>
	public static void RemoveRestrictKeywords(ref string line, int index)
	{
		foreach (string keyword in RestrictKeywords)
		{
			if (LineText.MatchesAt(line, index + 1, keyword, true, true) && !LineText.MatchesBefore(line, line.Length - 1, keyword, true, true))
			{
				//keeps restrict when last char
				int keywordIndex = TextEdit.IndexOfText(line, keyword, index + 1);
				line = line.Remove(keywordIndex, keyword.Length);
			}
		}
	}

	/// <summary>
	/// Converts an old-style parameter list to a typed one. Example: header "int f(a, b) int a;"
	/// followed by "char *b;" and "{" becomes "int f(int a, char *b)". The declaration lines are
	/// blanked, and headerType becomes a header with a body. The method makes no change unless
	/// every parameter is a bare identifier and every one gets exactly one declared type.
	/// </summary>
	public static void ConvertOldStyleParameterDeclarations(ref string line, ref LineKind headerType, List<string> lines, int lineIndex)
	{
		LineKind originalHeaderType = headerType;
		if (headerType != LineKind.StandardMethodHeaderDeclaration && headerType != LineKind.ConstructorMethodHeaderDeclaration && headerType != LineKind.APIDeclaration)
		{
			return;
		}

		if (!line.EndsWith(';'))
		{
			return;
		}

		char lastChar = LineText.PreviousNonSpaceChar(line, line.Length - 2);
		// A declaration ending in ')' or '}' before its ';' has no trailing parameter
		// declarations, so it is not the old style.
		if (lastChar == ')' || lastChar == '}')
		{
			return;
		}

		int closeParen = line.LastIndexOf(')');
		if (closeParen == -1)
		{
			return;
		}

		string trimmedLine = line.TrimEnd().TrimEnd(new char[]
		{
			';',
			' '
		});
		if (TextEdit.EndsWithCode(trimmedLine, Keywords.Sealed))
		{
			return;
		}

		if (TextEdit.EndsWithCode(trimmedLine, Keywords.Override))
		{
			return;
		}

		int openParen = Brackets.FindOpening(line, closeParen);
		if (openParen == -1)
		{
			return;
		}

		string parameterList = Brackets.Inner(line, openParen, closeParen);
		if (parameterList.Length == 0)
		{
			return;
		}

		List<string> parameters = LineText.SplitOutsideBrackets(parameterList, ',', false);
		//all parameters must be identifiers (no number literals, etc.)

		foreach (string parameter 
		         in parameters)
		{
			// A normal list like "(int a)" fails this test, because only "int" is read as the
			// identifier.
			if (Identifiers.ReadIdentifier(parameter, 0) != parameter.Trim())
			{
				return;
			}
		}

		List<int> ignoredIndexes = new List<int>();
		Dictionary<string, string> declarations = new Dictionary<string, string>();
		// The first parameter declaration shares the header line, after the ')'.
		AddParameterDeclarations(declarations, line.Substring(closeParen + 1).TrimStart());
		bool canRemoveDeclarations = true;

		int declarationIndex = lineIndex;
		while ((declarationIndex = LineSearch.NextCodeLine(lines, declarationIndex + 1, true)) > -1)
		{
			if (AppCore.CancelRequested)
			{
				return;
			}
			// When the next code line is not adjacent, an "#if" just above it is blanked too. An
			// "#endif" above that means the earlier declarations sat in a conditional block; if an
			// #elif or #else lies between the header and it, the declarations must stay.
			if (declarationIndex > lineIndex + 1)
			{
				int previousIndex = declarationIndex - 1;
				//should be exactly preproc if..., but could be comments line above preproc if
				if (LineText.MatchesAt(lines[declarationIndex - 1], 0, "#if", true, true))
				{
					ignoredIndexes.Add(declarationIndex - 1);
					previousIndex--;
				}

				if (lines[previousIndex].Trim() == "#endif")
				{
					for (int k = lineIndex + 1; k < previousIndex; k++)
					{
						if (LineText.MatchesAt(lines[k], 0, "#elif", true, true) || LineText.MatchesAt(lines[k], 0, "#else", true, true))
						{
							//an alternative branch prevents removing the declarations
							canRemoveDeclarations = false;
							break;
						}
					}
				}
			}

			string declarationLine = lines[declarationIndex].TrimEnd();
			// A declaration line starting with #elif or #else begins another branch. It is skipped
			// through its matching #endif, counting nested #if depth, and each skipped line is
			// blanked. Scanning resumes on the line after that #endif.
			if (LineText.MatchesAt(declarationLine, 0, "#elif", true, true) || LineText.MatchesAt(declarationLine, 0, "#else", true, true))
			{
				ignoredIndexes.Add(declarationIndex);
				int depth = 0;
				for (int k = declarationIndex + 1; k < lines.Count; k++)
				{
					if (LineText.MatchesAt(lines[k], 0, "#if", true, true))
					{
						depth += 1;
					}
					else if (LineText.MatchesAt(lines[k], 0, "#endif", true, true))
					{
						if (depth == 0)
						{
							declarationIndex = k + 1;
							declarationLine = lines[declarationIndex].TrimEnd();
							ignoredIndexes.Add(k);
                            break;
						}

						depth -= 1;
					}

					ignoredIndexes.Add(k);
				}
			}

			// Collection stops at the first code line not ending in ';', typically the body's
			// opening brace.
			if (!declarationLine.EndsWith(';'))
			{
				//no more decl to collect
				break;
			}

			AddParameterDeclarations(declarations, declarationLine);
			if (canRemoveDeclarations)
			{
				ignoredIndexes.Add(declarationIndex);
			}
		}

		// A matching count is not enough: each parameter name is also looked up, and an unmatched
		// name leaves the line unchanged.
		if (declarations.Count == parameters.Count)
		{
			//all parameters had corresponding declarations
			string newParameters = "";
			for (int i = 0; i < parameters.Count; i++)
			{
				if (i > 0)
				{
					newParameters = newParameters + ", ";
				}

				//prepend type name
				string name = parameters[i].Trim();
				if (declarations.ContainsKey(name))
				{
					string typeName = declarations[name];
					// The stored type keeps its trailing space or '*', so "int " + "a" reads "int
					// a".
					newParameters = newParameters + typeName + name;
				}
				else
				{
					//no matching entries so exit as failure
					return;
				}
			}

			line = line.Substring(0, closeParen + 1);
			line = TextEdit.ReplaceRange(line, openParen + 1, closeParen - openParen - 1, newParameters);

			if (canRemoveDeclarations)
			{
				//remove the parameter declaration lines
				foreach (int ignoredIndex in ignoredIndexes)
				{
					lines[ignoredIndex] = "ignore";
				}
			}

			//properly convert method decl
			if (originalHeaderType == LineKind.ConstructorMethodHeaderDeclaration)
			{
				headerType = LineKind.ConstructorMethodHeader;
			}
			else
			{
				headerType = LineKind.StandardMethodHeader;
			}
		}
	}

	/// <summary>
	/// Maps each declared name to its type text. "int *a, b, &amp;c;" gives a as "int *", b as "int
	/// " and c as "int&amp; ". The base type "int" comes from the first declarator after its
	/// trailing '*', '&amp;' and spaces are removed, and each later declarator adds its own leading
	/// marks. A name that already exists for the first declarator causes the whole line to be
	/// skipped; later names keep their first type because of TryAdd.
	/// </summary>
	private static void AddParameterDeclarations(Dictionary<string, string> declarations, string line)
	{
		string declaration = line.Trim().TrimEnd(new char[]
		{
			';',
			' '
		});
		int commaIndex = declaration.IndexOf(',');
		string name;
		string typeName;
		string modifiers;
		char ch;
		if (commaIndex > -1)
		{
			string firstDeclaration = declaration.Substring(0, commaIndex).TrimEnd();
			name = Identifiers.IdentifierBefore(firstDeclaration, -1);
			typeName = firstDeclaration.Substring(0, firstDeclaration.Length - name.Length);
			modifiers = "";
			// The loop stops above index 0, so the base type always keeps its first character.
			for (int i = typeName.Length - 1; i > 0; i--)
			{
				ch = typeName[i];
				if (ch != '*' && ch != '&' && ch != ' ')
				{
					break;
				}

				modifiers = ch + modifiers;
			}

			typeName = typeName.Substring(0, typeName.Length - modifiers.Length);
			if (declarations.ContainsKey(name))
			{
				//cannot have duplicate decl conflicts
				return;
			}

			declarations.Add(name, typeName + modifiers);
			List<string> otherDeclarations = LineText.SplitOutsideBrackets(declaration.Substring(commaIndex + 1), ',', false);
			for (int i = 0; i < otherDeclarations.Count; i++)
			{
				string otherDeclaration = otherDeclarations[i];
				string otherModifiers = "";
				for (int j = 0; j < otherDeclaration.Length; j++)
				{
					ch = otherDeclaration[j];
					if (ch != '*' && ch != '&' && ch != ' ')
					{
						break;
					}

					otherModifiers = ch + otherModifiers;
				}

				string otherName = otherDeclaration.TrimStart(new char[]
				{
					'*',
					'&',
					' '
				});
                declarations.TryAdd(otherName, typeName + otherModifiers);
            }

			return;
		}

		// A single declaration keeps everything before the name as its type; "char *b" maps b to
		// "char *".
		string singleName = Identifiers.IdentifierBefore(declaration, -1);
		string singleTypeName = declaration.Substring(0, declaration.Length - singleName.Length);
		declarations.TryAdd(singleName, singleTypeName);
	}

	/// <summary>
	/// Maps a std::initializer_list parameter to the target vector type and reports the element
	/// type. A bare initializer_list is first qualified when std names are imported. elementType is
	/// the bracketed part of fullTypeName; the rest of the line is left alone.
	/// </summary>
	public static bool ConvertInitializerListParameter(ref string line, out bool isInitializerList, out string elementType, ref string typeName, string fullTypeName)
	{
		isInitializerList = false;
		elementType = "";
		if (LineClassifier.IsStdNameImported("initializer_list"))
		{
			typeName = LineText.ReplaceWord(typeName, "initializer_list", "std::initializer_list", true, true);
		}

		if (typeName == "std::initializer_list")
		{
			isInitializerList = true;
			elementType = Brackets.Inner(fullTypeName, 0);

			string vectorTypeName = CollectionTypes.CSharpName(StlContainerKind.STLVector);
			line = line.Replace("std::initializer_list", vectorTypeName);
			typeName = vectorTypeName;
			return true;
		}

		return false;
	}


	/// <summary>
	/// Moves struct, class, enum and union definitions nested inside the class at classLineIndex to
	/// just after that class. Each nested block is re-indented to the class's indentation, copied
	/// to movedLines and blanked to "ignore". After the class's closing line, one blank line and
	/// the moved blocks are inserted. Returns whether anything moved.
	/// </summary>
	public static bool MoveNestedTypeDefinitionsAfterClass(List<string> lines, int classLineIndex)
	{
		string classIndent = LineText.Indentation(lines[classLineIndex]);
		bool moved = false;
		List<string> movedLines = new List<string>();
		BraceCounter braceCounter = new BraceCounter();
		int classEndIndex = -1;

		for (int i = classLineIndex + 1; i < lines.Count; i++)
		{
			string line = lines[i];
			if (LineText.MatchesAt(line, 0, Comments.SourceLineComment, true, true))
			{
				continue;
			}

			Comments.SplitTrailingComment(ref line, out _);
			// The brace counter's first closed result marks the enclosing class's final line,
			// which is where moved types are inserted.
			if (braceCounter.Process(line.Trim(), out bool isClosed))
			{
				if (!isClosed)
				{
					continue;
				}
				classEndIndex = i;
				break;
			}

			if (LineSearch.HasBody(line, lines, i, out int openBraceIndex))
			{
				bool isStruct = LineClassifier.IsStructHeader(line);
				bool isClass = !isStruct && LineClassifier.IsClassHeader(line);
				bool isEnum = !isStruct && !isClass && LineClassifier.IsEnumHeader(line);
				bool isUnion =
					!isStruct &&
					!isClass &&
					!isEnum &&
					LineClassifier.IsUnionHeader(line);
				if (isStruct || isClass || isEnum || isUnion)
				{
					int endIndex = LineSearch.FindBlockEnd(lines, openBraceIndex);
					if (endIndex > -1)
					{
						// When the nested block's closing line has no ';', the following line is
						// prefixed with the type name, so "}" followed by "pos;" leaves "P pos;"
						// in the class once type P is moved out.
						if (!lines[endIndex].EndsWith(';'))
						{
							string typeName;
							if (isStruct)
							{
								typeName = LineClassifier.GetForwardDeclaredName(line, Keywords.Struct);
							}
							else if (isClass)
							{
								typeName = LineClassifier.GetForwardDeclaredName(line, Keywords.Class);
							}
							else if (isEnum)
							{
								typeName = LineClassifier.GetForwardDeclaredName(line, Keywords.Enum);
							}
							else if (isUnion)
							{
								typeName = LineClassifier.GetForwardDeclaredName(line, "union");
							}
							else
							{
								return moved;
							}

							lines[endIndex + 1] = LineText.Indentation(lines[endIndex + 1]) + typeName + " " + lines[endIndex + 1].TrimStart();
						}

						string typeIndent = LineText.Indentation(line);

						moved = true;
						for (int k = i; k <= endIndex; k++)
						{
							string typeLine = lines[k];
							typeLine = LineText.ReplaceIndentation(typeLine, typeIndent, classIndent);
							movedLines.Add(typeLine);
							lines[k] = "ignore";
						}

					}
				}
			}
		}

		//insert the type definitions after the class
		if (moved && classEndIndex > -1)
		{
			// The blank line goes right after the class's closing line, and the moved lines follow
			// it in their original order.
			int offset = 0;
			offset++;
			lines.Insert(classEndIndex + offset, "");
			for (int k = 0; k < movedLines.Count; k++)
			{
				offset++;
				lines.Insert(classEndIndex + offset, movedLines[k]);
			}
		}
		return moved;
	}
}
