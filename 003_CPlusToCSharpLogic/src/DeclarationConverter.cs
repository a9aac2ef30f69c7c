/*
 * Rewrites single C++ declaration lines, held as text and passed by ref, into the form the target
 * language accepts. The Prepare methods strip attributes, unsupported keywords and storage-class
 * keywords, and work out flags for static, const, constant, readonly and volatile.
 * SplitMultipleDeclarators and ConvertDeclarator take those flags and the type name, and
 * ConvertArrayInitializer pads or regroups brace lists to the declared dimensions. Some steps also
 * edit the shared list of lines. Splitting inserts lines after the current one and moves the
 * caller's index, and preparing a static field can pull a later out-of-class definition's
 * initializer into the field and drop that definition. Problems found on the way are recorded
 * through Notes.
 */
using System.Collections.Generic;

internal static class DeclarationConverter
{
	public static void PrepareLocalDeclaration(ref string line, out bool isConst, out bool isConstant, out bool isVolatile)
	{
		// The specifiers are removed before the flags are read. Static is taken out of "static
		// const" before AddImplicitInt runs, because AddImplicitInt only acts on a line that
		// starts with const: "static const x = 5;" becomes "const x = 5;" and then "const int x =
		// 5;".
		Modifiers.RemoveAttributes(ref line);
		RemoveUnsupportedSpecifiers(ref line, true);
		RemoveStorageClassSpecifiers(ref line, true, false);

		RemoveStaticFromStaticConst(ref line);
		AddImplicitInt(ref line);

		// With isLocal true, AnalyzeConstness never sets isReadOnly, so that result is discarded.
		AnalyzeConstness(ref line, true, false, false, out isConst, out isConstant, out var isReadOnly);

		// The match includes the trailing space, so only the keyword is cut and the caller keeps
		// the flag.
		isVolatile = CodeText.IndexOfWord(line, "volatile ", 0, true) > -1;
		if (isVolatile)
			line = CodeText.ReplaceWord(line, "volatile ", "", false, true);
	}

	public static void FixEmptyStringInitializer(ref string line)
	{
		// Whitespace is ignored in the test, so "name = { 0 }" matches. Everything from the last
		// '=' is then replaced, which gives "name = \"\"". The last '=' is the initializer's,
		// because "{0}" holds none.
		if (TextOps.EndsWithText(TextOps.RemoveWhitespace(line), "={0}"))
		{
			int equalsIndex = line.LastIndexOf('=');
			line = line[..equalsIndex] + "= \"\"";
		}
	}

	public static void ExtractTemplateArguments(ref string line, string typeName, out string templateArguments)
	{
		// Acts only when '<' directly follows the type name. The first '<' in the line is taken as
		// the opening angle.
		if (CodeText.StartsWithAt(line.TrimStart(), typeName.Length, '<', true))
		{
			int openAngle = line.IndexOf('<');
			int closeAngle = Brackets.FindClosingAngle(line, openAngle);
			// A nested name after the closing angle goes into templateArguments together with the
			// angle part, so the declared name is all that follows the bare type name in the line.
			if (CodeText.StartsWithAt(line, closeAngle + 1, "::", true, true))
			{
				string nestedName = TypeParser.ReadTypeName(line, closeAngle + "::".Length, TypeParseOptions.UnaryOps);
				int end = TextOps.IndexOfText(line, nestedName, closeAngle) + nestedName.Length;
				templateArguments = line[openAngle..end];
				line = line.Remove(openAngle, end - openAngle);
			}
			else
			{
				// Covers the angle brackets and everything between them; the same span is cut from
				// the line.
				templateArguments = line.Substring(openAngle, 1 + closeAngle - openAngle);
				line = line.Remove(openAngle, 1 + closeAngle - openAngle);
			}

			// Pointer and reference marks are dropped from the arguments, so "<Node*>" becomes
			// "<Node>".
			templateArguments = templateArguments.Replace("*", "");
			templateArguments = templateArguments.Replace("&", "");
		}
		else
			templateArguments = "";
	}

	public static void SplitMultipleDeclarators(ref string line, string typeName, string templateArguments, bool isStatic, bool isConst, bool isVolatile, List<string> lines, ref int index)
	{
		// Splits the text after the type name, with the final ';' removed. For "int a, *b = 0, c;"
		// the parts are "a", "*b = 0" and "c".
		List<string> declarators = CodeText.SplitTopLevel(line.Trim().TrimEnd(';')[typeName.Length..], ',', false);
		if (declarators.Count > 1)
		{
			string modifiers = "";

			// Static is written first, so it assigns rather than appends; the order is static,
			// const, volatile.
			if (isStatic)
				modifiers = Keywords.Static + " ";

			if (isConst)
				modifiers += Keywords.Const + " ";

			if (isVolatile)
				modifiers += "volatile ";

			// Each further declarator gets its own line at index+1, index+2 and so on, and index
			// is left on the last inserted line. In the example, "int *b = 0;" and "int c;" follow
			// the current line, which becomes "int a;".
			for (int declaratorIndex = 1; declaratorIndex < declarators.Count; declaratorIndex++)
			{
				index++;

				string declarator = declarators[declaratorIndex].Trim();
				string newLine = CodeText.Indent + modifiers + typeName + templateArguments + " " + declarator + ";";

				// When the declarator carries its own const, as in "* const p", the const added in
				// front by the modifiers is taken back out.
				if (isConst && CodeText.IndexOfWord(declarator, Keywords.Const, 0, true) > -1)
					newLine = CodeText.ReplaceWord(newLine, Keywords.Const + " ", "", false, true);

				lines.Insert(index, newLine);
			}

			line = CodeText.Indent + typeName + " " + declarators[0].Trim() + ";";
		}
	}

	public static void PrepareFieldDeclaration(ref string line, string className, string prefix, List<string> lines, int index, out string fieldName, out string typeName, out string qualifier, out bool isStatic, out bool isConst, out bool isConstant, out bool isReadOnly, out bool isBitField, out bool isVolatile)
	{
		// The outputs are set first because the bit-field path returns early; then only isBitField
		// is true.
		fieldName = "";
		typeName = "";
		qualifier = "";
		isStatic = false;
		isConst = false;
		isConstant = false;
		isReadOnly = false;
		isBitField = false;
		isVolatile = false;

		// "export" is removed only when it opens the line.
		if (CodeText.StartsWithAt(line, 0, "export ", true, true))
			line = CodeText.ReplaceWord(line, "export ", "", false, true);

		Modifiers.RemoveAttributes(ref line);
		RemoveUnsupportedSpecifiers(ref line, true);

		line = CodeText.ReplaceWord(line, "mutable ", "", false, true);
		RemoveElaboratedTypeKeyword(ref line);

		// A colon that is not followed by a second colon marks a bit field such as "unsigned flags
		// : 3;". In "int A::x;" the first colon is followed by ':' and does not match. A bit field
		// returns with the line only partly processed.
		int colonIndex = CodeText.IndexOfCode(line, ':', 0);
		if (colonIndex > -1 && line.Length > colonIndex + 1 && line[colonIndex + 1] != ':')
		{
			Notes.Add(NoteKind.TargetLanguageDoesNotAllowBitFields);
			isBitField = true;
			return;
		}

		// Static is read before RemoveStaticFromStaticConst can delete it. A static with no const
		// is removed a few steps later; the flag keeps it.
		isStatic = CodeText.IndexOfWord(line, Keywords.Static, 0, true) > -1;
		bool isStaticConst = RemoveStaticFromStaticConst(ref line);
		AddImplicitInt(ref line);

		if (isStatic)
			line = CodeText.ReplaceWord(line, Keywords.Static + " ", "", false, true);

		// The prefix goes after the indentation and in front of the remaining text.
		if (prefix.Length > 0)
			line = CodeText.GetIndentation(line) + prefix + " " + line.TrimStart();

		if (Target.IsJava)
		{
			if (!isReadOnly)
			{
				AnalyzeConstness(ref line, false, isStatic, isStaticConst, out isConst, out isConstant, out isReadOnly);
			}
		}
		else
			AnalyzeConstness(ref line, false, isStatic, isStaticConst, out isConst, out isConstant, out isReadOnly);

		isVolatile = CodeText.IndexOfWord(line, "volatile ", 0, true) > -1;
		if (isVolatile)
			line = CodeText.ReplaceWord(line, "volatile ", "", false, true);

		// The type is read from the start of the line. Trailing '*' and spaces are cut, so "Node*
		// head;" gives "Node".
		string typeText = TypeParser.ReadTypeName(line, -1, TypeParseOptions.None).TrimEnd(['*', ' ']).TrimStart();
		// C# type arguments carry no pointer marks: "vector<Node*>" is declared as "vector<Node>".
		string unmarkedTypeText = TypeAnalysis.RemoveTemplateArgumentMarks(typeText);
		if (unmarkedTypeText != typeText && line.Contains(typeText))
		{
			line = line.Replace(typeText, unmarkedTypeText);
			typeText = unmarkedTypeText;
		}
		// A qualified name is reduced to the bare field name in the line, so "int Foo::count;"
		// becomes "int count;".
		fieldName = TypeAnalysis.GetDeclaredName(line, typeText, out qualifier);
		if (qualifier.Length > 0)
			line = CodeText.ReplaceWord(line, qualifier + "::" + fieldName, fieldName, false, true);

		typeName = TypeAnalysis.GetTypeName(typeText);
		// Only for static members of a known class. They may be defined again later as "T
		// Class::name = value;", and that value is moved here.
		if (typeName.Length > 0 && fieldName.Length > 0 && className.Length > 0 && (isStatic || isStaticConst))
		{
			int typeIndex = TextOps.IndexOfText(line, typeText);

			string pointerSuffix = "";
			// The one or two '*' or the '&' after the type are passed on, so a definition such as
			// "Node* Foo::head = nullptr;" still matches.
			char nextChar = CodeText.NextNonSpace(line, typeIndex + typeText.Length);
			if (nextChar == '*' || nextChar == '&')
			{
				if (TextOps.StartsWithText(line[(typeIndex + typeText.Length)..].TrimStart(), "**"))
					pointerSuffix = "**";
				else
					pointerSuffix = nextChar.ToString();
			}

			MoveOutOfClassInitializer(lines, index, className, fieldName, typeName, pointerSuffix, out var initializer);
			if (initializer.Length > 0)
			{
				// For an array field the initializer goes after the closing ']', so "int
				// table[3];" becomes "int table[3] = {1, 2, 3};".
				int arrayIndex = CodeText.IndexOfWord(line, fieldName + "[", 0, true);
				if (arrayIndex > -1)
				{
					int openBracket = line.IndexOf('[', arrayIndex);
					int closeBracket = Brackets.FindClosingBracket(line, openBracket);
					if (closeBracket > -1)
						line = line.Insert(closeBracket + 1, " = " + initializer);
				}
				else if (!line.Contains(fieldName + " =") && !line.Contains(fieldName + "="))
				{
					line = CodeText.ReplaceWord(line, fieldName + ",", fieldName + " = " + initializer + ",", false, true);
					line = CodeText.ReplaceWord(line, fieldName + ";", fieldName + " = " + initializer + ";", false, true);
				}
			}
		}
	}

	/// <summary>
	/// "struct Point origin;" declares a Point: the keyword before the type name goes, since C#
	/// names a type by its name alone. Type definitions and forward declarations ("struct Point;",
	/// "enum class Color;") keep theirs.
	/// </summary>
	public static void RemoveElaboratedTypeKeyword(ref string line)
	{
		if (!Expressions.IsVariableDeclaration(line, out _, out _))
			return;
		// The declarator ends at the first '=', '(', '{' or '['. A keyword found beyond that
		// point, such as one inside an initializer, is skipped.
		int declaratorEnd = line.Length;
		foreach (char end in new[] { '=', '(', '{', '[' })
		{
			int found = CodeText.IndexOfCode(line, end, 0);
			if (found > -1 && found < declaratorEnd)
				declaratorEnd = found;
		}
		foreach (string keyword in new[] { "struct", "class", "union", "enum" })
		{
			int index = CodeText.IndexOfWord(line, keyword, 0, true);
			if (index == -1 || index > declaratorEnd)
				continue;
			string rest = line.Substring(index + keyword.Length).TrimStart();
			// When class or struct follows the keyword, as in "enum class", the line is left
			// unchanged.
			if (rest.StartsWith("class ") || rest.StartsWith("struct "))
				return;
			// Only the first keyword found is removed, and the method returns.
			line = line.Substring(0, index) + rest;
			return;
		}
	}

	public static void RemoveUnsupportedSpecifiers(ref string line, bool addNotes)
	{
		// "inline" is always removed. "constinit" adds its note whatever addNotes says.
		line = CodeText.ReplaceWord(line, "inline ", "", false, true);
		int constinitIndex = CodeText.IndexOfWord(line, "constinit ", 0, true);
		if (constinitIndex > -1)
		{
			line = line.Remove(constinitIndex, "constinit ".Length);
			Notes.Add(NoteKind.ConstInitField);
		}

		// A "mutable" that follows the last ')' is cut; the line keeps everything up to and
		// including that parenthesis.
		if (TextOps.EndsWithText(TextOps.RemoveWhitespace(line), ")mutable"))
		{
			int end = line.LastIndexOf(')') + 1;
			line = line[..end].TrimEnd();
		}

		// The four segment keywords are removed only as whole words with a trailing space. The
		// note is added once, and only when addNotes is set.
		if (CodeText.IndexOfWord(line, "_cs", 0, true) > -1 || CodeText.IndexOfWord(line, "_ds", 0, true) > -1 || CodeText.IndexOfWord(line, "_es", 0, true) > -1 || CodeText.IndexOfWord(line, "_ss", 0, true) > -1)
		{
			line = CodeText.ReplaceWord(line, "_cs ", "", false, true);
			line = CodeText.ReplaceWord(line, "_ds ", "", false, true);
			line = CodeText.ReplaceWord(line, "_es ", "", false, true);
			line = CodeText.ReplaceWord(line, "_ss ", "", false, true);

			if (addNotes)
				Notes.Add(NoteKind.SegmentRegisterKeywordsNotSupported);
		}
	}

	public static void RemoveStorageClassSpecifiers(ref string line, bool addNotes, bool keepAuto)
	{
		// Auto is removed only when the name after it is not followed by '=' or '('. In "auto int
		// x;" the name read is "int", followed by 'x', so auto goes. In "auto x = 5;" the name "x"
		// is followed by '=', so auto stays.
		if (!keepAuto && CodeText.IndexOfWord(line, Keywords.Auto, 0, true) > -1)
		{
			int afterAuto = TextOps.IndexOfText(line, Keywords.Auto) + Keywords.Auto.Length;
			string rest = line[afterAuto..].TrimStart([' ', '*', '&']);
			string name = Identifiers.ReadIdentifier(rest, 0);
			int afterName = TextOps.IndexOfText(rest, name) + name.Length;
			char nextChar = CodeText.NextNonSpace(rest, afterName);
			if (nextChar != '=' && nextChar != '(')
			{
				line = CodeText.ReplaceWord(line, Keywords.Auto + " ", "", false, true);
				if (addNotes)
					Notes.Add(NoteKind.AutoVariables);
			}
		}

		// "huge" and "register" are removed with their trailing space, and each adds its own note
		// when addNotes is set.
		if (CodeText.IndexOfWord(line, "huge", 0, true) > -1)
		{
			line = CodeText.ReplaceWord(line, "huge ", "", false, true);
			if (addNotes)
				Notes.Add(NoteKind.HugeVariables);
		}

		if (CodeText.IndexOfWord(line, "register", 0, true) > -1)
		{
			line = CodeText.ReplaceWord(line, "register ", "", false, true);
			if (addNotes)
				Notes.Add(NoteKind.RegisterVariables);
		}
	}

	private static void AnalyzeConstness(ref string line, bool isLocal, bool isStatic, bool isStaticConst, out bool isConst, out bool isConstant, out bool isReadOnly)
	{
		isConstant = false;
		isReadOnly = false;

		// Constexpr is detected before RemoveConst runs. RemoveConst reports whether const was
		// found and whether it applies to the value, to the pointer, or neither.
		bool isConstexpr = CodeText.IndexOfWord(line, "constexpr", 0, true) > -1;
		isConst = Modifiers.RemoveConst(ref line, out var constValue, out var constPointer);

		if (isConstexpr)
		{
			line = CodeText.ReplaceWord(line, "constexpr ", "", false, true);
			int equalsIndex = CodeText.IndexOfCode(line, '=', 0);
			if (equalsIndex > -1)
			{
				// Constexpr gives a constant only when it has an initializer that does not end in
				// ')'. "constexpr int n = 4;" is constant; "constexpr int n = f(2);" is not.
				if (line[(equalsIndex + 1)..].Trim().TrimEnd([';', ' ']).EndsWith(')'))
				{
					isConstant = false;
					return;
				}
				isConstant = true;
			}
			return;
		}

		if (isConst)
		{
			// Neither position reported is treated the same as const on the value.
			bool noConstPosition = !constValue && !constPointer;
			int equalsIndex = CodeText.IndexOfCode(line, '=', 0);
			if (equalsIndex > -1)
			{
				if (Target.IsVisualBasic)
				{
					// For Visual Basic, const that applies only to the pointer leaves both flags
					// false. Members that are neither local nor static become readonly, and all
					// others become constants.
					if (!(constValue || noConstPosition))
						return;
					if (!isLocal && !(isStatic || isStaticConst))
					{
						isReadOnly = true;
						return;
					}
					isConstant = true;
				}
				else
				{
					if (constValue || noConstPosition)
					{
						if (!isLocal && !(isStatic || isStaticConst))
						{
							isReadOnly = true;
							return;
						}
						// Only the first top-level initializer is tested. For "static const int a
						// = 1, b = 2;" that is "1".
						if (TypeParser.IsConstantExpression(CodeText.SplitTopLevel(line[(equalsIndex + 1)..].Trim().TrimEnd([';', ' ']), ',', false)[0].Trim()))
							isConstant = true;
						return;
					}
					return;
				}
			}
			else if (isLocal)
				return;
			else if (isStaticConst)
				isConstant = true;
			// "const T* p" points at constant data; the field itself can still be assigned.
			else if (constPointer || !constValue)
				isReadOnly = true;
		}
	}

	private static void AddImplicitInt(ref string line)
	{
		// Supplies the int that old C++ left implicit. "const size = 10;" becomes "const int size
		// = 10;". "const int x = 1;" is unchanged, because the identifier after const, "int", is
		// not directly followed by '='.
		if (CodeText.StartsWithAt(line, 0, Keywords.Const, true, true))
		{
			string name = Identifiers.ReadIdentifier(line.TrimStart()[Keywords.Const.Length..], 0);
			if (TextOps.StartsWithText(TextOps.RemoveWhitespace(line), Keywords.Const + name + "="))
			{
				int constIndex = TextOps.IndexOfText(line, Keywords.Const);
				line = line.Insert(constIndex + Keywords.Const.Length, " int");
			}
		}
	}

	public static void RemoveParenthesesAroundName(ref string line, bool checkSymbols)
	{
		if (line.EndsWith(';'))
		{
			// Only the first '(' is examined, and its matching ')' must be followed by ';' or '=',
			// as in "int (x);".
			int openParen = line.IndexOf('(');
			if (openParen > -1)
			{
				int closeParen = Brackets.FindClosing(line, openParen);
				if (closeParen > -1)
				{
					char nextChar = CodeText.NextNonSpace(line, closeParen + 1);
					if (nextChar == ';' || nextChar == '=')
					{
						string typeText = line[..openParen].Trim();
						// A line whose type text is the current class name is left as it is.
						if (typeText == ConversionState.Current.GetCurrentClassName())
							return;

						int templateArgumentCount;
						// A templated type is looked up by its base name and argument count. A
						// count of -1 means no template, and only then can a built-in type match.
						if (typeText.EndsWith('>'))
						{
							int openAngle = Brackets.FindOpeningAngle(typeText, typeText.Length - 1);
							if (openAngle == -1)
								return;
							templateArgumentCount = TemplateArguments.Count(typeText[openAngle..]);
							typeText = typeText[..openAngle].TrimEnd();
						}
						else
							templateArgumentCount = -1;

						// && binds tighter than ||. The type must be either a built-in type with
						// no template arguments and no trailing ']', or a class that the symbol
						// table finds.
						if (templateArgumentCount == -1 && !typeText.EndsWith(']') && BuiltInTypes.GetKind(typeText) != BuiltInKind.None || SymbolTable.Current.FindClass(typeText, templateArgumentCount) != null)
						{
							string name = Brackets.GetEnclosed(line, openParen, closeParen);
							// Leading stars and a trailing array size are dropped, so only a bare
							// identifier is accepted: no '.', '::' or '->'.
							name = name.TrimStart(['*', ' ']);
							if (name.EndsWith(']'))
							{
								int openBracket = Brackets.FindOpeningBracket(name, name.Length - 1);
								if (openBracket == -1)
									return;
								name = name[..openBracket].TrimEnd();
							}

							if (name.Replace("::", ".").Replace("->", ".").IndexOf('.') == -1 && Identifiers.IsIdentifier(name))
							{
								if (!checkSymbols || (!SymbolTable.Current.IsVariable(name) && !SymbolTable.Current.IsFunction(name)))
								{
									// The ')' is removed first so that openParen still points at
									// the '('. "int(x);" becomes "intx;" and then gets a space at
									// that index, giving "int x;".
									line = line.Remove(closeParen, 1);
									line = line.Remove(openParen, 1);
									if (line[openParen] != ' ')
										line = line.Insert(openParen, " ");
								}
							}
						}
					}
				}
			}
		}
	}

	private static void MoveOutOfClassInitializer(List<string> lines, int index, string className, string fieldName, string typeName, string pointerSuffix, out string initializer)
	{
		initializer = "";
		string qualifiedName = className + "::" + fieldName;

		// Scans every later line and stops at the first definition that names Class::field.
		// Whole-line comments are skipped, and a trailing comment is put back afterwards.
		for (int lineIndex = index + 1; lineIndex < lines.Count; lineIndex++)
		{
			string candidate = lines[lineIndex].Trim();
			if (!CodeText.StartsWithAt(candidate, 0, Comments.LineCommentStart, true, true))
			{
				Comments.RemoveTrailingComment(ref candidate, out var comment);

				// Const and inline are dropped from the candidate so that it can start with the
				// bare type name.
				candidate = CodeText.ReplaceWord(candidate, "const " + typeName, typeName, false, true);
				candidate = CodeText.ReplaceWord(candidate, typeName + " const", typeName, false, true);
				candidate = CodeText.ReplaceWord(candidate, "inline ", "", false, true);
				if (CodeText.StartsWithAt(candidate, 0, typeName, false, true))
				{
					int declaratorStart = TextOps.IndexOfText(candidate, typeName) + typeName.Length;
					// When the field is a pointer, the declarators start after the same '*', "**"
					// or '&'.
					if (pointerSuffix.Length > 0 && TextOps.StartsWithText(candidate[declaratorStart..].TrimStart(), pointerSuffix))
						declaratorStart = TextOps.IndexOfText(candidate, pointerSuffix, declaratorStart) + pointerSuffix.Length;

					if (CodeText.IndexOfWord(candidate, qualifiedName, 0, true) > -1)
					{
						string declaratorText = candidate[declaratorStart..].TrimEnd([';', ' ']);

						List<string> declarators = CodeText.SplitTopLevel(declaratorText, ',', false);
						for (int declaratorIndex = 0; declaratorIndex < declarators.Count; declaratorIndex++)
						{
							string declarator = declarators[declaratorIndex].Trim();
							if (CodeText.StartsWithAt(declarator, 0, qualifiedName, false, true))
							{
								if (declarator.Length >= qualifiedName.Length)
								{
									if (declarator.Length > qualifiedName.Length)
									{
										int afterName = qualifiedName.Length;
										char nextChar = CodeText.NextNonSpace(declarator, afterName);
										// Three definition forms are read: "name[n] = init", "name
										// = init", and "name(args)".
										if (nextChar == '[')
										{
											int openBracket = declarator.IndexOf('[', afterName);
											int closeBracket = Brackets.FindClosingBracket(declarator, openBracket);
											if (closeBracket > -1 && CodeText.NextNonSpace(declarator, closeBracket + 1) == '=')
											{
												int equalsIndex = declarator.IndexOf('=', closeBracket + 1);
												initializer = declarator[(equalsIndex + 1)..].TrimStart();
											}
										}
										else if (nextChar == '=')
										{
											int equalsIndex = declarator.IndexOf('=', afterName);
											initializer = declarator[(equalsIndex + 1)..].TrimStart();
										}
										else if (nextChar == '(')
										{
											int openParen = declarator.IndexOf('(', afterName);
											string arguments = Brackets.GetEnclosed(declarator, openParen);
											if (arguments.Length > 0)
											{
												// A single argument for a built-in type is used as
												// the value, so "int Foo::n(5);" gives "5". Any
												// other case builds a constructor call with new.
												if (CodeText.SplitTopLevel(arguments, ',', false).Count == 1 && BuiltInTypes.IsBuiltIn(typeName))
													initializer = arguments;
												else
													initializer = TargetKeywords.New + " " + typeName + "(" + arguments + ")";
											}
										}
									}

									// The other declarators are joined again. "int Foo::a = 1,
									// Foo::b = 2;" for field a gives initializer "1" and leaves
									// "int Foo::b = 2;" behind.
									string remaining = "";
									bool first = true;
									for (int otherIndex = 0; otherIndex < declarators.Count; otherIndex++)
									{
										if (otherIndex != declaratorIndex)
										{
											if (first)
												first = false;
											else
												remaining += ",";
											remaining += declarators[otherIndex].Trim();
										}
									}
									candidate = TextOps.ReplaceRange(candidate, declaratorStart, declaratorText.Length, " " + remaining);
								}

								// When no declarator remains, e.g. "int ;", the whole definition
								// line is deleted.
								if (TextOps.RemoveWhitespace(candidate) == TextOps.RemoveWhitespace(typeName) + pointerSuffix + ";")
								{
									lines.RemoveAt(lineIndex);
									return;
								}

								// The line keeps its indentation and its trailing comment.
								lines[lineIndex] = CodeText.GetIndentation(lines[lineIndex]) + candidate + (comment.Length > 0 ? " " + Comments.LineCommentStart + comment : "");
								return;
							}
						}
					}
				}
			}
		}
	}

	public static bool RemoveStaticFromStaticConst(ref string line)
	{
		// Only the static keyword is removed, and only when const is also present. The result
		// tells the caller that static was removed this way.
		if (CodeText.IndexOfWord(line, Keywords.Static, 0, true) > -1 && CodeText.IndexOfWord(line, Keywords.Const, 0, true) > -1)
		{
			line = CodeText.ReplaceWord(line, Keywords.Static + " ", "", false, true);
			return true;
		}

		return false;
	}

	public static void ConvertArrayInitializer(ref string line, string dimensions, string typeName, string originalTypeName, bool isPointerArray)
	{
		int equalsIndex = CodeText.IndexOfCode(line, '=', 0);
		if (equalsIndex == -1)
			return;
		if (CodeText.NextNonSpace(line, equalsIndex + 1) != '{')
			return;
		if (dimensions.Length == 0)
			return;

		// Counts the '{' that open the list in a row, skipping spaces: "{{1,2},{3,4}}" gives 2.
		int braceDepth = 1;
		int openBrace = line.IndexOf('{', equalsIndex);
		for (int position = openBrace + 1; position < line.Length; position++)
		{
			if (line[position] == '{')
				braceDepth++;
			else if (line[position] != ' ')
				break;
		}

		// "[2][3]" contains one "][", which gives 2 dimensions. More opening braces than
		// dimensions leaves the line as it is.
		int dimensionCount = 1 + CodeText.CountOccurrences(dimensions, "][");
		if (braceDepth > dimensionCount)
			return;

		int closeBrace = Brackets.FindClosing(line, openBrace);
		if (closeBrace == -1)
			return;

		string initializer = line.Substring(openBrace, 1 + closeBrace - openBrace);

		// All inner braces are removed, which gives a flat list of values.
		string values = CodeText.ReplaceText(CodeText.ReplaceText(Brackets.GetEnclosed(line, openBrace, closeBrace), "{", "", true, true), "}", "", true, true);

		string defaultValue;
		if (isPointerArray)
			defaultValue = "null";
		else
		{
			// When the type's default is null, strings take "" and other non-pointer types take a
			// new instance.
			defaultValue = CPlusToCSharpLogic.CodeHelpers.GetDefaultValue(typeName, "", false);
			if (!isPointerArray && defaultValue == "null")
			{
				if (BuiltInTypes.GetKind(typeName) == BuiltInKind.String)
					defaultValue = "\"\"";
				else
					defaultValue = "new " + typeName + "()";
			}
		}

		List<string> elements = CodeText.SplitTopLevel(values, ',', false);
		bool isValueType = TypeAnalysis.IsValueType(typeName);
		// For element types that are not value types, a list made only of nulls is replaced by the
		// DorbevoTempNullArray call around a plain new array.
		if (Target.IsPython && defaultValue == "None" || !Target.IsPython && defaultValue == TargetKeywords.Null)
		{
			if (!isValueType)
			{
				bool allDefault = true;
				for (int elementIndex = 0; elementIndex < elements.Count; elementIndex++)
				{
					string element = elements[elementIndex].Trim();
					if (element != defaultValue)
					{
						if (!Target.IsPython || !(element == "null"))
						{
							allDefault = false;
							break;
						}
					}
				}
				if (allDefault)
				{
					line = line[..equalsIndex].TrimEnd() + " = DorbevoTempNullArray(" + TargetKeywords.New + " " + typeName + dimensions + ")";
					return;
				}
			}
		}
		else
		{
			// A list made only of the default, such as {0, 0} for a type whose default is 0,
			// becomes a plain "new T[dims]". The new array already holds those defaults.
			bool allDefault = true;
			for (int elementIndex = 0; elementIndex < elements.Count; elementIndex++)
			{
				string element = elements[elementIndex].Trim();
				if (element != defaultValue && TargetKeywords.New + " " + element != defaultValue)
				{
					allDefault = false;
					break;
				}
			}
			if (allDefault)
			{
				line = line[..equalsIndex].TrimEnd() + " = " + TargetKeywords.New + " " + typeName + dimensions;
				return;
			}
		}

		// "[2][3]" gives sizes {2, 3}. innerElementCount is the product of all sizes but the
		// first, here 3; for "[2][2][2]" it is 4.
		List<string> sizeTexts = CodeText.SplitTopLevel(dimensions.TrimStart('[').TrimEnd(']').Replace("][", ","), ',', false);

		int[] sizes = new int[dimensionCount];
		int innerElementCount = 1;
		for (int sizeIndex = 0; sizeIndex < sizeTexts.Count; sizeIndex++)
		{
			if (int.TryParse(sizeTexts[sizeIndex].Trim(), out int size))
			{
				sizes[sizeIndex] = size;
				if (sizeIndex > 0)
					innerElementCount *= size;
			}
			else if (sizeIndex == 0)
			{
				// An unnumbered first size is marked -1 when there are more dimensions.
				if (sizeTexts.Count > 1)
					sizes[sizeIndex] = -1;
				else
				{
					// A single unnumbered size, as in "int a[N] = {1, 2};", becomes a pad call on
					// the array helper that takes N and "new int[] {1, 2}". The helper is marked
					// as used. A value-type pointer array keeps its line.
					if (!(isValueType && isPointerArray))
					{
						string sizeExpression = sizeTexts[sizeIndex].Trim();

						HelperClassTracker.MarkUsed(HelperClassKind.ArrayHelper);

						string padMethodName;
						if (isPointerArray)
							padMethodName = HelperClasses.PadWithNullMethodName;
						else if (isValueType)
							padMethodName = HelperClasses.PadValueTypeArrayWithDefaultInstancesMethodName;
						else if (BuiltInTypes.GetKind(typeName) == BuiltInKind.String)
							padMethodName = HelperClasses.PadStringArrayWithDefaultInstancesMethodName;
						else
							padMethodName = HelperClasses.PadReferenceTypeArrayWithDefaultInstancesMethodName;

						line = TextOps.ReplaceRange(line, openBrace, 1 + closeBrace - openBrace, HelperClasses.ArrayHelperClassName + "." + padMethodName + "(" + sizeExpression + ", new " + typeName + "[] " + initializer + ")");
					}

					return;
				}
			}
		}

		// The list is already nested as deeply as the array, so only short innermost lists are
		// padded. For [2][2] with default 0, "{{1},{2,3}}" becomes "{{1, 0},{2,3}}".
		if (braceDepth == dimensionCount)
		{
			int lastSize = sizes[sizes.Length - 1];
			if (lastSize > -1)
			{
				string newInitializer = initializer;

				int position = -1;
				while ((position = CodeText.IndexOfCode(newInitializer, '{', position + 1)) > -1)
				{
					// A cancelled run returns with the line unchanged.
					if (AppCore.IsCancelled)
						return;

					// A '{' that is not directly followed by another '{' opens an innermost list.
					// The search goes on after it, so every such list is visited.
					if (CodeText.NextNonSpace(newInitializer, position + 1) != '{')
					{
						int closePosition = Brackets.FindClosing(newInitializer, position);
						if (closePosition > -1)
						{
							string inner = Brackets.GetEnclosed(newInitializer, position, closePosition);

							List<string> innerElements;
							if (inner.Length == 0)
								innerElements = [];
							else
								innerElements = CodeText.SplitTopLevel(inner, ',', false);

							int innerCount = innerElements.Count;
							if (innerCount < lastSize)
							{
								if (Target.IsPython)
								{
									// A Python list that holds only None or null becomes a
									// comprehension of lastSize Nones.
									bool allNone = true;
									foreach (string element in innerElements)
									{
										if (element.Trim() != "None" && element.Trim() != "null")
										{
											allNone = false;
											break;
										}
									}
									if (allNone)
										newInitializer = TextOps.ReplaceRange(newInitializer, position, 1 + closePosition - position, "[None for _ in range(" + lastSize.ToString() + ")]");
									else
									{
										string padded = inner + CodeText.Repeat(lastSize - innerCount, ", " + defaultValue);
										newInitializer = TextOps.ReplaceRange(newInitializer, position + 1, closePosition - position - 1, padded);
									}
								}
								else
								{
									// An empty list "{}" takes the defaults without a leading comma.
									string padded = (inner + CodeText.Repeat(lastSize - innerCount, ", " + defaultValue)).TrimStart(',', ' ');
									newInitializer = TextOps.ReplaceRange(newInitializer, position + 1, closePosition - position - 1, padded);
								}
							}
						}
					}
				}

				if (newInitializer != initializer)
					line = TextOps.ReplaceRange(line, openBrace, 1 + closeBrace - openBrace, newInitializer);
			}
			return;
		}

		// The flat list is cut into rows of the last size. For [2][2] with {1,2,3}, "{1, 2}" is
		// complete and "{3" is still open.
		List<string> groups = [];

		string group = "";

		bool startGroup = true;
		for (int elementIndex = 0; elementIndex < elements.Count; elementIndex++)
		{
			if (startGroup)
			{
				group = "{";
				startGroup = false;
			}
			else
				group += ", ";
			group += elements[elementIndex].Trim();

			if ((elementIndex + 1) % sizes[dimensionCount - 1] == 0)
			{
				group += "}";
				groups.Add(group);

				if (elementIndex < elements.Count - 1)
					startGroup = true;
			}
		}

		// The default is added until the count is a multiple of innerElementCount. In the example,
		// the count 3 goes to 4, ", 0}" closes "{3, 0}", and the result is "{{1, 2}, {3, 0}}".
		if (elements.Count % innerElementCount != 0)
		{
			int paddedCount = elements.Count;
			do
			{
				if (AppCore.IsCancelled)
					return;

				if (paddedCount % sizes[dimensionCount - 1] == 0)
				{
					group = "{";
					startGroup = true;
				}

				paddedCount++;

				if (!startGroup)
					group += ", ";
				else
					startGroup = false;

				group += defaultValue;

				if (paddedCount % sizes[dimensionCount - 1] == 0)
				{
					group += "}";
					groups.Add(group);
				}
			}
			while (paddedCount % innerElementCount != 0);
		}

		// Middle dimensions wrap the rows from the innermost outward, each by its own size. The
		// first size needs no group because the outer braces close it.
		for (int dimension = dimensionCount - 2; dimension > 0; dimension--)
		{
			List<string> outerGroups = [];

			string outerGroup = "";

			startGroup = true;
			for (int groupIndex = 0; groupIndex < groups.Count; groupIndex++)
			{
				if (startGroup)
				{
					outerGroup = "{";
					startGroup = false;
				}
				else
					outerGroup += ", ";

				outerGroup += groups[groupIndex];

				if ((groupIndex + 1) % sizes[dimension] == 0)
				{
					outerGroup += "}";
					outerGroups.Add(outerGroup);

					if (groupIndex < groups.Count - 1)
						startGroup = true;
				}
			}

			groups.Clear();

			for (int groupIndex = 0; groupIndex < outerGroups.Count; groupIndex++)
				groups.Add(outerGroups[groupIndex]);

			outerGroups.Clear();
		}

		string result = "{";

		for (int groupIndex = 0; groupIndex < groups.Count; groupIndex++)
		{
			if (groupIndex > 0)
				result += ", ";
			result += groups[groupIndex];
		}

		result += "}";

		// The line is rewritten only when the new list differs from the old one in more than
		// whitespace.
		if (TextOps.RemoveWhitespace(result) != TextOps.RemoveWhitespace(initializer))
			line = TextOps.ReplaceRange(line, openBrace, 1 + closeBrace - openBrace, result);
	}

	public static string ConvertDeclarator(string line, string variableName, string typeName, bool isLocal, List<string> lines, int index, TypeCategory typeCategory, string templateArguments, out string pointerPrefix, bool isStatic, bool isConst, bool isReadOnly, out bool isPointer, out bool isDoublePointer, out bool isReference, out int equalsIndex)
	{
		// The declarator is everything after the type name without the final ';', for example " *p
		// = buf".
		string declarator = line.Trim().TrimEnd(';')[typeName.Length..];
		int pointerDepth = 0;
		// Only a pointer declarator is checked for array use. pointerDepth returns how many levels
		// are used as arrays.
		bool usedAsArray = CodeText.StartsWithAt(declarator, 0, '*', true) && PointerUsage.IsUsedAsArray(variableName, lines, index, typeName, line, isLocal, out pointerDepth);

		isDoublePointer = TextOps.StartsWithText(declarator.TrimStart(), "**");
		if (isDoublePointer)
		{
			int starCount = CodeText.CountChar(declarator, '*', 0);
			// Pointer levels are removed according to the array use found. When the count of '*'
			// differs from that, a value type that is not a struct gets a note.
			declarator = TypeAnalysis.RemovePointerLevels(declarator, typeName, pointerDepth);

			if (starCount != pointerDepth && TypeAnalysis.IsValueType(typeName) && !TypeAnalysis.IsStructType(typeName))
				Notes.Add(NoteKind.NoEquivalentToPointersToValueTypes);
		}

		bool convertToArray = false;
		if (CodeText.StartsWithAt(declarator, 0, '*', true) && !TextOps.StartsWithText(TextOps.RemoveWhitespace(declarator), "**"))
		{
			bool hasBrackets;
			int assignIndex = declarator.IndexOf('=');
			if (assignIndex == -1)
				hasBrackets = declarator.IndexOf('[') > -1;
			else
				hasBrackets = declarator.LastIndexOf('[', assignIndex) > -1;

			// A single pointer that is used as an array and has no brackets before '=' loses its
			// stars and is made an array further on.
			if (!hasBrackets && usedAsArray)
			{
				pointerPrefix = "";
				isPointer = false;
				declarator = declarator.TrimStart(['*', ' ']);
				convertToArray = true;
			}
			else if (TypeAnalysis.HasPointerArithmetic(variableName, lines, index, isLocal))
			{
				pointerPrefix = "";
				isPointer = false;
				Notes.Add(NoteKind.PointerArithmeticDetectedOnVariable);
			}
			else
			{
				string withoutStars = declarator.TrimStart(['*', ' ']);
				// pointerPrefix holds the stripped text, '*' and spaces, and isPointer tells the
				// caller that a pointer remains.
				pointerPrefix = declarator[..(declarator.Length - withoutStars.Length)];
				isPointer = true;

				declarator = withoutStars;
			}
			isReference = false;
		}
		else if (CodeText.StartsWithAt(declarator, 0, '&', true))
		{
			string withoutAmpersands = declarator.TrimStart(['&', ' ']);

			pointerPrefix = "";
			isPointer = false;
			isReference = true;
			declarator = withoutAmpersands;
		}
		else
		{
			pointerPrefix = "";
			isPointer = false;
			isReference = false;
			declarator = declarator.TrimStart();
		}

		// For integral types other than SByte, and for double, float and decimal, "count = null"
		// becomes "count = 0".
		if (TextOps.EndsWithText(declarator, "= " + TargetKeywords.Null))
		{
			BuiltInKind kind = BuiltInTypes.GetKind(typeName);
			if (BuiltInTypes.IsIntegral(kind) && kind != BuiltInKind.SByte || (kind == BuiltInKind.Double || kind == BuiltInKind.Float || kind == BuiltInKind.Decimal))
				declarator = declarator[..^("= ".Length + TargetKeywords.Null.Length)] + "= 0";
		}

		// A struct built from simple arguments, "pt(1, 2)", is turned into the brace form "pt{1,
		// 2}" and gets "= " before the brace in the next step.
		if (!isPointer && declarator.EndsWith(')') && TypeAnalysis.IsStructType(typeName))
		{
			int openParen = Brackets.FindOpening(declarator, declarator.Length - 1);
			if (openParen > -1 && CodeText.IsSimpleArgumentList(Brackets.GetEnclosed(declarator, openParen, declarator.Length - 1)))
			{
				declarator = TextOps.ReplaceCharAt(declarator, openParen, '{');
				declarator = TextOps.ReplaceCharAt(declarator, declarator.Length - 1, '}');
			}
		}

		if (declarator.EndsWith('}'))
		{
			int openBrace = Brackets.FindOpening(declarator, declarator.Length - 1);
			if (openBrace > 0)
			{
				// With no '=' in the declarator, one is put before the braces: "arr[3] {}" becomes
				// "arr[3] = {}".
				if (declarator.IndexOf('=') == -1)
				{
					if (CodeText.PreviousNonSpace(declarator, openBrace - 1) != '=')
						declarator = declarator.Insert(openBrace, "= ");
				}
				else if (TextOps.EndsWithText(declarator, "{}") && CodeText.PreviousNonSpace(declarator, openBrace - 1) == ']')
				{
					int closeBracket = declarator.LastIndexOf(']', openBrace - 1);
					if (CodeText.PreviousNonSpace(declarator, closeBracket - 1) != '[')
						declarator = declarator[..openBrace].TrimEnd();
				}
			}
		}
		else if (TextOps.EndsWithText(TextOps.RemoveWhitespace(declarator), "})"))
		{
			int openParen = Brackets.FindOpening(declarator, declarator.Length - 1);
			if (openParen > 0)
			{
				int lastBrace = declarator.LastIndexOf('}');
				// A container with one type argument and a single level of braces loses those
				// braces: "v({1, 2, 3})" becomes "v(1, 2, 3)".
				if (CodeText.PreviousNonSpace(declarator, lastBrace - 1) != '}' && ContainerTypes.IsContainer(typeName) && ContainerTypes.IsSingleTypeArgument(templateArguments))
				{
					int openBrace = Brackets.FindOpening(declarator, lastBrace);
					if (openBrace > -1)
					{
						declarator = declarator.Remove(lastBrace, 1);
						declarator = declarator.Remove(openBrace, 1);
					}
				}
				else if (declarator[..openParen].IndexOf('=') == -1 && CodeText.PreviousNonSpace(declarator, openParen - 1) != '=')
				{
					declarator = declarator.Remove(declarator.Length - 1, 1);
					declarator = declarator.Remove(openParen, 1);
					declarator = declarator.Insert(openParen, "= ");
					if (declarator[openParen - 1] != ' ')
						declarator = declarator.Insert(openParen, " ");
				}
			}
		}

		equalsIndex = CodeText.IndexOfCode(declarator, '=', 0);
		// An array made from a pointer gets "[]" before '=' or at the end, and equalsIndex is read
		// again after the insertion.
		if (convertToArray)
		{
			if (equalsIndex > -1)
			{
				declarator = declarator.Insert(equalsIndex, "[] ");
				equalsIndex = CodeText.IndexOfCode(declarator, '=', 0);
			}
			else
				declarator += "[]";
		}

		// Plain copy initialization of a user class, "Foo b = a;", becomes "b = new Foo(a)" with
		// any template arguments. A class that the symbol table knows without a copy constructor
		// adds a note.
		if (!isPointer && !isReference && equalsIndex > -1 && typeCategory == TypeCategory.ClassicUserDefinedType && !SmartPointers.IsSmartPointer(typeName))
		{
			string initializer = declarator[(equalsIndex + 1)..].TrimStart().TrimEnd([';', ' ']).TrimStart('*');
			if (IsCopyFromSameType(initializer, typeName))
			{
				declarator = declarator[..equalsIndex].TrimEnd() + " = " + TargetKeywords.New + " " + typeName + templateArguments + "(" + initializer + ")";
				ClassInfo classInfo = SymbolTable.Current.FindClass(typeName);
				if (classInfo != null && !classInfo.HasCopyConstructor)
					Notes.Add(NoteKind.CopyConstructor);
			}
		}

		return declarator;
	}

	private static bool IsCopyFromSameType(string initializer, string typeName)
	{
		// True only when the option is on, the initializer is a single identifier, and that
		// variable's base type name equals typeName.
		if (Options.Current.ConvertCopyInitialization && Identifiers.IsIdentifier(initializer) && TypeParser.GetBaseTypeName(BuiltInTypes.GetVariableType(initializer, false)) == typeName)
			return true;
		return false;
	}
}
