/*
 * Scans C++ source line by line for one selected pass and records what it finds into shared
 * registries: types, forward declarations, static and instance members, enum values, operators,
 * indexers, base-class relations, inherited members, thrown exception types and global functions
 * or fields. While scanning it tracks brace depth, namespace and type nesting, access levels, enum
 * bodies, pending template headers, preprocessor branches and whether the scan is inside a method
 * body. The pass value decides which registrations run, so callers run the method once per pass
 * over the same source. The shared TypeContext.Current and TypeRegistry.Current carry state
 * between calls, and OperatorOverloadFound stays set until Reset. IsCodeSnippet is a separate
 * heuristic that decides whether source holds bare statements rather than declarations.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using CPlusTranspilerLogic.ConversionSupport;

public static class AcquireSourceInfo
{
    /// <summary>
    /// Becomes true when a non-static operator method or declaration is registered and AddOperator
    /// reports a find. The pass method only ever sets it; Reset is the only place that clears it.
    /// </summary>
    public static bool OperatorOverloadFound
    {
        get;
        private set;
    }
    /// <summary>
    /// Clears the operator flag before a new set of passes, because the pass method never resets
    /// it.
    /// </summary>
    public static void Reset()
    {
	    OperatorOverloadFound = false;
    }


    /// <summary>
    /// Walks each line once and keeps nesting state in locals, handing the actual parsing to
    /// helpers. A line is consumed early by one of the pre-checks (comments, directives, using,
    /// typedef, friend, template, forward declaration, braces, enum body, access label, function
    /// pointer, method body). Otherwise it is classified and goes through two switches: the first
    /// converts method headers, and the second applies scope effects and registrations.
    /// startInsideMethod starts at method depth 1, so the first unmatched closing brace ends the
    /// method. registerGlobals allows top-level functions and fields to become globals. A pass of
    /// None returns at once.
    /// </summary>
    public static void AcquireSourceInfoPass(string source, SourceInfoPass pass, bool startInsideMethod, bool registerGlobals, string fileName)
    {
		bool diagnosticsEnabled = DiagnosticLog.IsEnabled;
		if (pass == SourceInfoPass.None)
        {
			return;
        }
		// The start time is kept for the timing entry that the finally block writes, so early
		// returns are timed as well.
		int startTicks = Environment.TickCount;

		// lineIndex is passed by ref to several header converters, so they can move the loop past
		// lines they read themselves.
		List<string> lines = StringUtil.SplitLines(source);

		// processOnly is switched by marker lines. While it is set, anonymous unions, classes and
		// enums get a base name but are neither counted nor registered. processOnlySuspended
		// remembers a paused region, so the suspend-end marker turns it back on.
		bool processOnly = false;
		bool processOnlySuspended = false;

		bool insideMethod = startInsideMethod;
		// Counts braces opened since the current method header. A header found later resets it to
		// 0, and the following lone "{" raises it to 1.
		int methodBraceDepth;
		if (startInsideMethod)
        {
		    methodBraceDepth = 1;
        }
		else
        {
		    methodBraceDepth = 0;
        }
		// Per-call counters that give anonymous types distinct names: the first is the bare name,
		// the second gets a "2" suffix, the third a "3", and so on.
		int anonymousUnionCount = 0;
		int anonymousClassCount = 0;
		int anonymousEnumCount = 0;
        var typeBraces = new BraceCounter();
        // Name of a type or enum whose body just closed without "};". This lets the next
        // classified line be treated as a declarator of that type. Any line not classified as a
        // field declaration clears it.
        string closedTypeName = "";
        // Template parameters and header from the last template line stay pending until a type or
        // method header uses them, or a using line drops them.
        List<string> templateParameters = null;
		string templateHeader = "";
		string currentNamespace = "";
        var namespaceBraces = new BraceCounter();

        // Each #if pushes either a snapshot of the type context, when its condition is active, or
        // null. #else and #elif restore that snapshot, and #endif pops it. All branches are still
        // scanned.
        var conditionalStack = new Stack<TypeContext>();
        bool insideEnum = false;
        bool unscopedEnum = false;
        string enumName = "";

        TypeContext.Current.Initialize(true);

        var inheritance = InheritanceAccess.NotApplicable;
        // Holds one access level per open type. An access label replaces the top entry. Closing a
        // type pops its entry and restores the outer type's level.
        var accessStack = new Stack<string>();
        string currentAccess = "";

        // Cleared at the start of each call, so using-namespace entries and namespace-to-type
        // entries reflect only this scan.
        NamespaceRegistry.Clear();

		try
		{
	        // The pre-scan runs only in the Members pass, over the whole line list, before any
	        // line is processed.
	        if (pass == SourceInfoPass.Members)
				SourcePreScanner.PreScan(lines);

			for (int lineIndex = 0; lineIndex < lines.Count; lineIndex++)
			{
				// Cancellation is checked once per line. Returning here still runs the finally
				// block.
				if (AppCore.CancelRequested)
                    return;

				string line = lines[lineIndex];
				try
				{
					int endIndex = lineIndex;

					// A line that is exactly "ignore" is skipped before anything else, including
					// diagnostic logging.
					if (line == "ignore")
                        continue;

					// The raw line is published before trailing comments are stripped, so helpers
					// can see the original text. The finally block clears it.
					ConversionState.CurrentOriginalLine = line;

					if (diagnosticsEnabled)
						DiagnosticLog.LogLine(line, "AcquireSourceInfoPass(" + pass.ToString() + ")", fileName, false);

					if (String.IsNullOrWhiteSpace(line))
						continue;

					if (LineClassifier.IsIgnorableLine(line))
                        continue;

					// Marker checks happen before the comment skip, so markers written in
					// whole-line comments still take effect. The sequence Start, Suspend Start,
					// Suspend End, End gives processOnly the values true, false, true, false. A
					// marker line then falls through to the later checks.
					if (!processOnly && TextUtil.EndsWithText(line, "Dorbevo Process Only Start"))
						processOnly = true;

					else if (processOnlySuspended && TextUtil.EndsWithText(line, "Dorbevo Process Only Suspend End"))
					{
						processOnlySuspended = false;
						processOnly = true;
					}

					else if (processOnly && TextUtil.EndsWithText(line, "Dorbevo Process Only End"))
						processOnly = false;

					else if (processOnly && line.EndsWith("Dorbevo Process Only Suspend Start"))
					{
						processOnly = false;
						processOnlySuspended = true;
					}


					// Whole-line comments are dropped only after the marker checks have read them.
					if (StringUtil.StartsWithAt(line, 0, CommentHandler.LineCommentPrefix, true, true))
                        continue;


					LineState.Reset();


					// Each preprocessor line is consumed here and never classified. Only #if,
					// #else, #elif and #endif change state; #include and other directives are
					// skipped.
					if (StringUtil.StartsWithAt(line, 0, '#', true))
					{
						if (TextUtil.StartsWithText(line.TrimStart(), "#if"))
						{
							if (CodeAnalysis.IsConditionActive(lines, lineIndex + 1))
                                conditionalStack.Push(TypeContext.Current.Snapshot);
							else
							    conditionalStack.Push(null);
						}
						else if (TextUtil.StartsWithText(line.TrimStart(), "#else")  ||  TextUtil.StartsWithText(line.TrimStart(), "#elif"))
						{
							// Restoring the #if snapshot makes the alternative branch start at the
							// same nesting as the first one. For example, with "class X {" under
							// #if and "class X : B {" under #else, both headers are seen at the
							// same depth. A null entry (inactive #if) leaves the context as it is.
							if (conditionalStack.Count > 0  &&  conditionalStack.Peek() != null)
								TypeContext.RestoreSnapshot(conditionalStack);
						}
						else if (TextUtil.StartsWithText(line.TrimStart(), "#endif"))
						{
							if (conditionalStack.Count > 0)
                                conditionalStack.Pop();
						}

						continue;
					}


					string trailingComment;

					// The trailing comment is removed from the line but kept; a __property header
					// later uses it as the property comment.
					CommentHandler.StripTrailingComment(ref line, out trailingComment);

					ConversionState.CurrentLine = line;

					// A using line drops any pending template parameters. It then records a
					// using-namespace or a using std:: declaration. Only in TypesAndStaticMembers
					// can an alias be rewritten and passed on to classification; in every other
					// case the line is consumed.
					if (StringUtil.StartsWithAt(line, 0, "using ", true, true))
                    {
                        templateParameters = null;

                        if (StringUtil.StartsWithAt(line, 0, "using namespace ", true, true))
                        {
                            // For example, "using namespace std;" yields "std" once the keyword,
                            // the semicolon and the spaces are trimmed away.
                            string namespaceName = line.Trim().Substring("using namespace".Length).Trim().TrimEnd(';').TrimEnd();
                            NamespaceRegistry.AddUsingNamespace(namespaceName);
                        }
                        else if (StringUtil.StartsWithAt(line, 0, "using std::", true, true))
                            UsingDeclarations.AddUsingDeclaration(line.Trim().Substring("using".Length));

                        bool convertedAlias = false;

                        if (pass == SourceInfoPass.TypesAndStaticMembers)
                        {
                            string alias = line.Trim().Substring("using".Length).Trim().TrimEnd(';').TrimEnd();

                            convertedAlias = UsingAliasConverter.TryConvert(ref line, alias);
                        }

                        if (!convertedAlias)
                            continue;
                    }

					bool isTypedef = false;
					bool isFunctionPointerTypedef = false;

					// A typedef that ends with ';' and has no '(' (such as "typedef int Count;")
					// is skipped outright. Typedefs with parentheses go through function-pointer
					// conversion, and a successful conversion forces the FunctionPointer kind
					// later.
					if (StringUtil.StartsWithAt(line, 0, "typedef ", true, true))
					{
						if (line.IndexOf('(') == -1 && line.EndsWith(';'))
                            continue;


						isTypedef = true;

						bool convertedTypedef;

						convertedTypedef = TypedefConverter.ConvertFunctionPointerTypedef(ref line);

						isFunctionPointerTypedef = convertedTypedef;
					}

					if (line.EndsWith(';'))
					{
						// Covers "friend class X;" and two-word friends such as "friend X;", which
						// have exactly one space after trimming. "friend void f(int);" has more
						// spaces and falls through. Matching lines are recorded only in
						// TypesAndStaticMembers, but every pass consumes them.
						if (StringUtil.StartsWithAt(line, 0, "friend class", true, true) || (StringUtil.StartsWithAt(line, 0, "friend ", true, true) && StringUtil.CountOf(line.Trim(), ' ') == 1))
						{
							if (pass == SourceInfoPass.TypesAndStaticMembers)
								TypeRegistry.Current.AddFriend(line);
							continue;
						}
					}


					if (LineClassifier.IsTemplateHeader(line))
					{
						// "template<>" specializations leave the previous template header and
						// parameters untouched. Any other template line replaces both.
						if (!TextUtil.StartsWithText(TextUtil.RemoveWhitespace(line), "template<>"))
						{
							string templateRemainder;

							LineClassifier.ParseTemplateHeader(line, out templateHeader, out templateParameters, out templateRemainder);
						}

						continue;
					}


					// Forward declarations are consumed in every pass but registered only in
					// TypesAndStaticMembers.
					if (LineClassifier.IsForwardDeclaration(line))
					{
						if (pass == SourceInfoPass.TypesAndStaticMembers)
							AddForwardDeclaredType(line);

						continue;
					}

					string trimmed = line.Trim();

					string attributes = "";

					// Leading attributes are taken off the line and passed to the classifier and
					// converters. A line holding only attributes is skipped, and its attributes do
					// not carry over to the next line because the variable is declared per
					// iteration.
					if (trimmed.StartsWith('['))
					{
					    ExpressionUtility.ExtractAttributes(ref line, out attributes);

						trimmed = line.Trim();
						if (trimmed.Length == 0)
                            continue;
					}

					// The indentation is stored in a shared static so that converters called below
					// can reuse it.
					string indentation = StringUtil.GetIndentation(line);
                    StringUtil.CurrentIndentation = indentation;

					// Only a line that is exactly "{" is counted here. It raises the type and
					// namespace counters, and the method counter when inside a method.
					if (trimmed == "{")
					{
				        typeBraces.Open();
						if (insideMethod)
							methodBraceDepth++;

					    namespaceBraces.Open();

				        continue;
					}

					if (trimmed.StartsWith('}'))
					{
				        typeBraces.Close();
						if (typeBraces.Depth == 0)
						{
                            // "};" means no declarator follows the body. Any other closing line
                            // keeps the enum or type name for a possible declarator on the next
                            // line.
                            if (TextUtil.EndsWithText(line.TrimEnd(), "};"))
                                closedTypeName = "";
                            else if (insideEnum)
                                closedTypeName = enumName;
                            else
                                closedTypeName = TypeContext.Current.GetCurrentTypeName();

                            typeBraces.EndScope();

                            // Enums never entered a type context, so only a real type is exited
                            // and only a real type pops the access stack.
                            if (!insideEnum)
                            {
                                TypeContext.Current.ExitType();

								if (accessStack.Count > 0)
								{
								    accessStack.Pop();
									if (accessStack.Count > 0)
										currentAccess = accessStack.Peek();
									else
										currentAccess = "";
								}
                            }
						}

						// Enum state is cleared by every closing-brace line, whatever the brace
						// depth.
						if (insideEnum)
                        {
							insideEnum = false;
						    unscopedEnum = false;
						    enumName = "";
                        }

						// Example: a header sets the depth to 0, "{" makes it 1, an inner "{"
						// makes it 2, "}" makes it 1, and the last "}" makes it 0 and ends the
						// method.
						if (insideMethod)
						{
							methodBraceDepth--;
							if (methodBraceDepth == 0)
                                insideMethod = false;
						}

						// Namespace braces are tracked only while inside a namespace. When the
						// count returns to zero, the namespace is left and currentNamespace
						// becomes the enclosing one.
						if (TypeContext.Current.NamespaceDepth > 0)
						{
						    namespaceBraces.Close();
							if (namespaceBraces.Depth == 0)
							{
						        namespaceBraces.EndScope();
                                TypeContext.Current.ExitNamespace();
                                currentNamespace = TypeContext.Current.GetCurrentNamespace();
							}
						}

				        continue;
					}

					// In the Members pass, enum body lines become enum members. An anonymous enum
					// inside a process-only region is the exception and falls through to normal
					// handling.
					if (insideEnum  &&  pass == SourceInfoPass.Members)
					{
						if (!processOnly || !TextUtil.StartsWithText(enumName, "AnonymousEnum"))
						{
							AddEnumMembers(line, enumName, unscopedEnum);

							continue;
						}
					}


					if (LineClassifier.IsAccessSpecifier(line, out string access))
					{
						currentAccess = access;

						if (accessStack.Count > 0)
							accessStack.Pop();

						accessStack.Push(currentAccess);

						continue;
					}

					LineNormalizer.Normalize(ref line, insideMethod);

					// The body check can look ahead in lines. A line with a body is never treated
					// as a function-pointer declaration.
					bool hasBody = LineSearch.HasBody(line, lines, lineIndex);

					bool isFunctionPointer;

					if (hasBody)
						isFunctionPointer = false;
					else
						isFunctionPointer = LineClassifier.IsFunctionPointerDeclaration(line);

					// Handles function-pointer declarations outside methods. A typedef keeps its
					// name as the type; any other declaration gets a type named after it plus
					// "Delegate", qualified by the enclosing type. For example, "void (*cb)(int);"
					// inside Foo gives the type Foo.cbDelegate. Typedefs in the Members pass skip
					// this block.
					if (isFunctionPointer && !insideMethod)
					{
						if (pass == SourceInfoPass.TypesAndStaticMembers  ||  (pass == SourceInfoPass.Members && !isTypedef))
						{
					        int nameIndex;

							string functionPointerName = LineClassifier.GetFunctionPointerName(line, out nameIndex);

							if (functionPointerName.Length > 0)
							{
								string typeName;
								if (isTypedef)
								    typeName = functionPointerName;
								else
								    typeName = functionPointerName + "Delegate";

								string scopeName = TypeContext.Current.QualifiedTypeName;

								string qualifiedName;

								if (scopeName.Length > 0)
								    qualifiedName = scopeName + "." + typeName;
								else
								    qualifiedName = typeName;

								if (pass == SourceInfoPass.Members  &&  !isTypedef)
								{
									// Private and protected come from the current access label;
									// static comes from the keyword anywhere in the line.
									bool isPrivate = currentAccess == Keywords.Private;
									bool isProtected = currentAccess == Keywords.Protected;
									bool isStatic = StringUtil.IndexOfWord(line, Keywords.Static, 0, true) > -1;

									TypeRegistry.Current.AddMember(functionPointerName, isPrivate, isProtected, TypeContext.Current.GetCurrentTypeName(), qualifiedName, isStatic, false, false, TypeCategory.FunctionPointerType, false, "", 0, "", false);
								}
								else if (pass == SourceInfoPass.TypesAndStaticMembers)
									TypeRegistry.Current.AddType(typeName, qualifiedName, TypeCategory.FunctionPointerType, null);
							}


							// In the Members pass the line also goes through method-header
							// conversion. If that neither handles nor skips it, it goes through
							// the function-pointer declaration converter.
							if (pass == SourceInfoPass.Members)
							{
								var methodKind = LineKind.MethodLogic;
								MethodHeaderDefinitionSupport.ConvertMethodHeaderDeclaration(ref line, ref methodKind, false, lines, ref lineIndex, null, ref endIndex, hasBody, TypeContext.Current.GetCurrentTypeName(), closedTypeName, attributes, currentNamespace, out bool handled, out bool skipped, out string pointerReturnType, out bool pointerFlag, out bool pointerFlag2, null, out bool pointerFlag3, null);

							    if (!handled  &&  !skipped)
									MethodHeaderDefinitionSupport.ConvertFunctionPointerDeclaration(ref line, lines, ref endIndex, insideMethod, false, false, currentAccess);
							}

							continue;
						}
					}

					// Inside method bodies, only throw statements are examined (Members pass
					// only), so that thrown types are marked as exceptions. Every other body line
					// is skipped.
					if (insideMethod && !isFunctionPointer)
					{
						if (pass == SourceInfoPass.Members)
							RecordThrownType(line);

						continue;
					}

				    string currentTypeName = TypeContext.Current.GetCurrentTypeName();

				    LineKind kind;

					if (isFunctionPointer  ||  isFunctionPointerTypedef)
					    kind = LineKind.FunctionPointer;
					else
						kind = LineClassifier.ClassifyLine(line, hasBody, currentTypeName, lines, lineIndex, closedTypeName.Length > 0, attributes);

					// closedTypeName survives only when this very line is the declarator
					// classified as a field.
					if (kind != LineKind.FieldDeclaration)
                        closedTypeName = "";

					// An unrecognized line with a body outside a method is treated as entering
					// one, so its body lines are skipped by the check above.
					if (kind == LineKind.Undefined)
					{
						if (!insideMethod && LineSearch.HasBody(line, lines, lineIndex))
							insideMethod = true;

						continue;
					}

					// Set only in the Members pass. It stops the second switch from registering
					// declarations for skipped methods.
					bool skipMethod = false;

				    switch (kind)
				    {
				        // First switch: converts method-like headers. In TypesAndStaticMembers it
				        // only registers static methods on the current type, with minimum and
				        // maximum parameter counts. The second argument is false when the line
				        // contains the property keyword.
				        case LineKind.APIDeclaration:
				        case LineKind.DeclspecProperty:
				        case LineKind.StandardMethodHeader:
				        case LineKind.StandardMethodHeaderDeclaration:
				        case LineKind.ConstructorMethodHeader:
				        case LineKind.ConstructorMethodHeaderDeclaration:
						{
                            if (pass == SourceInfoPass.TypesAndStaticMembers)
							{
								if (StringUtil.IndexOfWord(line, Keywords.Static, 0, true) > -1)
								{
									var currentType = TypeRegistry.Current.CurrentType;
									if (currentType != null)
									{
									    LineClassifier.CountParameters(line, out int minParams, out int maxParams);

										currentType.AddMethod(LineClassifier.GetMethodName(line), StringUtil.IndexOfWord(line, Keywords.Property, 0, true) == -1, minParams, maxParams, false, MemberOrigin.UserCode, currentAccess == Keywords.Private, TypeContext.Current.InTemplateType);
									}
								}
							}
							else if (pass == SourceInfoPass.Members)
							{
								// When SkipPropertySetters is on, property setter headers bypass
								// conversion entirely.
								if (!ConversionOptions.SkipPropertySetters ||  StringUtil.IndexOfWord(line, Keywords.Property + " set", 0, true) <= -1)
								{
    								// Only non-abstract definitions are checked by
    								// ShouldSkipMethod. A skipped method breaks out of this
    								// switch, but the second switch still runs with skipMethod
    								// set.
    								if (!LineClassifier.IsAbstractDeclaration(line))
    								{
                                        if (kind == LineKind.DeclspecProperty || kind == LineKind.StandardMethodHeader || kind == LineKind.ConstructorMethodHeader)
                                        {
                                            skipMethod = LineClassifier.ShouldSkipMethod(line, TypeContext.Current.TypeDepth);
                                            if (skipMethod)
                                                break;
                                        }
    								}


								    bool lineConsumed;
                                    bool abort = false;

                                    string methodName;
                                    bool isDeclaration = false;

								    bool constructorFlag = false;
								    bool isDestructor = false;
								    bool isConstructor = false;
								    // A defaulted or deleted destructor is commented out, so the type gets no Dispose.
								    string compactHeader = line.Replace(" ", "").Replace("\t", "").TrimEnd(';');
								    bool isDefaultedOrDeleted = compactHeader.EndsWith("=default", StringComparison.Ordinal) || compactHeader.EndsWith("=delete", StringComparison.Ordinal);

								    try
								    {
									    // The conversion chain first rewrites old-style
									    // parameters, then runs the constructor or method
									    // converter. If the method converter neither consumed the
									    // line nor aborted, it converts a function-pointer form
									    // and then calls ConvertMethodHeader, which reports the
									    // declaration, destructor and constructor flags.
									    MethodHeaderDefinitionSupport.ConvertOldStyleParameterDeclarations(ref line, ref kind, lines, lineIndex);

										isConstructor = kind == LineKind.ConstructorMethodHeader ||  kind == LineKind.ConstructorMethodHeaderDeclaration;

									    if (isConstructor)
									    {
											MethodHeaderDefinitionSupport.ConvertConstructorDeclaration(ref line, kind, false, lines, ref lineIndex, out bool constructorResult, null, currentTypeName, currentNamespace, attributes, out bool constructorResult2, out lineConsumed, out methodName, null, out bool constructorResult3, null);
									    }
									    else
									    {
											MethodHeaderDefinitionSupport.ConvertMethodHeaderDeclaration(ref line, ref kind, false, lines, ref lineIndex, null, ref endIndex, hasBody, currentTypeName, closedTypeName, attributes, currentNamespace, out lineConsumed, out abort, out methodName, out bool headerFlag, out bool headerFlag2, null, out bool headerFlag3, null);

										if (!lineConsumed  &&  !abort)
										{
											if (LineClassifier.IsFunctionPointerDeclaration(line) && LineClassifier.TryGetFunctionPointerType(line, out string pointerType))
												MethodHeaderConverter.ConvertFunctionPointerDeclaration(ref line, ref pointerType, null, lines, lineIndex, ref endIndex, null, currentAccess);

											MethodHeaderDefinitionSupport.ConvertMethodHeader(ref line, kind, false, lines, lineIndex, currentTypeName, out abort, ref methodName, out isDeclaration, headerFlag, out bool signatureResult, out constructorFlag, out isDestructor);
										}
									}

									// Only a destructor with a real body sets the current type's
									// constructor flag from the value the header conversion
									// reported. For example, "~Foo() = default;" compacts to
									// "~Foo()=default" and is excluded.
									if (isDestructor && !isDefaultedOrDeleted)
									{
										var constructorType = TypeRegistry.Current.CurrentType;
										if (constructorType != null)
											constructorType.SetConstructorFlag(constructorFlag);
									}

									// A consumed line moves to the next line and skips the second
									// switch. An abort leaves only the first switch, so the second
									// switch still runs.
									if (lineConsumed)
										continue;

									if (abort)
										break;


								    var convertedParameters = new List<string>();

								    bool isStaticMethod = StringUtil.IndexOfKeyword(line, Keywords.Static, 0, true) > -1;

								    // Pending template parameters are handed to the context for
								    // the signature conversion and cleared afterwards. The local
								    // is nulled so that no later header reuses them.
								    TypeContext.Current.SetTemplateParameters(templateParameters);
								    templateParameters = null;

								    string headerLine = line;
								    string propertyComment = "";

								    // For a __property header with a trailing comment, the comment
								    // moves into propertyComment and "__property " is removed from
								    // line, which the second switch sees. headerLine was copied
								    // earlier and still holds the keyword.
								    if (kind == LineKind.DeclspecProperty)
								    {
										int propertyIndex = StringUtil.IndexOfWord(line, "__property ", 0, true);
										if (propertyIndex > -1 && trailingComment.Length > 0)
									    {
											propertyComment = trailingComment;
											trailingComment = "";
											line = line.Remove(propertyIndex, "__property ".Length);
									    }
								    }

								    MethodSignatureConverter.ConvertMethodHeader(ref headerLine, lines, ref lineIndex, ref endIndex, null, methodName, out bool convertResult, convertedParameters, currentTypeName, null, isDeclaration, isStaticMethod, templateHeader, out bool convertResult2, isConstructor, null, currentAccess, true, kind, null, out MethodSignature signature, out bool convertResult3, propertyComment);

									TypeContext.Current.ClearTemplateParameters();
								}
								catch
								{
								}
							}
							}

                            break;
						}
				    }

		            // Second switch: applies scope effects (method entry, type and namespace
		            // entry, enum state) in every pass, plus pass-specific registrations.
		            switch (kind)
		            {
		                case LineKind.DeclspecProperty:
		                {
		                    // Property bodies are treated like method bodies so their lines are
		                    // skipped. The method depth is not reset here.
		                    insideMethod = true;

		                    templateHeader = "";

		                    break;
		                }

		                case LineKind.StandardMethodHeader:
		                case LineKind.ConstructorMethodHeader:
		                {
                            UserTypeInfo currentType;

                            // Pure or abstract declarations are recorded on the current type and
                            // open no method body.
                            if (LineClassifier.IsAbstractDeclaration(line))
                            {
                                currentType = TypeRegistry.Current.CurrentType;
                                if (currentType != null)
                                    currentType.AddAbstractMethod(line);

                                templateHeader = "";

                                break;
                            }

                            string methodName = LineClassifier.GetMethodName(line);

                            // Destructor definitions, which start with '~' or contain "::~", leave
                            // the method state, template header and template parameters as they
                            // are.
                            if (line.IndexOf('~') > -1  &&  (StringUtil.StartsWithAt(line, 0, '~', true) || line.Contains("::~")))
							{
							}
							else
							{
								MethodHeaderDefinitionSupport.MoveNestedTypeDefinitionsAfterClass(lines, lineIndex);

								bool isStaticMethod = StringUtil.IndexOfKeyword(line, Keywords.Static, 0, true) > -1;

								// When static locals are moved out, the line list has changed. The
								// index steps back so the loop reads the same position again with
								// insideMethod false. For example, at index 40 it becomes 39, and
								// the loop increment returns it to 40.
								if (AppMemoryVariableConstraintsExtensions.MoveStaticLocalVariables(lines, lineIndex, isStaticMethod, null, methodName, currentAccess))
                                {
									insideMethod = false;
									lineIndex--;
									continue;
                                }

						        TypeContext.Current.SetTemplateParameters(templateParameters);
						        templateParameters = null;

								// The next lone "{" raises the depth to 1, and the matching "}"
								// ends the method.
								insideMethod = true;
								methodBraceDepth = 0;

	                            if (pass == SourceInfoPass.TypesAndStaticMembers)
								{
									// An "operator []" method becomes an indexer. Other non-static
									// operator methods are registered through AddOperator, which
									// may set OperatorOverloadFound. Static operators are not
									// registered here.
									int indexerPosition = TextUtil.IndexOfText(line, "operator []");
									if (indexerPosition > -1)
									{
										var indexerType = TypeRegistry.Current.CurrentType;
										if (indexerType != null)
											indexerType.AddIndexer(line, indexerPosition);
									}
									else if (!skipMethod && StringUtil.IndexOfWord(line, Keywords.Static, 0, true) == -1 && StringUtil.StartsWithAt(methodName, 0, Keywords.Operator, false, true))
									{
										currentType = TypeRegistry.Current.CurrentType;
										if (currentType != null)
										{
											currentType.AddOperator(line, out bool operatorFound);
											if (operatorFound)
                                            {
                                                OperatorOverloadFound = true;
                                            }
                                        }
									}
								}
								else if (!skipMethod && pass == SourceInfoPass.Members && methodName != "main")
								{
									// Out-of-class definitions are skipped. For example, "void
									// Foo::bar() {" has "Foo::bar" before '(' and counts as
									// qualified. "void bar() {" at file scope with registerGlobals
									// is registered as a global together with its parameter
									// counts.
									bool isQualified = false;

							        int parenIndex = line.IndexOf('(');
									if (parenIndex > -1)
									{
								        string identifier = IdentifierUtil.GetIdentifierBefore(line, parenIndex - 1);
										if (identifier.Contains("::"))
											isQualified = true;
									}

									if (!isQualified)
									{
										bool registerGlobal;

										// With GlobalsOutsideNamespacesOnly set, a function inside
										// a namespace is not a global, even at type depth 0.
										if (ConversionOptions.GlobalsOutsideNamespacesOnly)
										    registerGlobal = registerGlobals && TypeContext.Current.TypeDepth == 0 && TypeContext.Current.NamespaceDepth == 0;
										else
										    registerGlobal = registerGlobals && TypeContext.Current.TypeDepth == 0;

										if (registerGlobal && methodName.Length > 0)
										{
									        LineClassifier.CountParameters(line, out int minParams, out int maxParams);
											GlobalMemberRegistry.Register(methodName, TypeContext.Current.FullNamespace, true, maxParams, minParams);
										}


										var declaringType = TypeRegistry.Current.CurrentType;

										if (declaringType != null)
											declaringType.AddMethodDeclaration(methodName, line, currentAccess);
									}
								}


						        templateHeader = "";

						        TypeContext.Current.ClearTemplateParameters();
							}
		                    break;
		                }

		                case LineKind.StandardMethodHeaderDeclaration:
		                case LineKind.ConstructorMethodHeaderDeclaration:
		                {
							// Prototypes ending in ';' get the same operator registration or
							// method-declaration recording, except destructors, which leave the
							// method, template header and template parameter state as it is.
							if (!StringUtil.StartsWithAt(line, 0, '~', true))
							{
						        TypeContext.Current.SetTemplateParameters(templateParameters);
						        templateParameters = null;

								var methodName = LineClassifier.GetMethodName(line);

								if (pass == SourceInfoPass.TypesAndStaticMembers)
								{
									if (StringUtil.IndexOfWord(line, Keywords.Static, 0, true) == -1 && StringUtil.StartsWithAt(methodName, 0, Keywords.Operator, false, true))
									{
                                        var currentType = TypeRegistry.Current.CurrentType;
										if (currentType != null)
										{
											currentType.AddOperator(line, out bool operatorFound);
											if (operatorFound)
                                            {
                                                OperatorOverloadFound = true;
                                            }
                                        }
									}
								}
								else if (pass == SourceInfoPass.Members)
								{
                                    var currentType = TypeRegistry.Current.CurrentType;

									if (currentType != null)
										currentType.AddMethodDeclaration(methodName, line, currentAccess);
								}


						        templateHeader = "";

						        TypeContext.Current.ClearTemplateParameters();
							}

		                    break;
		                }

		                // A class defaults to private access and a struct or union to public; the
		                // default is pushed as the new type's stack entry.
		                case LineKind.ClassHeader:
		                case LineKind.StructureHeader:
		                case LineKind.UnionHeader:
		                {
						    if (kind == LineKind.ClassHeader)
						        currentAccess = "private";
						    else
						        currentAccess = "public";

						    accessStack.Push(currentAccess);

						    LineClassifier.ParseTypeHeader(line, kind, out bool isTemplateType, out bool isNestedType, out string declarationPrefix, out string typeName);

		                    if (kind != LineKind.UnionHeader)
		                        TypeHeaderConverter.ConvertTypeHeader(ref line, declarationPrefix, typeName, out bool converted);

		                    bool isHiddenAnonymous = false;
		                    if (kind == LineKind.UnionHeader)
		                    {
		                        // For example, the third anonymous union outside a process-only
		                        // region is named AnonymousStruct3. Inside such a region it is
		                        // named AnonymousStruct, but not counted or registered.
		                        if (typeName.Length == 0)
		                        {
		                            typeName = "AnonymousStruct";
		                            if (processOnly)
		                                isHiddenAnonymous = true;
		                            else
		                            {
		                                anonymousUnionCount++;
		                                if (anonymousUnionCount > 1)
		                                    typeName += anonymousUnionCount;
		                            }
		                        }
		                    }
		                    else
		                    {
		                        if (typeName.Length == 0)
		                        {
		                            typeName = "AnonymousClass";
		                            if (processOnly)
		                                isHiddenAnonymous = true;
		                            else
		                            {
		                                anonymousClassCount++;
		                                if (anonymousClassCount > 1)
		                                    typeName += anonymousClassCount;
		                            }
		                        }
		                    }

		                    List<BaseTypeInfo> baseTypes = new List<BaseTypeInfo>();
		                    // Only classes and structs have base types parsed. The inheritance
		                    // access stays in the outer variable and is later passed to member
		                    // inheritance.
		                    if (kind == LineKind.ClassHeader || kind == LineKind.StructureHeader)
		                        TypeHeaderConverter.ParseBaseTypes(ref line, kind == LineKind.StructureHeader, baseTypes, out inheritance);

						    // From here the context is inside the new type, so QualifiedTypeName
						    // below already includes it.
						    typeBraces.BeginScope();
						    TypeContext.Current.EnterType(typeName, templateParameters, ScopeKind.ClassType, isTemplateType, isNestedType, baseTypes);
						    templateParameters = null;

		                    if (kind == LineKind.ClassHeader || kind == LineKind.StructureHeader)
                            {
                                // Base relations are recorded only in TypesAndStaticMembers, and
                                // not for private inheritance.
                                if (baseTypes.Count > 0 && inheritance != InheritanceAccess.PrivateInheritance && pass == SourceInfoPass.TypesAndStaticMembers)
                                {
                                    foreach (BaseTypeInfo baseType in baseTypes)
                                    {
                                        string baseQualifiedName = baseType.QualifiedName;
                                        TypeRegistry.Current.AddBaseType(typeName, baseQualifiedName);
                                    }
                                }

                                TypeContext.Current.SetBaseTypes(baseTypes);
                            }

                            // Per pass: TypesAndStaticMembers registers the type, counts it and
                            // maps it to its namespace; Members adds "this" and one "base"
                            // pseudo-member per base; BaseClassMembers copies inherited members.
                            // Hidden anonymous types skip all three.
                            if (!isHiddenAnonymous)
		                    {
						        if (pass == SourceInfoPass.TypesAndStaticMembers)
						        {
		                            if (kind == LineKind.ClassHeader || kind == LineKind.StructureHeader)
		                                TypeRegistry.Current.AddType(typeName, TypeContext.Current.QualifiedTypeName, TypeContext.Current.CurrentTemplateParameters, TypeCategory.ClassicUserDefinedType, baseTypes);
		                            else
		                                TypeRegistry.Current.AddType(typeName, TypeContext.Current.QualifiedTypeName, TypeContext.Current.CurrentTemplateParameters, TypeCategory.ClassicUserDefinedType, null);
		                            TypeStatistics.Count(TypeCategory.ClassicUserDefinedType);

		                            NamespaceRegistry.AddType(TypeContext.Current.FullNamespace, typeName);
						        }
						        else if (pass == SourceInfoPass.Members)
						        {
		                            if (kind != LineKind.UnionHeader)
		                            {
										TypeRegistry.Current.AddMember(CSharpKeywords.This, true, false, typeName, typeName, false, true, false, TypeCategory.ClassicUserDefinedType, false, "", 0, "", false);

										foreach (BaseTypeInfo baseType in baseTypes)
											TypeRegistry.Current.AddMember(CSharpKeywords.Base, true, false, typeName, baseType.Name, false, true, false, TypeCategory.ClassicUserDefinedType, false, "", 0, "", false);
		                            }
						        }
						        else if (pass == SourceInfoPass.BaseClassMembers)
						        {
		                            if (kind == LineKind.ClassHeader || kind == LineKind.StructureHeader)
                                    {
                                        if (baseTypes != null)
                                        {
                                            foreach (BaseTypeInfo baseType in baseTypes)
                                            {
                                                AddBaseClassMembers(TypeRegistry.Current.CurrentType, baseType.Name, baseType.TemplateArity, baseType.TemplateArguments, inheritance);
                                            }
                                        }
                                    }
						        }
		                    }

		                    templateHeader = "";

							break;
						}

		                // An enum does not enter a type context, so its qualified name uses the
		                // enclosing type. For example, "enum Color" inside Foo gives Foo.Color.
		                case LineKind.EnumHeader:
		                {
                            insideEnum = true;

                            enumName = LineClassifier.GetEnumName(line);
                            bool isHiddenAnonymous = false;
                            if (enumName.Length == 0)
                            {
                                enumName = "AnonymousEnum";
                                if (processOnly)
                                    isHiddenAnonymous = true;
                                else
                                {
                                    anonymousEnumCount++;
                                    if (anonymousEnumCount > 1)
                                        enumName += anonymousEnumCount;
                                }
                            }

					        typeBraces.BeginScope();

							if (pass == SourceInfoPass.TypesAndStaticMembers && !isHiddenAnonymous)
							{
								NamespaceRegistry.AddType(TypeContext.Current.FullNamespace, enumName);
		                        string scopeName = TypeContext.Current.QualifiedTypeName;
		                        string qualifiedEnumName;
		                        if (scopeName.Length > 0)
		                            qualifiedEnumName = scopeName + "." + enumName;
		                        else
		                            qualifiedEnumName = enumName;
		                        TypeRegistry.Current.AddType(enumName, qualifiedEnumName, TypeCategory.EnumType, null);
		                        TypeStatistics.Count(TypeCategory.EnumType);


								// The four helper methods are registered with fixed parameter
								// counts: forValue and valueOf take 1, getValue and values take 0.
								if (ConversionOptions.JavaStyleEnumHelpers)
								{
									var enumType = TypeRegistry.Current.CurrentType;

									if (enumType != null)
									{
										enumType.AddMethod("forValue", true, 1, 1, false, MemberOrigin.UserCode, false, false);
										enumType.AddMethod("getValue", true, 0, 0, false, MemberOrigin.UserCode, false, false);
										enumType.AddMethod("values", true, 0, 0, false, MemberOrigin.UserCode, false, false);
										enumType.AddMethod("valueOf", true, 1, 1, false, MemberOrigin.UserCode, false, false);
									}
								}
							}

                            // Any enum header without "enum class" or "enum struct" is unscoped,
                            // so its members are also recorded in the unscoped registry.
                            if (StringUtil.IndexOfKeyword(line, Keywords.Enum + " " + Keywords.Class, 0, true) == -1 && StringUtil.IndexOfKeyword(line, Keywords.Enum + " " + Keywords.Struct, 0, true) == -1)
		                        unscopedEnum = true;

		                    break;
		                }

		                case LineKind.NamespaceStatement:
		                {
		                    currentNamespace = LineClassifier.GetNamespaceName(line);

		                    TypeContext.Current.EnterNamespace(currentNamespace);

		                    namespaceBraces.BeginScope();
		                    // For example, a nested namespace whose full name reads "a::b" is
		                    // added as "a.b", unless the namespace mode is None or the name is
		                    // empty.
		                    if (currentNamespace.Length > 0 && NamespaceOptions.Mode != NamespaceMode.None)
		                    {
		                        string namespaceName = TypeContext.Current.FullNamespace.Replace("::", ".");

		                        NamespaceOptions.AddNamespace(namespaceName);
		                    }

		                    break;
		                }

		                case LineKind.FieldDeclaration:
		                {
		                    // Field declarations are converted in the Members and
		                    // FieldInitializers passes; extern declarations are skipped.
		                    if ((pass == SourceInfoPass.Members || pass == SourceInfoPass.FieldInitializers) && StringUtil.IndexOfKeyword(line, Keywords.Extern, 0, true) <= -1)
		                    {
		                        CSharpBuilder.ConvertMemberDeclaration(ref line, lines, lineIndex, ref endIndex, currentTypeName, closedTypeName, out string fieldName, currentAccess, pass, out string fieldNamespace);

                                closedTypeName = "";

		                        if (pass == SourceInfoPass.Members)
		                        {
									bool registerGlobal;
									if (ConversionOptions.GlobalsOutsideNamespacesOnly)
									    registerGlobal = registerGlobals && TypeContext.Current.TypeDepth == 0 && TypeContext.Current.NamespaceDepth == 0;
									else
									    registerGlobal = registerGlobals && TypeContext.Current.TypeDepth == 0;

									// A field that names an explicit namespace is registered as a
									// global even when the global rules would not allow it, and it
									// is filed under that namespace.
									if (!registerGlobal && fieldNamespace.Length > 0)
										registerGlobal = true;

									if (registerGlobal && fieldName.Length > 0)
		                            {
		                                if (fieldNamespace.Length > 0)
                                            GlobalMemberRegistry.Register(fieldName, fieldNamespace, false, -1, -1);
                                        else
                                            GlobalMemberRegistry.Register(fieldName, TypeContext.Current.FullNamespace, false, -1, -1);
		                            }
		                        }
		                    }

		                    break;
		                }
		            }
				}
				catch
				{
                }
			}
		}
		finally
		{
			// Runs on normal completion, cancellation and exceptions alike, so the published
			// original line never outlives the scan.
			ConversionState.CurrentOriginalLine = "";

			if (diagnosticsEnabled)
				DiagnosticLog.LogTiming(fileName, Environment.TickCount - startTicks, "ASIP");
		}
	}

    /// <summary>
    /// "class" wins when both words appear. Lines with neither word, or with no name, add nothing.
    /// For example, "class Bar;" inside Foo registers Bar as Foo.Bar.
    /// </summary>
    private static void AddForwardDeclaredType(string line)
    {
		bool hasClass = StringUtil.IndexOfWord(line, Keywords.Class, 0, true) > -1;
		bool hasStruct = StringUtil.IndexOfWord(line, Keywords.Struct, 0, true) > -1;

		if (hasClass || hasStruct)
		{
			string keyword;
            if (hasClass)
			    keyword = Keywords.Class;
            else
                keyword = Keywords.Struct;

			string name = LineClassifier.GetForwardDeclaredName(line, keyword);
			if (name.Length == 0)
				return;

			string scopeName = TypeContext.Current.QualifiedTypeName;

			string qualifiedName;

			if (scopeName.Length > 0)
				qualifiedName = scopeName + "." + name;
			else
				qualifiedName = name;

			TypeRegistry.Current.AddType(name, qualifiedName, TypeCategory.ClassicUserDefinedType, null);
		}
	}

	/// <summary>
	/// Splits one enum body line at top-level commas, so a line can hold several members. Each
	/// piece keeps only its leading identifier. For example, "Red = 1, Green," gives Red and Green,
	/// and the empty piece after the last comma is skipped.
	/// </summary>
	private static void AddEnumMembers(string line, string enumName, bool unscopedEnum)
    {
		if (!String.IsNullOrWhiteSpace(line))
		{
			string scopeName = TypeContext.Current.QualifiedTypeName;

			List<string> members = StringUtil.SplitTopLevel(line, ',', false);

			for (int index = 0; index < members.Count; index++)
			{
				string member = members[index].Trim();

				if (member.Length == 0)
					continue;

				// Attributes in front of an enum member are stripped so that the identifier is
				// read from the member's actual name.
				if (member.StartsWith('['))
					LorriVik_Inc.ExpressionUtility.ExtractAttributes(ref member, out _);

				string memberName = IdentifierUtil.GetIdentifierAt(member, 0);

				if (unscopedEnum)
					UnscopedEnumRegistry.Add(enumName, memberName, scopeName);

				string qualifiedEnumName;
				if (TypeContext.Current.QualifiedTypeName.Length > 0)
					qualifiedEnumName = scopeName + "." + enumName;
				else
					qualifiedEnumName = enumName;

				TypeRegistry.Current.AddEnumMember(memberName, enumName, qualifiedEnumName);
			}
		}
	}

	/// <summary>
	/// Handles "throw X(...)" and "throw new X(...)". A name that passes the identifier check is
	/// looked up with its template argument count and marked as an exception type. For example, if
	/// the name is read as E, "throw E&lt;int, char&gt;(x);" has rest "&lt;int, char&gt;(x);" and
	/// arity 2.
	/// </summary>
	private static void RecordThrownType(string line)
    {
		if (StringUtil.StartsWithAt(line, 0, "throw ", true, true))
		{
			string typeName;

			if (StringUtil.StartsWithAt(line, 0, "throw " + CSharpKeywords.New + " ", true, true))
				typeName = IdentifierUtil.GetTypeNameAt(line.TrimStart().Substring("throw new ".Length), 0);
			else
				typeName = IdentifierUtil.GetTypeNameAt(line.TrimStart().Substring("throw ".Length), 0);

			if (typeName.Length > 0 && IdentifierUtil.IsValidIdentifier(typeName))
			{
				int templateArgumentCount = 0;

				// The position is taken from the first whole-word occurrence of the name, and the
				// text after it is checked for template arguments.
				int afterName = StringUtil.IndexOfWord(line, typeName, 0, true) + typeName.Length;
				if (afterName < line.Length)
				{
					string rest = line.Substring(afterName).Trim();
					if (rest.StartsWith('<'))
					{
						int closeIndex = BracketMatcher.FindClosingAngleBracket(rest, 0);
						if (closeIndex > 0)
							templateArgumentCount = TemplateUtil.CountTemplateArguments(rest.Substring(0, closeIndex + 1));
					}
				}

				var thrownType = TypeRegistry.Current.LookupType(typeName, templateArgumentCount);
				if (thrownType != null)
					thrownType.MarkAsException();
			}
		}
	}

    /// <summary>
    /// Finds the base type by name and template arity, records it on the derived type and copies
    /// its members, mapping explicit template arguments onto the base's template parameters. It
    /// then recurses into the base's own bases with the same derived type, no template arguments
    /// and the same inheritance access, so indirect bases feed members directly into the derived
    /// type. An unknown base, a null derived type or a base whose simple name equals the derived
    /// type's name adds nothing.
    /// </summary>
    private static void AddBaseClassMembers(UserTypeInfo derivedType, string baseName, int templateArity, string templateArguments, InheritanceAccess inheritance)
    {
		if (derivedType == null)
			return;

		UserTypeInfo baseType = TypeRegistry.Current.FindType(baseName, templateArity);
		if (baseType == null)
		    return;

		string simpleName = CodeAnalysis.GetSimpleTypeName(baseName);

		if (derivedType.Name == simpleName)
		    return;

		IReadOnlyList<string> arguments;
		IReadOnlyList<string> parameters;

		if (templateArguments.Length > 0)
		{
		    parameters = baseType.TemplateParameters;
			arguments = TemplateUtil.SplitTemplateArguments(templateArguments);
		}
		else
		{
		    parameters = null;
			arguments = null;
		}

		derivedType.AddBaseType(baseType);

		TypeRegistry.Current.InheritMembers(baseType.FullName, parameters, arguments, derivedType.Name, derivedType.TemplateArity, TypeContext.Current.OuterTypeName, TypeContext.Current.FullNamespace, inheritance);

		if (baseType.BaseTypes != null)
		{
			foreach (BaseTypeInfo nested in baseType.BaseTypes)
			{
				// Cancellation is checked before each indirect base, which stops the recursion
				// early.
				if (AppCore.CancelRequested)
					return;

				AddBaseClassMembers(derivedType, nested.Name, nested.TemplateArity, "", inheritance);
			}
		}
	}

	/// <summary>
	/// Returns on the first line that decides the question and returns true if no line does, so
	/// empty source counts as a snippet. Declaration-like evidence gives false; statement-like
	/// evidence gives true.
	/// </summary>
	public static bool IsCodeSnippet(string source)
    {
	    List<string> lines = StringUtil.SplitLines(source);
		for (int index = 0; index < lines.Count; index++)
		{
		    string line = lines[index].Trim();

		    // Lines of at most one character, such as lone braces, carry no evidence.
		    if (line.Length <= 1)
		        continue;

		    if (line[0] == '#')
			{
				if (TextUtil.StartsWithText(line, "#include"))
					return false;
				continue;
			}

		    if (line[0] == '[')
                return false;

			if (LineClassifier.IsTemplateHeader(line))
			    return false;

			if (TextUtil.StartsWithText(line, CommentHandler.LineCommentPrefix))
			    continue;

			// Class access labels point to declarations. Executable statements are checked
			// afterwards and decide for a snippet.
			if (ContainsAccessLabel(line))
			    return false;

			if (LineClassifier.IsExecutableStatement(line))
			    return true;

			CommentHandler.StripTrailingComment(ref line, out _);

			bool hasBody = LineSearch.HasBody(line, lines, index);

			// Without a body, a return statement or console output means statements; a
			// function-pointer declaration or a using line means declarations.
			if (!hasBody)
			{
				if (TextUtil.StartsWithText(line, Keywords.Return + " "))
					return true;

			    if (LineClassifier.IsFunctionPointerDeclaration(line))
                    return false;

				if (TextUtil.StartsWithText(line, "using"))
					return false;

				if (TextUtil.StartsWithText(line, "std::cout") || TextUtil.StartsWithText(line, "cout"))
					return true;
			}

			var kind = LineClassifier.ClassifyLine(line, hasBody, "", lines, index, false, "");

			if (!hasBody)
			{
				// A call such as "foo(x, y);" can be classified as a prototype. If no parameter
				// piece ("x;", "y;") reads as a variable declaration, it is taken as a call and
				// the result is true. "int f(int a);" has a declaration parameter and gives false.
				// "f();" has no parameters and falls through to the kind check.
				if (kind == LineKind.StandardMethodHeaderDeclaration || kind == LineKind.ConstructorMethodHeaderDeclaration)
				{
					if (TextUtil.EndsWithText(line, ");"))
					{
						int openParen = BracketMatcher.FindOpeningParenthesis(line, line.LastIndexOf(')'));
						if (openParen > -1)
						{
							string parameters = BracketMatcher.GetParenthesisContent(line, openParen);
							if (parameters.Length > 0)
							{
								List<string> parameterList = StringUtil.SplitTopLevel(parameters, ',', false);

								for (int parameterIndex = 0; parameterIndex < parameterList.Count; parameterIndex++)
								{
									bool isDeclaration, hasInitializer;
									if (CodeAnalysis.IsVariableDeclaration(parameterList[parameterIndex].Trim() + ";", out isDeclaration, out hasInitializer))
										return false;
								}

	                            return true;
							}
						}
					}
				}
			}

			// Static fields give false. An assignment ('=' not followed by '=') whose target
			// contains "::" is an out-of-class definition and also gives false, as in "int
			// Foo::count = 0;". For an indexed target such as "a[i] = 3;" the name before '[' is
			// used. Other fields decide nothing.
			if (kind == LineKind.FieldDeclaration)
			{
				if (StringUtil.IndexOfWord(line, Keywords.Static, 0, true) > -1)
			        return false;

				int assignIndex = line.IndexOf('=');
				if (assignIndex > -1 && (assignIndex + 1 >= line.Length || line[assignIndex + 1] != '='))
				{
					string assignedName;
					if (StringUtil.CharBefore(line, assignIndex - 1) == ']')
					{
						int bracketIndex = line.LastIndexOf(']', assignIndex - 1);
						int openBracket = BracketMatcher.FindOpeningBracket(line, bracketIndex);
						if (openBracket > -1)
							assignedName = IdentifierUtil.GetIdentifierBefore(line.Substring(0, openBracket), -1);
						else
							return true;
					}
					else
						assignedName = IdentifierUtil.GetIdentifierBefore(line.Substring(0, assignIndex), -1);

					if (assignedName.Contains("::"))
				        return false;
				}


				continue;
			}

			// Any other recognized declaration kind gives false.
			if (kind != LineKind.Undefined)
				return false;
		}

		return true;
    }

    /// <summary>
    /// Needs a colon first, then looks for "public:", "private:" or "protected:" as whole words.
    /// </summary>
    private static bool ContainsAccessLabel(string line)
    {
        if (line.IndexOf(':') == -1)
            return false;

        if (StringUtil.IndexOfWord(line, Keywords.Public + ":", 0, true) > -1 || StringUtil.IndexOfWord(line, Keywords.Private + ":", 0, true) > -1 || StringUtil.IndexOfWord(line, Keywords.Protected + ":", 0, true) > -1)
            return true;

        return false;
    }
}
