/*
 * Converts one C++ variable declaration into C# text, for locals through ConvertLocalDeclaration
 * and for class fields through ConvertMemberDeclaration. Each entry point first strips and records
 * storage keywords through DeclarationConverter, then looks up the type's category in
 * ConversionSession.Current. It then hands the statement to the private ConvertDeclarator, which
 * rebuilds it from its indentation, type and template arguments and reports pointer, reference,
 * array and string flags. The callers use those flags to rewrite pointers and references, add
 * default values, prefix const, static or readonly, register the variable in the shared session
 * and convert brace array initializers. The statement is rewritten in place through its ref
 * parameter, and both paths normally end with InitializerLayout.Format.
 */
using System;
using System.Collections.Generic;

namespace CPlusToCSharpLogic
{
    /// <summary>
    /// Holds no state of its own; everything that outlives a call goes through
    /// ConversionSession.Current, ConversionCommenter and the ref parameters.
    /// </summary>
    internal static class CSharpBuilder
    {
        /// <summary>
        /// Rewrites a local declaration in place and returns the declared name, which is empty when
        /// no type could be read. addDefaultInitializer controls whether a missing initializer is
        /// filled with the type's default value, and its negation is passed to ConvertPointer.
        /// scopeDepth is stored with the local so that it is registered against the right block.
        /// </summary>
        public static void ConvertLocalDeclaration(ref string statement, List<string> variableNames, int lineIndex, ref int position, bool addDefaultInitializer, int scopeDepth, out string variableName)
        {
            bool hadStatic, hadConst, hadVolatile;
            // Storage keywords are taken off here and reported only through the three flags, so
            // the declarator sees a bare "type name" text; const is put back near the end and
            // static is handled by ConvertStaticStorage after the rebuild.
            DeclarationConverter.PrepareLocalDeclaration(ref statement, out hadStatic, out hadConst, out hadVolatile);
            // The match is at position 0 and includes the trailing space, so "auto x" matches
            // while a type such as "autoPtr x" does not. The flag is kept so the real type can
            // later be inferred from the initializer.
            bool startsWithAuto = StringHelper.StartsWithText(statement, 0, LanguageKeywords.Auto + " ", true, true);
            if (startsWithAuto)
            {
                statement = StringHelper.ReplaceWholeWord(statement, LanguageKeywords.Auto, LanguageKeywords.Var, false, true);
            }
            string declaredType;
            bool typeIsConverted;
            declaredType = TypeHelper.ExtractTypeName(statement, out typeIsConverted);
            // Without a type the method gives up, leaving the statement only as changed by
            // preparation and the auto replacement, and registers nothing.
            if (declaredType.Length == 0)
            {
                variableName = "";
                return;
            }
            string remainder;
            variableName = TypeHelper.ExtractVariableName(statement, declaredType, out remainder);
            string typeName;
            // An already converted type is used as it stands and the statement text is left alone;
            // only unconverted types are mapped and written back into the statement.
            if (typeIsConverted)
            {
                typeName = declaredType;
            }
            else
            {
                typeName = TypeHelper.ConvertTypeName(declaredType);
                // The declarator is read after the type's length, so the statement must start with the converted type.
                statement = TypeHelper.ReplaceLeadingType(statement, declaredType, typeName);
            }
            // Template arguments are taken from the statement by the declarator conversion, as for members.
            typeName = TypeHelper.WithoutTemplateArguments(typeName);

            // The category is looked up by the name without template arguments, e.g. "List" rather
            // than "List<int>".
            TypeCategory dataType = ConversionSession.Current.GetDataType(typeName);
            bool isPointer, isMultiplePointer, isReference, isArray, isString, isStringPointer, isStringArray;
            string typeArguments, arrayRank;
            int arraySize;
            // Locals pass false for isStatic because local static storage is converted separately
            // below, and false for isMember; the returned arraySize is not used on this path.
            ConvertDeclarator(ref statement, variableName, typeName, variableNames, lineIndex, ref position, out isPointer, out isMultiplePointer, out isReference, out isArray, out isString, out isStringPointer, out isStringArray, dataType, out typeArguments, hadConst, false, hadVolatile, out arrayRank, out arraySize, false);
            // Runs after ConvertDeclarator because that call replaces the statement with rebuilt
            // text, which is what ConvertStaticStorage must work on.
            if (hadStatic)
            {
                StorageHelper.ConvertStaticStorage(ref statement);
            }
            bool constWithStringValue;
            // Pointer and reference rewriting, registration and array initializer conversion all
            // need both a name and a type; otherwise only the volatile note, const handling and
            // formatting below apply.
            if (variableName.Length != 0 && typeName.Length != 0)
            {
                if (isReference)
                {
                    // The initializer is everything after the first '=', with leading whitespace
                    // and trailing ';' and spaces removed; for "int & r = total;" it is "total",
                    // and with no '=' it is empty.
                    int equalsPos = statement.IndexOf('=');
                    string initializer;
                    if (equalsPos > -1)
                    {
                        initializer = statement.Substring(equalsPos + 1).TrimStart().TrimEnd(';', ' ');
                    }
                    else
                    {
                        initializer = "";
                    }
                    PointerAndReferenceConverter.ConvertReference(ref statement, variableName, typeName, initializer);
                }
                else
                {
                    if (isPointer)
                    {
                        // String-ness is passed as one flag combining char arrays and char
                        // pointers; the last argument is true only when no default initializer is
                        // wanted.
                        PointerAndReferenceConverter.ConvertPointer(ref statement, variableName, typeName, isString | isStringPointer, isStringArray, isArray, arrayRank, variableNames, lineIndex, !addDefaultInitializer);
                    }
                    else
                    {
                        string defaultValue;
                        // A default is added only when requested, no '=' exists outside literals
                        // and TryGetDefaultValue supplies one; if it returned "0", "int n;" would
                        // become "int n = 0;". Pointers and references never reach this branch.
                        if (addDefaultInitializer && StringHelper.IndexOfOutsideLiterals(statement, '=', 0) == -1 && TypeHelper.TryGetDefaultValue(typeName, typeArguments, isArray, isReference, isPointer, false, out defaultValue))
                        {
                            statement = statement.TrimEnd(';', ' ') + " = " + defaultValue + ";";
                        }
                    }
                }
                // For auto declarations the session records the type inferred from the initializer
                // instead of "var". If there is no '=' or the expression cannot be parsed, the
                // local is not registered at all. The inferred rank replaces arrayRank so the
                // array step below uses it.
                if (startsWithAuto)
                {
                    int equalsPos = statement.IndexOf('=');
                    string inferredType, inferredTypeArguments, inferredArrayRank;
                    if (equalsPos > -1 && TypeResolver.TryParseTypeExpression(statement.Substring(equalsPos + 1).TrimStart().TrimEnd(';', ' '), out inferredType, out inferredTypeArguments, out inferredArrayRank, false, false))
                    {
                        dataType = ConversionSession.Current.GetDataType(inferredType);
                        ConversionSession.Current.AddLocalVariable(variableName, inferredType, scopeDepth, isPointer, isReference, dataType, isString | isStringPointer, inferredArrayRank, inferredTypeArguments, hadConst);
                        arrayRank = inferredArrayRank;
                    }
                }
                else
                {
                    // Registered with the template-free type name and its template arguments
                    // stored separately.
                    ConversionSession.Current.AddLocalVariable(variableName, typeName, scopeDepth, isPointer, isReference, dataType, isString | isStringPointer, arrayRank, typeArguments, hadConst);
                }
                // Brace initializers are converted only for arrays. The condition reads as A || (B
                // && C), because && binds tighter than ||: either the first non-blank character
                // after '=' is '{', or the text after '=' starts with "new " and has a '{' outside
                // literals.
                if (arrayRank.Length > 0)
                {
                    int equalsPos = statement.IndexOf('=');
                    if (equalsPos > -1)
                    {
                        if (StringHelper.NextNonWhitespaceChar(statement, equalsPos + 1) == '{' || StringHelper.StartsWithText(statement, equalsPos + 1, "new ", true, true) && StringHelper.IndexOfOutsideLiterals(statement, '{', equalsPos + 1) > -1)
                        {
                            // The first '{' after '=' is taken as the initializer's opening brace;
                            // an unmatched brace leaves the statement unchanged.
                            int openBracePos = statement.IndexOf('{', equalsPos + 1);
                            int closeBracePos = BraceMatcher.FindMatchingClose(statement, openBracePos);
                            if (closeBracePos > -1)
                            {
                                // Rank is one more than the number of "][" pairs, so "[]" gives 1
                                // and "[][]" gives 2. closeBracePos is passed by ref because the
                                // conversion may change the text's length.
                                int rank = 1 + StringHelper.CountOccurrences(arrayRank, "][");
                                ArrayInitializerConverter.Convert(ref statement, typeName, ConversionKind.ArrayType, rank, isPointer | isMultiplePointer, openBracePos, ref closeBracePos);
                            }
                        }
                    }
                }
            }
            if (hadVolatile)
            {
                // Volatile has no C# counterpart, so the keyword is simply dropped and a note is
                // recorded once for this statement.
                ConversionCommenter.AddNote(ConversionNote.NoEquivalentToVolatileVariables);
            }
            // A char array converted to a string and given a literal (with or without a space
            // after '=') is made const even when the C++ source had no const.
            constWithStringValue = isString && (TextHelper.IndexOf(statement, "= \"") > -1 || TextHelper.IndexOf(statement, "=\"") > -1);
            if (hadConst | constWithStringValue)
            {
                // const goes after the leading whitespace, so "    int x = 1;" becomes "    const
                // int x = 1;".
                statement = StringHelper.GetLeadingWhitespace(statement) + LanguageKeywords.Const + " " + statement.Trim();
            }
            // Layout formatting runs last, after every textual rewrite of the statement.
            statement = InitializerLayout.Format(statement);
        }

        /// <summary>
        /// Rewrites a field declaration in place. context selects the pass: Members registers the
        /// field in the session, FieldInitializers may move instance initializers into the class's
        /// field initializer list, and None adds default values, may move initializers into
        /// constructors and may turn public fields into auto-properties. access is compared with
        /// the private and protected keywords and with the literal "public".
        /// </summary>
        public static void ConvertMemberDeclaration(ref string statement, List<string> variableNames, int lineIndex, ref int position, string className, string scopeName, out string variableName, string access, ConversionPass context, out string declaredTypeName)
        {
            // Recorded up front because splitting off the initializer below drops the trailing
            // ';', which is then put back only if the original statement had one.
            bool endsWithSemicolon = statement.EndsWith(';');
            string typeName;
            bool isStatic, convertStaticStorage, isConst, isReadonly, skipDeclaration, hadVolatile;
            // Preparation extracts the name, converted and declared type names and the modifier
            // flags. When it sets skipDeclaration the method returns at once, with the statement
            // as preparation left it and nothing registered.
            DeclarationConverter.PrepareFieldDeclaration(ref statement, className, scopeName, variableNames, lineIndex, out variableName, out typeName, out declaredTypeName, out isStatic, out convertStaticStorage, out isConst, out isReadonly, out skipDeclaration, out hadVolatile);
            if (skipDeclaration)
            {
                return;
            }

            TypeCategory dataType = ConversionSession.Current.GetDataType(typeName);
            bool isPointer, isMultiplePointer, isReference, isArray, isString, isStringPointer, isStringArray;
            string typeArguments, arrayRank;
            int arraySize;
            // Const and readonly fields are both passed to the declarator as const; isMember is
            // true here, unlike for locals.
            ConvertDeclarator(ref statement, variableName, typeName, variableNames, lineIndex, ref position, out isPointer, out isMultiplePointer, out isReference, out isArray, out isString, out isStringPointer, out isStringArray, dataType, out typeArguments, isConst | isReadonly, isStatic, hadVolatile, out arrayRank, out arraySize, true);
            // Static storage conversion is decided by preparation separately from isStatic, which
            // controls the static keyword added below.
            if (convertStaticStorage)
            {
                StorageHelper.ConvertStaticStorage(ref statement);
            }
            if (hadVolatile)
            {
                ConversionCommenter.AddNote(ConversionNote.NoEquivalentToVolatileVariables);
            }
            bool constWithStringValue = isString && (TextHelper.IndexOf(statement, "= \"") > -1 || TextHelper.IndexOf(statement, "=\"") > -1);
            // A string field with a literal becomes const, and readonly is cleared because C# does
            // not allow const and readonly together.
            if (constWithStringValue)
            {
                isReadonly = false;
            }
            // Modifiers are prefixed one at a time, so the last one added ends up first: a static
            // readonly "int x;" becomes "static int x;" and then "readonly static int x;". static
            // is skipped for const fields because a C# const is already static and cannot also be
            // marked static.
            if (isConst | constWithStringValue)
            {
                statement = StringHelper.GetLeadingWhitespace(statement) + LanguageKeywords.Const + " " + statement.Trim();
            }
            if (isStatic && !(isConst | constWithStringValue))
            {
                statement = StringHelper.GetLeadingWhitespace(statement) + LanguageKeywords.Static + " " + statement.Trim();
            }
            if (isReadonly)
            {
                statement = StringHelper.GetLeadingWhitespace(statement) + LanguageKeywords.Readonly + " " + statement.Trim();
            }
            if (variableName.Length != 0 && typeName.Length != 0)
            {
                ClassInfo currentClass;
                if (isReference)
                {
                    // Member references have no initializer available here, so an empty one is
                    // passed.
                    PointerAndReferenceConverter.ConvertReference(ref statement, variableName, typeName, "");
                }
                else
                {
                    if (isPointer)
                    {
                        // Members always pass true as the last ConvertPointer argument, as locals
                        // do when no default initializer is wanted.
                        PointerAndReferenceConverter.ConvertPointer(ref statement, variableName, typeName, isString | isStringPointer, isStringArray, isArray, arrayRank, variableNames, lineIndex, true);
                    }
                    else
                    {
                        // Default values are added only in the None pass, and only when no '='
                        // exists outside literals.
                        if (context == ConversionPass.None && StringHelper.IndexOfOutsideLiterals(statement, '=', 0) == -1 && TypeHelper.TryGetDefaultValue(typeName, typeArguments, isArray, isReference, isPointer, false, out string defaultValue))
                        {
                            statement = statement.TrimEnd(';', ' ') + " = " + defaultValue + ";";
                        }
                    }
                }
                currentClass = ConversionSession.Current.CurrentClass;
                // Only instance fields of a named class get their initializer inspected; static
                // fields keep theirs inline.
                if (!isStatic && className.Length > 0)
                {
                    if (context == ConversionPass.FieldInitializers || context == ConversionPass.None)
                    {
                        int equalsPos = statement.IndexOf('=');
                        if (equalsPos > -1)
                        {
                            // The statement is cut back to the bare declaration; the initializer
                            // is put back below unless it is moved into the class.
                            string initializer = statement.Substring(equalsPos + 1).TrimStart().TrimEnd(';', ' ');
                            statement = statement.Substring(0, equalsPos).TrimEnd();
                            bool initializerMoved = false;
                            // The flag starts true when the initializer mentions nullptr or null
                            // as a whole word. Otherwise it becomes true when any known member or
                            // function name appears as a word, unless the initializer also
                            // contains "new " followed by that same name. For example "m_count +
                            // 1" counts when m_count is a member, while "new Widget" does not
                            // count for a function named Widget.
                            bool referencesMembers = StringHelper.IndexOfWord(initializer, LanguageKeywords.Nullptr, 0, true) > -1 || StringHelper.IndexOfWord(initializer, LanguageKeywords.Null, 0, true) > -1;
                            if (!referencesMembers)
                            {
                                IReadOnlyList<string> memberNames = ConversionSession.Current.GetMemberNames();
                                // Either name list may be null, in which case it is simply not
                                // checked.
                                if (memberNames != null)
                                {
                                    foreach (string memberName in memberNames)
                                    {
                                        if (StringHelper.IndexOfWord(initializer, memberName, 0, true) > -1 && StringHelper.IndexOfWord(initializer, LanguageKeywords.New + " " + memberName, 0, true) == -1)
                                        {
                                            referencesMembers = true;
                                            break;
                                        }
                                    }
                                }
                                if (!referencesMembers)
                                {
                                    IReadOnlyList<string> functionNames = ConversionSession.Current.GetFunctionNames();
                                    if (functionNames != null)
                                    {
                                        foreach (string functionName in functionNames)
                                        {
                                            if (StringHelper.IndexOfWord(initializer, functionName, 0, true) > -1 && StringHelper.IndexOfWord(initializer, LanguageKeywords.New + " " + functionName, 0, true) == -1)
                                            {
                                                referencesMembers = true;
                                                break;
                                            }
                                        }
                                    }
                                }
                            }
                            // A flagged initializer is moved only when there is a current class.
                            // In the FieldInitializers pass the assignment "name = initializer;"
                            // is always appended; in the None pass TryAddConstructorInitializer
                            // may refuse it, and the initializer then stays inline.
                            if (referencesMembers && currentClass != null)
                            {
                                string assignment = variableName + " = " + initializer + ";";
                                if (context == ConversionPass.FieldInitializers)
                                {
                                    currentClass.AddFieldInitializer(assignment);
                                    initializerMoved = true;
                                }
                                else
                                {
                                    if (context == ConversionPass.None)
                                    {
                                        if (currentClass.TryAddConstructorInitializer(assignment))
                                            initializerMoved = true;
                                    }
                                }
                            }
                            if (!initializerMoved)
                            {
                                statement = statement + " = " + initializer;
                            }
                            // Restores the semicolon lost when the initializer was cut off or
                            // moved.
                            if (endsWithSemicolon && !statement.EndsWith(';'))
                                statement = statement + ";";
                        }
                    }
                }
                // The Members pass only records the field; every other pass instead refreshes the
                // variable's kind and converts brace array initializers.
                if (context == ConversionPass.Members)
                {
                    bool isPrivate = access == LanguageKeywords.Private;
                    bool isProtected = !isPrivate && access == LanguageKeywords.Protected;
                    // Members record arraySize 0 for strings because their char-array size no
                    // longer applies.
                    // Recorded as locals are: the converted type without its template arguments,
                    // which go separately ("List" and "<int>" for std::vector<int>), so the
                    // member's values are read as the container's.
                    string memberTypeName = typeName;
                    string memberTypeArguments = typeArguments;
                    // The arguments are split off the type text only when the declarator returned
                    // none and the type name itself ends in a template list whose '<' is not the
                    // first character; for "Foo<int>" the arguments become "<int>".
                    int templateStart = typeName.IndexOf('<');
                    if (memberTypeArguments.Length == 0 && templateStart > 0 && typeName.EndsWith('>'))
                    {
                        memberTypeArguments = typeName.Substring(templateStart);
                        memberTypeName = TypeHelper.WithoutTemplateArguments(TypeHelper.ConvertTypeName(typeName));
                    }
                    ConversionSession.Current.AddMemberVariable(variableName, isPrivate, isProtected, className, memberTypeName, isStatic, isPointer, isReference, dataType, isString | isStringPointer, arrayRank, isString ? 0 : arraySize, memberTypeArguments, isConst);
                    if (isStatic && currentClass != null)
                    {
                        // Static fields are additionally registered with the class, marked as user
                        // code and with their private flag.
                        currentClass.RegisterStaticMember(variableName, false, CodeLocation.UserCode, isPrivate);
                    }
                }
                else
                {
                    string existingType;
                    VariableKind kind;
                    // When the session already knows the variable and its kind is not Unknown,
                    // that kind is written back through SetVariableKind.
                    if (ConversionSession.Current.TryGetVariable(variableName, out existingType, out kind))
                    {
                        if (kind != VariableKind.Unknown)
                        {
                            ConversionSession.Current.SetVariableKind(variableName, kind);
                        }
                    }
                    // Same array initializer conversion as for locals, applied to fields outside
                    // the Members pass.
                    if (arrayRank.Length > 0)
                    {
                        int equalsPos = statement.IndexOf('=');
                        if (equalsPos > -1)
                        {
                            if (StringHelper.NextNonWhitespaceChar(statement, equalsPos + 1) == '{' || StringHelper.StartsWithText(statement, equalsPos + 1, "new ", true, true) && StringHelper.IndexOfOutsideLiterals(statement, '{', equalsPos + 1) > -1)
                            {
                                int openBracePos = statement.IndexOf('{', equalsPos + 1);
                                int closeBracePos = BraceMatcher.FindMatchingClose(statement, openBracePos);
                                if (closeBracePos > -1)
                                {
                                    int rank = 1 + StringHelper.CountOccurrences(arrayRank, "][");
                                    ArrayInitializerConverter.Convert(ref statement, typeName, ConversionKind.ArrayType, rank, isPointer | isMultiplePointer, openBracePos, ref closeBracePos);
                                }
                            }
                        }
                    }
                }
                // check for properties (do last after all other processing)
                if (context == ConversionPass.None && Options.Conversion.UseAutoProperties && !(isConst | constWithStringValue) && !isReadonly && access == "public")
                {
                    // Reached only in the None pass with auto-properties enabled, for public
                    // fields that are neither const nor readonly. Without '=' the field becomes a
                    // property and the method returns at once, so that case skips
                    // InitializerLayout.Format. For example "int X;" becomes "int X { get; set;
                    // }".
                    int equalsPos = statement.IndexOf('=');
                    if (equalsPos == -1)
                    {
                        statement = statement.TrimEnd(';', ' ') + " { get; set; }";
                        return;
                    }
                    // The initializer follows the accessors, so "int X = 5;" becomes "int X { get;
                    // set; } = 5;".
                    string initializerPart = statement.Substring(equalsPos);
                    statement = statement.Substring(0, equalsPos).TrimEnd() + " { get; set; } " + initializerPart;
                }
            }
            statement = InitializerLayout.Format(statement);
        }

        /// <summary>
        /// Rebuilds the statement as indentation, type, template arguments, any pointer, reference
        /// or rank suffix and the declarator, and reports what kind of variable it is. It handles
        /// two shapes: constructor-style declarators such as "w(a, b)", which become "w = new T(a,
        /// b)", and all others, where char arrays and char pointers turn into strings and array
        /// declarations may get a default allocation. arraySize is set only for a single bracketed
        /// dimension.
        /// </summary>
        private static void ConvertDeclarator(ref string statement, string variableName, string typeName, List<string> lines, int lineIndex, ref int position, out bool isPointer, out bool isMultiplePointer, out bool isReference, out bool isArray, out bool isString, out bool isStringPointer, out bool isStringArray, TypeCategory dataType, out string typeArguments, bool isConst, bool isStatic, bool isVolatile, out string arrayRank, out int arraySize, bool isMember)
        {
            isString = false;
            isStringPointer = false;
            isStringArray = false;
            arraySize = 0;
            bool endsWithSemicolon = statement.EndsWith(';');
            // The indentation is saved now because the statement is replaced wholesale once the
            // declarator has been read.
            string indentation = StringHelper.GetLeadingWhitespace(statement);
            // Template arguments are removed from the statement first, so the declarator code
            // works on the bare type, and typeArguments can be appended wherever the type is
            // written out.
            DeclarationConverter.ExtractTemplateArguments(ref statement, typeName, out typeArguments);
            // Runs before the declarator is read so that ConvertDeclarator sees this statement
            // after any splitting; position is passed on by reference.
            DeclarationConverter.SplitMultipleDeclarators(ref statement, typeName, typeArguments, isStatic, isConst, isVolatile, lines, ref position);

            string declarator, pointerSuffix;
            int assignmentPos;

            // assignmentPos is an index into the returned declarator text, not into the statement,
            // or -1 when there is no '='.
            declarator = DeclarationConverter.ConvertDeclarator(statement, variableName, typeName, !isMember, lines, lineIndex, dataType, typeArguments, out pointerSuffix, isConst, isStatic, isVolatile, out isPointer, out isMultiplePointer, out isReference, out assignmentPos);
            // Every branch below appends to this prefix; for example four spaces, "List" and
            // "<int>" give "    List<int>".
            statement = indentation + typeName + typeArguments;
            // True when the first token after '=' is the declared type itself, as in "p = Point(1,
            // 2)" for type Point; such declarations are treated like constructor calls.
            bool initializesSameType = assignmentPos > -1 && TokenHelper.GetTokenAt(declarator.Substring(assignmentPos + 1), 0).Trim() == typeName;
            string dimensions;
            // "x = Foo<int>" becomes "x = Foo<int>()" when the text between '=' and the matching
            // '<' is the type name, so it takes the constructor path below.
            if (initializesSameType && declarator.EndsWith('>'))
            {
                int openAnglePos = BraceMatcher.FindMatchingOpen(declarator, declarator.Length - 1);
                if (openAnglePos > -1 && declarator.Substring(assignmentPos + 1, openAnglePos - assignmentPos - 1).Trim() == typeName)
                {
                    declarator += "()";
                }
            }
            // In the condition, | binds tighter than &&, so it reads: an opening parenthesis
            // exists, its match is the last character, and either there is no '=' or the
            // initializer is the same type.
            if (declarator.EndsWith(')'))
            {
                int openParenPos = declarator.IndexOf('(');
                if (openParenPos > -1 && BraceMatcher.FindMatchingClose(declarator, openParenPos) == declarator.Length - 1 && assignmentPos == -1 | initializesSameType)
                {
                    // Bracket dimensions are moved out of the declarator before the parenthesis
                    // position is looked up again, since removing them shifts it.
                    ArraySuffixHelper.ExtractArrayDimensions(ref declarator, out dimensions, out arrayRank);
                    openParenPos = declarator.IndexOf('(');
                    if (openParenPos > -1)
                    {
                        string arguments = BraceMatcher.GetInnerText(declarator, openParenPos);
                        // The suffix written between type and name follows the same order of
                        // precedence as elsewhere: rank, then pointer suffix (with no extra space
                        // if it already contains one), then " &", then a plain space.
                        if (arrayRank.Length > 0)
                        {
                            statement = statement + pointerSuffix + arrayRank + " ";
                        }
                        else if (isPointer)
                        {
                            if (pointerSuffix.IndexOf(' ') > -1)
                            {
                                statement = statement + pointerSuffix;
                            }
                            else
                            {
                                statement = statement + pointerSuffix + " ";
                            }
                        }
                        else if (isReference)
                        {
                            statement = statement + " &";
                        }
                        else
                        {
                            statement = statement + " ";
                        }
                        List<string> argumentList;
                        // An empty argument list leaves argumentList null; the later checks rely
                        // on testing arguments.Length first or on the null check.
                        if (arguments.Length > 0)
                        {
                            argumentList = StringHelper.SplitTopLevel(arguments, ',', false);
                        }
                        else
                        {
                            argumentList = null;
                        }
                        bool handled = false;
                        if (dimensions.Length == 0)
                        {
                            // Primitive and alias types with no dimensions and at most one
                            // argument become plain assignments: "int n(5)" yields "int n = 5" and
                            // "int n()" yields "int n = 0".
                            if (TypeResolver.IsPrimitiveType(typeName) || ConversionSession.Current.IsTypeAlias(typeName))
                            {
                                if (arguments.Length == 0 || argumentList.Count == 1)
                                {
                                    handled = true;
                                    if (arguments.Length == 0)
                                    {
                                        statement = statement + variableName + " = 0";
                                    }
                                    else
                                    {
                                        statement = statement + variableName + " = " + arguments;
                                    }
                                }
                            }
                        }
                        if (!handled && argumentList != null)
                        {
                            // A three-argument string constructor whose first argument is untyped,
                            // a string or a char becomes a char-array constructor: "string s(buf,
                            // 0, 4)" gives "string s = new string(buf.ToCharArray(), 0, 4)".
                            if (typeName == "string" && argumentList.Count == 3)
                            {
                                string firstArgumentType = TypeResolver.GetExpressionType(argumentList[0].Trim(), false);
                                if (firstArgumentType.Length == 0 || firstArgumentType == "string" || firstArgumentType == TypeHelper.CharTypeName)
                                {
                                    handled = true;
                                    string stringArguments = argumentList[0].Trim() + ".ToCharArray(), " + argumentList[1].Trim() + ", " + argumentList[2].Trim();
                                    statement = statement + variableName + " = " + LanguageKeywords.New + " " + typeName + dimensions + "(" + stringArguments + ")";
                                }
                            }
                            else
                            {
                                // "var x(expr)" becomes "var x = expr", since there is no named
                                // type to construct.
                                if (typeName == LanguageKeywords.Var && argumentList.Count == 1)
                                {
                                    handled = true;
                                    statement = statement + variableName + " = " + arguments;
                                }
                            }
                        }
                        if (!handled)
                        {
                            // When the single argument is itself a construction of the same type
                            // whose parentheses wrap a brace list, the outer call is unwrapped.
                            // Whitespace is ignored for the match, so the search for '(' starts at
                            // the combined length as a lower bound. For "Point p(Point({1, 2}))"
                            // the arguments "Point({1, 2})" shrink to "{1, 2}", giving "Point p =
                            // new Point({1, 2})".
                            if (TextHelper.StartsWith(TextHelper.RemoveWhitespace(arguments), TextHelper.RemoveWhitespace(typeName + typeArguments + dimensions) + "("))
                            {
                                int argumentsParenPos = arguments.IndexOf('(', typeName.Length + typeArguments.Length + dimensions.Length);
                                if (StringHelper.NextNonWhitespaceChar(arguments, argumentsParenPos + 1) == '{')
                                {
                                    int argumentsCloseParenPos = BraceMatcher.FindMatchingClose(arguments, argumentsParenPos);
                                    if (argumentsCloseParenPos > -1 && argumentsCloseParenPos == arguments.Length - 1)
                                    {
                                        arguments = BraceMatcher.GetInnerText(arguments, argumentsParenPos, argumentsCloseParenPos);
                                    }
                                }
                            }
                            // The general case: "Widget w(a, b)" becomes "Widget w = new Widget(a,
                            // b)", with any template arguments and dimensions kept on the type.
                            statement = statement + variableName + " = " + LanguageKeywords.New + " " + typeName + typeArguments + dimensions + "(" + arguments + ")";
                        }
                    }
                    else if (arrayRank.Length > 0)
                    {
                        // Reached when the parenthesis vanished with the extracted dimensions; the
                        // declarator is appended as it is, after the same suffix choice as above.
                        statement = statement + pointerSuffix + arrayRank + " " + declarator.Trim();
                    }
                    else if (isPointer)
                    {
                        if (pointerSuffix.IndexOf(' ') > -1)
                        {
                            statement = statement + pointerSuffix + declarator.Trim();
                        }
                        else
                        {
                            statement = statement + pointerSuffix + " " + declarator.Trim();
                        }
                    }
                    else if (isReference)
                    {
                        statement = statement + " &" + declarator.Trim();
                    }
                    else
                    {
                        statement = statement + " " + declarator.Trim();
                    }
                }
                else
                {
                    // Declarators that end in ')' but fail the constructor test, such as "x =
                    // f(y)", are appended unchanged apart from their extracted dimensions.
                    ArraySuffixHelper.ExtractArrayDimensions(ref declarator, out dimensions, out arrayRank);
                    if (arrayRank.Length > 0)
                    {
                        statement = statement + pointerSuffix + arrayRank + " " + declarator.Trim();
                    }
                    else if (isPointer)
                    {
                        if (pointerSuffix.IndexOf(' ') > -1)
                        {
                            statement = statement + pointerSuffix + declarator.Trim();
                        }
                        else
                        {
                            statement = statement + pointerSuffix + " " + declarator.Trim();
                        }
                    }
                    else if (isReference)
                    {
                        statement = statement + " &" + declarator.Trim();
                    }
                    else
                    {
                        statement = statement + " " + declarator.Trim();
                    }
                }
            }
            else
            {
                // From here on the declarator does not end in ')': its dimensions and rank are
                // split off before the string and array cases are decided.
                ArraySuffixHelper.ExtractArrayDimensions(ref declarator, out dimensions, out arrayRank);
                // Only a single dimension sets arraySize: "[10]" gives 10, while "[3][4]" leaves
                // it 0.
                if (dimensions.Length > 0 && !dimensions.Contains("]["))
                {
                    arraySize = NumberHelper.ToInteger(BraceMatcher.GetInnerText(dimensions, 0, dimensions.Length - 1));
                }
                // A pointer with a rank but no explicit dimensions loses its pointer suffix, and
                // its "new" expression is normalised: "new int * [n]" becomes "new int*[n]" and
                // then "new int[n]", so an array of pointers is allocated as an array of the
                // element type.
                if (isPointer && dimensions.Length == 0 && arrayRank.Length > 0)
                {
                    pointerSuffix = "";
                    if (assignmentPos > -1)
                    {
                        declarator = StringHelper.ReplaceText(declarator, typeName + " *[", typeName + "*[", false, true);
                        declarator = StringHelper.ReplaceText(declarator, typeName + " * [", typeName + "*[", false, true);
                        declarator = StringHelper.ReplaceText(declarator, typeName + "* [", typeName + "*[", false, true);
                        declarator = StringHelper.ReplaceText(declarator, LanguageKeywords.New + " " + typeName + "*[", LanguageKeywords.New + " " + typeName + "[", false, true);
                    }
                }
                // Controls whether a default allocation is appended at the end; a branch below
                // sets it when it supplies its own initializer.
                bool hasAssignment;
                if (assignmentPos > -1)
                {
                    hasAssignment = true;
                }
                else
                {
                    hasAssignment = false;
                }
                string stringArrayRank = "";
                string charArrayDimensions = "";

                if (arrayRank.Length == 0)
                {
                    // A char pointer without brackets is marked as a string pointer, so its type
                    // is written as string.
                    if (TypeHelper.IsCharType(typeName))
                    {
                        if (isPointer)
                        {
                            isStringPointer = true;
                        }
                    }
                }
                else
                {
                    // The test reads (pointer and char type) or (not a pointer and char-array
                    // type), since && binds tighter than ||. The branches below are tried in
                    // order, and the first whose initializer shape matches decides.
                    if (isPointer && TypeHelper.IsCharType(typeName) || !isPointer && TypeHelper.IsCharArrayType(typeName))
                    {
                        // A brace list of string literals makes a string array of rank one, for
                        // pointers or for non-pointer arrays whose rank is not "[]" alone, e.g.
                        // "char names[3][8] = {\"a\"}".
                        if ((isPointer || arrayRank != "[]") && TextHelper.IndexOf(TextHelper.RemoveWhitespace(declarator), "={\"") > -1)
                        {
                            isStringArray = true;
                            stringArrayRank = "[]";
                        }
                        else if (TextHelper.IndexOf(TextHelper.RemoveWhitespace(declarator), "={'") > -1)
                        {
                            assignmentPos = StringHelper.IndexOfOutsideLiterals(declarator, '=', 0);
                            int openBracePos = declarator.IndexOf('{', assignmentPos);
                            int closeBracePos = BraceMatcher.FindMatchingClose(declarator, openBracePos);
                            if (closeBracePos > -1)
                            {
                                string elements = BraceMatcher.GetInnerTextRaw(declarator, openBracePos, closeBracePos);
                                if (TextHelper.EndsWith(elements.TrimEnd(), "'\\0'"))
                                {
                                    int quotePairPos = -1;
                                    int quoteCount = 0;
                                    int previousPos = 0;
                                    // Each "','" is checked against the running count of quotes
                                    // before it, and a space is inserted when that count is odd so
                                    // the comma split keeps separators and quoted commas apart.
                                    // For example "'h','i','\0'" becomes "'h', 'i', '\0'".
                                    while ((quotePairPos = TextHelper.IndexOf(elements, "','", quotePairPos + 1)) > -1)
                                    {
                                        quoteCount += StringHelper.CountChar(elements.Substring(previousPos, quotePairPos - previousPos), '\'');
                                        // require an even number of quotes on a sublist
                                        if (quoteCount % 2 != 0)
                                        {
                                            elements = elements.Insert(quotePairPos + 2, " ");
                                        }
                                        previousPos = quotePairPos;
                                    }
                                    List<string> characters = StringHelper.SplitTopLevel(elements, ',', false);
                                    string stringLiteral = "\"";
                                    // Each element loses its first and last character (its
                                    // quotes), so escapes such as \n are kept as written.
                                    // Collection stops at '\0' or 0, so "'h', 'i', '\0'" yields
                                    // "hi".
                                    for (int k = 0; k < characters.Count; k++)
                                    {
                                        if (characters[k].Trim() == "'\\0'" || characters[k].Trim() == "0")
                                            break;
                                        stringLiteral += characters[k].Trim().Substring(1, characters[k].Trim().Length - 2);
                                    }
                                    stringLiteral += "\"";
                                    declarator = TextHelper.ReplaceRange(declarator, openBracePos, 1 + closeBracePos - openBracePos, stringLiteral);
                                    isString = true;
                                }
                            }
                        }
                        else if (TextHelper.IndexOf(TextHelper.RemoveWhitespace(declarator), "=\"") > -1)
                        {
                            isString = true;
                        }
                        else if (TextHelper.IndexOf(TextHelper.RemoveWhitespace(declarator), "={") > -1)
                        {
                            // Only a brace list that closes at the very end of the declarator is
                            // handled here. "{}" becomes the empty literal, and a brace-wrapped
                            // literal such as "{\"abc\"}" is unwrapped to "\"abc\"".
                            int openBracePos = declarator.IndexOf('{', 0);
                            int closeBracePos = BraceMatcher.FindMatchingClose(declarator, openBracePos);
                            if (closeBracePos > -1 && closeBracePos == declarator.Length - 1)
                            {
                                string innerText = BraceMatcher.GetInnerText(declarator, openBracePos, closeBracePos);
                                if (innerText.Length == 0)
                                {
                                    isString = true;
                                    declarator = StringHelper.ReplaceText(declarator, "{}", "\"\"", false, true);
                                }
                                else if (StringHelper.IsStringLiteral(innerText))
                                {
                                    isString = true;
                                    declarator = declarator.Substring(0, openBracePos) + innerText;
                                }
                                else
                                {
                                    string compactInnerText = TextHelper.RemoveWhitespace(innerText);
                                    // Rows of string lists become a jagged array: each row that
                                    // starts with '{' is prefixed with "new string[] ", and the
                                    // loop stops at the first row that does not.
                                    if (TextHelper.StartsWith(compactInnerText, "{\""))
                                    {
                                        isStringArray = true;
                                        stringArrayRank = "[][]";
                                        List<string> rows = StringHelper.SplitTopLevel(innerText, ',', false);
                                        if (rows.Count > 0)
                                        {
                                            string jaggedInitializer = "{ ";
                                            for (int r = 0; r < rows.Count; r++)
                                            {
                                                if (r > 0)
                                                {
                                                    jaggedInitializer += ", ";
                                                }
                                                string row = rows[r].Trim();
                                                if (!row.StartsWith('{'))
                                                {
                                                    break;
                                                }
                                                jaggedInitializer = jaggedInitializer + "new string[] " + row;
                                            }
                                            jaggedInitializer += " }";
                                            declarator = TextHelper.ReplaceRange(declarator, openBracePos, 1 + closeBracePos - openBracePos, jaggedInitializer);
                                        }
                                    }
                                    else if (TextHelper.StartsWith(compactInnerText, "{{\""))
                                    {
                                        // Three levels of nesting only set the rank; the
                                        // initializer text is left as written.
                                        isStringArray = true;
                                        stringArrayRank = "[][][]";
                                    }
                                }
                            }
                        }
                        else if (isPointer)
                        {
                            isStringArray = true;
                            int rank = 1 + StringHelper.CountOccurrences(arrayRank, "][");
                            if (rank == 1)
                            {
                                stringArrayRank = "[]";
                            }
                            else
                            {
                                stringArrayRank = "[" + StringHelper.Repeat(rank - 1, "][") + "]";
                            }
                        }
                        else if (1 + StringHelper.CountOccurrences(arrayRank, "][") <= 1)
                        {
                            bool canUseStringInitializer = true;
                            if (declarator.EndsWith('}'))
                            {
                                int openPos = BraceMatcher.FindMatchingOpen(declarator, declarator.Length - 1);
                                if (openPos > -1 && !TextHelper.EndsWith(BraceMatcher.GetInnerText(declarator, openPos, declarator.Length - 1).TrimEnd(), "'\\0'"))
                                    canUseStringInitializer = false;
                            }
                            if (canUseStringInitializer)
                            {
                                isString = true;
                                if (declarator.IndexOf('=') == -1 && dimensions.Length > 0)
                                    charArrayDimensions = dimensions;
                            }
                        }
                        // Once a char array has become a string, its rank and dimensions are
                        // cleared, so isArray ends up false and no array allocation is appended.
                        if (isString)
                        {
                            arrayRank = "";
                            dimensions = "";
                        }
                    }
                }
                if (isString | isStringPointer)
                {
                    // The char type name is replaced as a whole word in the rebuilt type, so a
                    // type name merely containing it is left alone.
                    statement = StringHelper.ReplaceWholeWord(statement, TypeHelper.CharTypeName, "string", false, true);
                    DeclarationConverter.FixEmptyStringInitializer(ref declarator);
                    statement = statement + " " + declarator.Trim();
                }
                else
                {
                    if (isStringArray)
                    {
                        // The element rank is folded into the type name here, e.g. "string[]", so
                        // arrayRank is not appended again for string arrays.
                        statement = StringHelper.ReplaceWholeWord(statement, TypeHelper.CharTypeName, "string" + stringArrayRank, false, true);
                        statement = statement + " " + declarator.Trim();
                    }
                    else
                    {
                        if (arrayRank.Length > 0)
                        {
                            // "={}" becomes an allocation with the declared dimensions, so "int
                            // a[5] = {}" yields "a = new int[5]"; any other brace list goes
                            // through ConvertArrayInitializer.
                            if (TextHelper.IndexOf(TextHelper.RemoveWhitespace(declarator), "={") > -1)
                            {
                                if (TextHelper.EndsWith(TextHelper.RemoveWhitespace(declarator), "={}"))
                                {
                                    int lastEqualsPos = declarator.LastIndexOf('=');
                                    declarator = declarator.Substring(0, lastEqualsPos).TrimEnd() + " = new " + typeName + dimensions;
                                }
                                else
                                {
                                    DeclarationConverter.ConvertArrayInitializer(ref declarator, dimensions, typeName, typeArguments, isPointer);
                                }
                            }
                            else
                            {
                                // A one-rank pointer array without an initializer gets "{ null }",
                                // which is then converted; hasAssignment is set so no second
                                // default is appended.
                                if (isPointer && declarator.IndexOf('=') == -1 && StringHelper.CountOccurrences(arrayRank, "][") == 0)
                                {
                                    declarator += " = { null }";
                                    hasAssignment = true;
                                    DeclarationConverter.ConvertArrayInitializer(ref declarator, dimensions, typeName, typeArguments, isPointer);
                                }
                            }
                            // The rank is not written after var, since an implicitly typed C#
                            // local cannot carry brackets.
                            if (typeName == LanguageKeywords.Var)
                            {
                                statement = statement + " " + declarator.Trim();
                            }
                            else
                            {
                                statement = statement + arrayRank + " " + declarator.Trim();
                            }
                        }
                        else
                        {
                            if (isPointer)
                            {
                                if (pointerSuffix.IndexOf(' ') > -1)
                                {
                                    statement = statement + pointerSuffix + declarator.Trim();
                                }
                                else
                                {
                                    statement = statement + pointerSuffix + " " + declarator.Trim();
                                }
                            }
                            else
                            {
                                if (isReference)
                                {
                                    statement = statement + " &" + declarator.Trim();
                                }
                                else
                                {
                                    statement = statement + " " + declarator.Trim();
                                }
                            }
                        }
                    }
                }
                // Declarations without any initializer get a default allocation: string arrays use
                // "new string" plus the dimensions, and single-dimension arrays use "new T[n]".
                if (!hasAssignment)
                {
                    if (charArrayDimensions.Length > 0)
                    {
                        statement = statement + " = new string(new char" + charArrayDimensions + ")";
                    }
                    else
                    {
                        if (dimensions.Length > 0)
                        {
                            if (isString | isStringPointer | isStringArray)
                            {
                                statement = statement + " = " + LanguageKeywords.New + " string" + dimensions;
                            }
                            else
                            {
                                // Two dimensions with an integer first size of at most 3 become a
                                // jagged literal: "int grid[2][5];" gets "= { new int[5], new
                                // int[5] }".
                                if (dimensions.StartsWith('[') && dimensions.Contains("][") && BraceMatcher.FindMatchingSquareBracket(dimensions, 0) > -1)
                                {
                                    IReadOnlyList<string> dimensionList = ArrayDimensionParser.GetDimensions(dimensions);
                                    if (dimensionList.Count == 2 && NumberHelper.IsInteger(dimensionList[0]) && NumberHelper.ToInteger(dimensionList[0]) <= 3)
                                    {
                                        string jaggedArrayInitializer = "{ ";
                                        for (int count = NumberHelper.ToInteger(dimensionList[0]), n = 1; n <= count; n++)
                                        {
                                            if (n > 1)
                                            {
                                                jaggedArrayInitializer += ", ";
                                            }
                                            jaggedArrayInitializer = jaggedArrayInitializer + "new " + typeName + typeArguments + "[" + dimensionList[1] + "]";
                                        }
                                        jaggedArrayInitializer += " }";
                                        statement = statement + " = " + jaggedArrayInitializer;
                                    }
                                    else
                                    {
                                        // Other multi-dimensional arrays call a generated helper
                                        // with the dimensions as arguments, e.g. "[10][20]" gives
                                        // a call ending "(10, 20)". Register records the type,
                                        // template arguments and dimensions for that helper.
                                        string helperCall = RectangularArrayHelper.ClassName + "." + RectangularArrayHelper.GetMethodName(typeName) + typeArguments + "(";
                                        for (int d = 1; d <= dimensionList.Count; d++)
                                        {
                                            if (d > 1)
                                            {
                                                helperCall += ", ";
                                            }
                                            helperCall += dimensionList[d - 1];
                                        }
                                        helperCall += ")";
                                        RectangularArrayHelper.Register(typeName, typeArguments, dimensionList);
                                        statement = statement + " = " + helperCall;
                                    }
                                }
                                else
                                {
                                    statement = statement + " = " + LanguageKeywords.New + " " + typeName + typeArguments + dimensions;
                                }
                            }
                        }
                    }
                }
            }
            // Computed last because the string branches may have cleared arrayRank.
            isArray = arrayRank.Length > 0;
            // Restores the semicolon when the rebuilt text lost it, but only if the original
            // statement ended with one.
            if (endsWithSemicolon && !statement.EndsWith(';'))
                statement = statement + ";";
        }
    }
}
