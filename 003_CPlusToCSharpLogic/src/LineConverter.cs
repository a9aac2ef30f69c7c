/*
 * Converts C++ source text to C# one line per ProcessLine call. Each call classifies the line
 * (directive, brace, type or method header, field, control statement or plain statement), runs it
 * through an ordered chain of helper rewrites, and appends the result to an output StringBuilder.
 * State that spans lines lives in this object's fields: BlockStack holds the open blocks, which
 * header and control lines push and closing braces pop, alongside the access-level stack, the enum
 * and interface flags, and per-method flags that ResetMethodState clears when a method or class
 * closes. Header lines go to ConvertMethodHeader, ConvertConstructorHeader or ConvertTypeHeader,
 * which set that state and may insert generated lines into the shared line list for later calls to
 * convert. HandleBraces runs before classification and decides whether a brace line is finished on
 * its own.
 */
using System;
using System.Collections.Generic;
using System.Text;

/// <summary>
/// Besides its own fields, the class reads and writes state reached through ConversionState,
/// ConversionComments, CustomScope.Current, SharedState and AppData.Instance. The order of
/// ProcessLine calls therefore matters beyond this object: a header line sets state that the
/// following body lines rely on, and a closing brace clears it.
/// </summary>
internal sealed class LineConverter
{
    /// <summary>
    /// ConvertVariadicArguments writes this same text literally when it rewrites va_arg, so a
    /// change to the name must be made in both places.
    /// </summary>
    public const string LegacyParamArrayName = "legacyParamArray";
    /// <summary>
    /// Name of the extra first parameter given to a non-static member operator when
    /// ConvertMethodHeader turns it into a static one. While hasOperatorOverload is set,
    /// ProcessLine renames the word "this" in body statements to this name, so the body reads the
    /// object from that parameter.
    /// </summary>
    private const string ImpliedObjectName = "impliedObject";

    /// <summary>
    /// Filled by MethodHeaderDefinitionSupport.ConvertMethodHeader. When the method's block closes,
    /// HandleBraces appends "base.Dispose();" before the closing brace and ResetMethodState then
    /// clears the flag.
    /// </summary>
    private bool callsBaseDispose;
    /// <summary>
    /// ConvertTypeHeader sets it when a class becomes an interface, and HandleBraces clears it when
    /// the InterfaceBlock pops. While set, fields and headers at type depth 0 do not fetch the
    /// static wrapper, and no static or access modifier is added to method headers.
    /// </summary>
    private bool inInterface; //true when converting interface members
    /// <summary>
    /// Taken from the converted method header (a static word in it). It is passed to
    /// ConvertBaseClassCalls and ConvertThisPointer, and its negation to RenameClashingMethod.
    /// ConvertConstructorHeader always sets it to false.
    /// </summary>
    private bool isStaticMethod;
    /// <summary>
    /// Out value from MethodHeaderConverter.ConvertMethodHeader, forwarded into the ValueQualifier
    /// that is stored in conceptInfo.
    /// </summary>
    private bool conceptFlag;
    /// <summary>
    /// Set by ParseTemplateHeader from a template line and consumed by the next header. A method
    /// header moves it into CustomScope.Current, and a type header hands it to PushFrame. Both then
    /// set it back to null, as does a converted using line.
    /// </summary>
    private List<string>? templateParameters = null; //for template classes or generic methods

    /// <summary>
    /// Built after a method header when MethodHeaderConverter returns a ReturnTypeInfo. While it is
    /// non-null, each "return ..." statement with LineKind.None has its expression passed through
    /// QualifyValue. A constructor header or ResetMethodState sets it to null.
    /// </summary>
    private ValueQualifier? conceptInfo = null; //for use with concepts

    /// <summary>
    /// Out value of MethodHeaderConverter.ConvertMethodHeader for the current method. Only while it
    /// is true do body lines go through ConvertVariadicArguments.
    /// </summary>
    private bool hasVariadicParameters;
    /// <summary>
    /// The first va_start in a method writes "int paramCount = -1;" and every later one only writes
    /// "paramCount = -1;". This keeps the local declared once per method. ResetMethodState clears
    /// the flag.
    /// </summary>
    private bool paramCountDeclared; //when va_start has been used
    /// <summary>
    /// Set when header conversion reports the method as disposable-marking. While it is true, every
    /// delete in the method becomes a Dispose call (or an ArrayHelper call), and no type lookup is
    /// done.
    /// </summary>
    private bool hasDestructor;
    /// <summary>
    /// Set by an enum header and cleared when HandleBraces pops an EnumBlock. While it is set,
    /// non-brace lines go to ConvertEnumMembers and "get"/"set" lines are not taken as accessor
    /// headers.
    /// </summary>
    private bool inEnumBlock; //in enum members block
    /// <summary>
    /// Set by ConvertMethodHeader when a member operator receives the implied-object parameter.
    /// Cleared by ResetMethodState when the method closes.
    /// </summary>
    private bool hasOperatorOverload;

    /// <summary>
    /// Holds one entry per open class, struct or interface, and its top entry matches
    /// defaultAccess. An access label replaces the top entry (pop, then push) instead of adding
    /// one, so the stack depth tracks type nesting only. For example, "class A { public: struct B
    /// {...}; }" goes [private], then [public], then [public, public] for B, and back to [public]
    /// when B closes.
    /// </summary>
    private Stack<string> defaultAccessStack = new Stack<string>();
    /// <summary>
    /// Filled by ConvertDynamicLibraryCalls. WriteBlockEndComments writes the comments out and
    /// empties the set when a class closes. Because it is a set, a comment text added twice is
    /// written once.
    /// </summary>
    private HashSet<string> blockEndComments = new HashSet<string>();
    /// <summary>
    /// Map from identifier to a list of integers. It is shared by IndexIdentifiers and the
    /// member-access passes (AddTemplateMethods and related calls) and lives for the whole
    /// conversion, not for one method.
    /// </summary>
    private Dictionary<string, List<int>> identifierUsage = new Dictionary<string, List<int>>();
    /// <summary>
    /// The access used when a declaration carries none. It is private inside a class, public inside
    /// a struct, the last label seen, or "" after the outermost type has closed.
    /// </summary>
    private string defaultAccess = "";
    /// <summary>
    /// The enum's own name, or the generated name for an anonymous enum. ConvertEnumMembers passes
    /// it to namespace rewriting and nested-member updates, and it is cleared when the EnumBlock
    /// pops.
    /// </summary>
    private string currentEnumName = "";
    /// <summary>
    /// Keys have the form "scope.classPath-arity", for example "geo.Point-0". The second type
    /// header that produces the same key adds the type's name to the caller's duplicateTypes set.
    /// </summary>
    private HashSet<string> declaredTypeKeys = new HashSet<string>();
    /// <summary>
    /// Shared with ConvertDynamicLibraryCalls and MethodHeaderConverter.ConvertMethodHeader. Both
    /// receive the same dictionary, so entries one adds are visible to the other on later lines.
    /// </summary>
    private Dictionary<string, FunctionPointerSignature> functionInfos = new Dictionary<string, FunctionPointerSignature>();
    /// <summary>
    /// The "requires ..." text from the last template header. The next method, constructor or type
    /// header turns it into where-clauses through AppendConstraints and then clears it.
    /// </summary>
    private string requiresClause = "";
    /// <summary>
    /// Set to the block's name (the Condition of its PreprocessorBlock) when a class, interface or
    /// enum closing brace is processed. It survives into the next line only if that line classifies
    /// as a FieldDeclaration, as with the declarators split off "} x;". Every other kind of line
    /// clears it, as does a brace that ends with ';' by itself.
    /// </summary>
    private string closedBlockName = "";
    private Dictionary<string, string> replacements = new Dictionary<string, string>();
    /// <summary>
    /// Function-pointer declarations met inside a method body. They are written after the method's
    /// closing brace, each preceded by a blank line, and the list is then cleared.
    /// </summary>
    private List<string> deferredDeclarations = new List<string>();
    /// <summary>
    /// Filled by MoveStaticLocalVariables when a header's static locals are moved, read by
    /// PrefixClassReferences on body lines, and cleared by ResetMethodState.
    /// </summary>
    private List<string> methodLocals = new List<string>();
    /// <summary>
    /// Filled by CollectByReferenceParameters right after each method or constructor header is
    /// converted, and cleared by ResetMethodState. Nothing removes entries between those points, so
    /// every name applies until the method closes.
    /// </summary>
    private HashSet<string> byReferenceParameters = new HashSet<string>(); //ref/out/in parameters of the current method
    /// <summary>
    /// Template text saved from a template header. A following type header appends it to its line,
    /// and a method or constructor header clears it after conversion. A field declaration drops it
    /// with a pending note, because a variable cannot carry it.
    /// </summary>
    private string templateClause = "";

    /// <summary>
    /// Blocks are pushed by headers and control statements, normally in header state, and an
    /// opening brace moves the top block to waiting-for-closing-brace. PopBlock removes one block
    /// per closing brace. Type, namespace, enum and method blocks trigger state resets when they
    /// are popped.
    /// </summary>
    public Stack<PreprocessorBlock> BlockStack { get; private set; } = new Stack<PreprocessorBlock>();
    /// <summary>
    /// Set from each method or constructor header and possibly replaced by renames or accessor
    /// naming. ResetMethodState sets it back to "".
    /// </summary>
    public string CurrentMethodName { get; private set; } = "";
    /// <summary>
    /// Set when a namespace statement is converted. When the NamespaceBlock closes, it is reset
    /// from CustomScope.Current.GetCurrentNamespace(), so nested namespaces restore the outer name.
    /// </summary>
    public string CurrentNamespace { get; private set; } = "";
    public UsingNamespaceTracker UsingTracker { get; private set; } = new UsingNamespaceTracker();

    public bool InMethodBody { get; private set; } //whether the current line is inside a method body
    /// <summary>
    /// Changes only the flag. BlockStack is left alone, so a caller that sets it must keep it
    /// consistent with the blocks that are open.
    /// </summary>
    public void SetInMethodBody(bool choose) { InMethodBody = choose; }

    /// <summary>
    /// MemberwiseClone copies every field as it stands. The assignments below then replace the
    /// listed collection fields and UsingTracker with the results of their own Clone calls, while
    /// strings, flags and other reference fields keep the values this instance holds.
    /// </summary>
    public LineConverter Clone //deep clone
    {
        get
        {
            LineConverter newConverterClass = (LineConverter)MemberwiseClone();

            newConverterClass.defaultAccessStack = CollectionHelpers.Clone(defaultAccessStack);
            newConverterClass.blockEndComments = CollectionHelpers.Clone(blockEndComments); //string

            // A second delegate is passed for the values: the identifier lists, each
            // PreprocessorBlock (through Copy) and each FunctionPointerSignature (through Clone)
            // are handed to their own copy routine, not only the outer collection.
            newConverterClass.identifierUsage = CollectionHelpers.Clone(identifierUsage,
                c_ => CollectionHelpers.Clone(c_));
            newConverterClass.BlockStack = CollectionHelpers.Clone(BlockStack,
                c_ => c_.Copy);
            newConverterClass.declaredTypeKeys = CollectionHelpers.Clone(declaredTypeKeys); //string
            newConverterClass.functionInfos = CollectionHelpers.Clone(functionInfos,
                c_ => c_.Clone);
            newConverterClass.templateParameters = CollectionHelpers.Clone(templateParameters); //string
            newConverterClass.deferredDeclarations = CollectionHelpers.Clone(deferredDeclarations); //string
            newConverterClass.replacements = CollectionHelpers.Clone(replacements);
            newConverterClass.methodLocals = CollectionHelpers.Clone(methodLocals); //string

            newConverterClass.UsingTracker = UsingTracker.Clone;

            return newConverterClass;
        }
    }



    /// <summary>
    /// Converts one source line (or one part of a multi-line statement when continuing is true) and
    /// appends the result to output. The lines list may be changed: helpers insert generated lines
    /// after lineIndex, and those are converted by later calls. lineIndex itself may be stepped
    /// back so the same position is read again. output is passed by ref because type, namespace and
    /// orphan handling switch it to outerOutput or to the static wrapper. Any exception is caught
    /// and written as a conversion error.
    /// </summary>
    public void ProcessLine(ref string line, List<string> lines, ref int lineIndex,
        bool continuing, bool forceIndent, List<string> directiveLines, StringBuilder preStatements,
        StringBuilder outerOutput, ref StringBuilder output, ref int outputLineCount,
        bool isStaticContext, MixedRealResults? conditionalTracker, bool inConditional,
        MixedRealContext? macroTable,
        Stack<string> includeStack, HashSet<string>? duplicateTypes)
    {
        // Position handed by ref to helpers that insert generated lines, such as declaration and
        // lambda converters. It starts at the current line on every call and is not kept between
        // calls.
        int insertionIndex = lineIndex;

        // Only the first part of a statement clears pending notes and records the statement text.
        // Continuation parts keep the text recorded at the start, so later checks on
        // ConversionState.CurrentStatement (such as the "&operator" test for indexers) see where
        // the statement began.
        if (!continuing)
        {
            ConversionComments.ClearPendingComments();
            ConversionState.CurrentStatement = line;
            ConversionState.CurrentOriginalLine = line;
        }

        // Indentation is taken from the first part of a statement, or from any part when
        // forceIndent is set. Continuation parts otherwise reuse the first part's indentation.
        if (!continuing || forceIndent)
        {
            LineText.CurrentIndentation = LineText.Indentation(line);
        }

        bool skipLine = false;
        // This runs before the try block, so a line marked for skipping returns with no output and
        // no error handling.
        LineConversionSteps.TrackIncludeMarkers(line, includeStack, out skipLine);
        if (skipLine)
            return;



        // Facts gathered during classification. The later passes and the finishing block read
        // them, for example to add target-typed new to declarations, end a do-while, or write
        // attributes and the trailing comment.
        bool isLocalDeclaration = false;
        bool isFieldDeclaration = false;
        string declaredType = "";
        bool endsDoWhile = false;
        string trailingComment = "";
        bool hasAttributes = false;
        string attributes = "";




        // Everything below runs under one try. If any helper throws, the line's partial result is
        // dropped and ConversionComments.WriteConversionError writes the error into output
        // instead.
        try
        {

            bool skipStatement;
            bool alreadyHandled;

            // skipStatement ends the call with nothing written. alreadyHandled jumps past all
            // conversion to the finishing block, which writes the line as it is.
            LineConversionSteps.CheckLineBeforeConversion(line, InMethodBody, inInterface, inEnumBlock, lineIndex,
                directiveLines, out skipStatement, out alreadyHandled);
            if (skipStatement)
                return;

            if (!alreadyHandled)
            {
                // Per-statement shared state is reset only for lines that will actually be
                // converted.
                SharedState.ResetForNewStatement();

                // The trailing comment is cut off so the rewrites see only code. It is appended
                // again at the end, or earlier by the enum, preprocessor and access-label paths,
                // which clear it once written.
                Comments.SplitTrailingComment(ref line, out trailingComment);

                bool finishNow;

                bool continueConversion;

                // Returns true for a using line. finishNow sends the converted line straight to
                // the finishing block, and neither flag set means the line produces no output. The
                // template parameter list is dropped, since a using line never belongs to a
                // template header.
                if (LineConversionSteps.ConvertUsingLine(ref line, directiveLines, preStatements, trailingComment, out finishNow, out continueConversion, ref outputLineCount, ref templateClause))
                {
                    templateParameters = null; //safety
                    if (finishNow)
                        goto finishWithSpecialCase;
                    if (!continueConversion)
                    {
                        // When the converted line is "using std;" and the next list entry is
                        // blank, that entry is replaced by "ignore", the marker text this class
                        // also writes into the list for lines that should produce nothing. The
                        // blank line following a dropped namespace import is thereby removed.
                        if (line == "using std;" && lineIndex + 1 < lines.Count)
                        {
                            if (string.IsNullOrWhiteSpace(lines[lineIndex + 1]))
                            {
                                lines[lineIndex + 1] = "ignore";
                            }
                        }

                        return;
                    }
                }

                // The text passes run in a fixed order. Trigraphs and digraphs go first so later
                // passes see ordinary punctuation, custom replacements run before type renaming,
                // and keyword escaping runs last so renamed identifiers are escaped too.
                DigraphConversion.ReplaceTrigraphsAndDigraphs(ref line);


                CustomReplacements.ApplyMultiLineTextReplacements(ref line, lines, lineIndex);


                CustomReplacements.ApplyTextReplacements(ref line);


                TypeNameRegistry.RewriteTypeNames(ref line, false);


                UserDefinitions.EscapeKeywordIdentifiers(ref line);

                bool keepLine;

                // An include-guard line with keepLine false is dropped. With keepLine true, the
                // possibly changed line continues through the normal checks below.
                if (conditionalTracker != null && conditionalTracker.IsIncludeGuardLine(ref line, directiveLines, inConditional, out keepLine))
                {
                    if (!keepLine)
                        return;
                }

                // A directive never reaches output directly. ConvertPreprocessorLine adds it to
                // directiveLines, which are flushed here only on #endif or #endregion. Otherwise
                // they wait for the next flush point: a template header, an enum line, a brace, or
                // the finishing block of a later line.
                if (LineText.MatchesAt(line, 0, '#', true))
                {
                    ConversionState.CurrentStatement = line;

                    ConvertPreprocessorLine(ref line, inConditional, directiveLines, macroTable, ref trailingComment);

                    // For example, "#ifdef X" waits in directiveLines, and the matching "#endif"
                    // then writes both to output together.
                    if (directiveLines.Count > 0)
                    {
                        if (LineText.MatchesAt(line, 0, "#endif", true, true) || LineText.MatchesAt(line, 0, "#endregion", true, true))
                        {
                            LineConversionSteps.FlushDirectiveLines(directiveLines, output, GlobalClassConversion.NamespaceAlreadyExists(output), ref outputLineCount);
                        }
                    }

                    return;
                }

                // A friend declaration is commented out with a note. It skips the remaining
                // classification and falls through to the finishing block.
                if (LineClassifier.IsFriendDeclaration(line))
                {
                    ConversionComments.AddPendingComment(ConversionIssue.TargetLanguageHasNoConceptOfFriendFunction);
                    line = Comments.CommentOut(line);
                }
                else if (LineClassifier.IsTemplateHeader(line))
                {
                    // An explicit specialization prefix ("template<>") is simply dropped. Any
                    // other template line is parsed into templateClause, templateParameters and
                    // requiresClause for the next header, and pending directives and notes are
                    // flushed so they come before that declaration. The template line itself is
                    // never written.
                    if (!TextEdit.StartsWithCode(TextEdit.RemoveWhitespace(line), "template<>"))
                    {
                        LineClassifier.ParseTemplateHeader(line, out templateClause, out templateParameters, out requiresClause);

                        if (directiveLines.Count > 0)
                            LineConversionSteps.FlushDirectiveLines(directiveLines, output, GlobalClassConversion.NamespaceAlreadyExists(output), ref outputLineCount);

                        ConversionComments.WritePendingComments(output);
                    }

                    return;
                }
                else if (LineClassifier.IsForwardDeclaration(line))
                {
                    // When RemoveForwardDeclaration reports the line replaced, nothing more is
                    // written in this call. Otherwise the changed line continues as a normal line.
                    TypeHeaderConverter.RemoveForwardDeclaration(ref line, lines, lineIndex, CurrentNamespace, out bool lineReplaced);
                    if (lineReplaced)
                        return;
                }
                else
                {
                    bool prefixRemoved;

                    // Leading attributes are split off and handled in three ways. If only ";"
                    // remains, the attributes become the line itself. If nothing remains, they are
                    // moved onto the next declaration in the list. Otherwise they are written
                    // above this line by the finishing block, except that attributes containing
                    // event_source or event_receiver are discarded.
                    if (LineText.MatchesAt(line, 0, '[', true))
                    {
                        ConversionState.CurrentStatement = line;
                        ExpressionUtility.ExtractAttributes(ref line, out attributes);

                        // For example, "[[nodiscard]];" leaves line ";", so the attribute text is
                        // written in place of the empty statement.
                        if (line.Trim() == ";")
                        {
                            line = attributes;
                            attributes = "";
                            goto finishWithSpecialCase;
                        }
                        else if (string.IsNullOrWhiteSpace(line))
                        {
                            AttributeLines.MoveToNextDeclaration(ref line, ref attributes, lines, lineIndex);
                            goto finishWithSpecialCase;
                        }
                        else
                        {
                            if (TextEdit.IndexOfText(attributes, "event_source") > -1 || TextEdit.IndexOfText(attributes, "event_receiver") > -1)
                            {
                                attributes = "";
                            }
                            else
                            {
                                hasAttributes = true;
                            }
                        }


                    }


                    // The typedef prefix is handled only outside method bodies. prefixRemoved then
                    // tells HandleBraces that a closing brace ends a typedef'd type, so
                    // closedBlockName is cleared instead of being set.
                    prefixRemoved = false;
                    if (!InMethodBody)
                    {
                        ControlStatementParser.HandleTypedefPrefix(ref line, out prefixRemoved);
                    }



                    if (!continuing)
                    {
                        ConversionState.CurrentStatement = line;
                    }


                    // 'extern "C"' before a brace opens a linkage block, whose braces give no output.
                    if (LineClassifier.IsLinkageSpecification(line))
                    {
                        // The block is pushed only when the next code line is exactly "{".
                        // HandleBraces then finds an ExternBlock on top and drops both of its
                        // braces.
                        int braceIndex = LineSearch.NextCodeLine(lines, lineIndex + 1, true);
                        if (braceIndex > -1 && lines[braceIndex].Trim() == "{")
                            BlockStack.Push(new PreprocessorBlock(BlockType.ExternBlock));
                    }

                    if (LineClassifier.IsIgnorableLine(line))
                        return;

                    // Taken before HandleBraces, because closing a method's brace clears
                    // InMethodBody. A brace that leaves a method body then gets the same
                    // typedef-prefix check that lines outside methods got above.
                    bool wasInMethod = InMethodBody;

                    HandleBraces(ref line, out bool isBrace, out bool braceHandled, continuing, ref output, outerOutput, lines, lineIndex,
                        ref trailingComment, prefixRemoved, directiveLines, ref outputLineCount);


                    // HandleBraces has already written the brace line, so nothing more is done in
                    // this call.
                    if (braceHandled)
                        return;


                    if (isBrace)
                    {
                        if (wasInMethod && !InMethodBody)
                        {
                            ControlStatementParser.HandleTypedefPrefix(ref line, out prefixRemoved);
                        }
                    }
                    else
                    {
                        // A lone ";" outside a method (a stray one after a member definition)
                        // becomes an empty output line. Inside a method it is kept as an empty
                        // statement.
                        if (line.EndsWith(';') && line.Trim() == ";")
                        {
                            if (!InMethodBody)
                                line = "";
                        }
                        else
                        {

                            // An access label changes the default access for following members and
                            // produces no line of its own. For example, "protected:" sets
                            // defaultAccess to the protected keyword and replaces the top of
                            // defaultAccessStack, so the stack depth does not grow.
                            if (LineClassifier.IsAccessSpecifier(line, out string accessSpecifier))
                            {
                                defaultAccess = accessSpecifier;

                                if (defaultAccessStack.Count > 0)
                                    defaultAccessStack.Pop();

                                defaultAccessStack.Push(defaultAccess);

                                // A comment after the label ("public: // API") is kept on a line
                                // of its own at member indentation.
                                if (trailingComment.Trim().Length > 0)
                                {
                                    // The comment's indentation comes from the next code line, or,
                                    // when there is none, from the label's own indentation plus
                                    // one unit.
                                    int memberIndex = LineSearch.NextCodeLine(lines, lineIndex + 1, true);
                                    string memberIndent = memberIndex > -1 ? LineText.Indentation(lines[memberIndex]) : LineText.Indentation(line) + OutputConstants.Indent;
                                    output.Append((output.Length > 0 ? "\r\n" : "") + memberIndent + Comments.LineCommentStart + trailingComment);
                                }

                                return;
                            }

                            // Pending directives are flushed first so they come before the
                            // members. When ConvertEnumMembers does not handle the line (it is
                            // blank, "{" or "};"), the line continues to the shared spacing and
                            // rename steps.
                            if (inEnumBlock)
                            {
                                if (directiveLines.Count > 0)
                                    LineConversionSteps.FlushDirectiveLines(directiveLines, output, GlobalClassConversion.NamespaceAlreadyExists(output), ref outputLineCount);

                                ConvertEnumMembers(line, output, hasAttributes, attributes, ref trailingComment, out bool enumHandled);
                                if (enumHandled)
                                    return;
                            }
                            else
                            {
                                // Lambda headers and bodies are handled before Normalize and
                                // ClassifyLine, so both of those see the line as left by the
                                // lambda passes.
                                LambdaTokenLogic.ConvertLambdaHeaders(ref line, lines, lineIndex, this, outerOutput, ref insertionIndex);
                                LambdaTokenLogic.ExtractLambdaBodies(ref line, lines, lineIndex, ref insertionIndex, this, outerOutput);

                                LineNormalizer.Normalize(ref line, InMethodBody);

                                // A line that has a body is never treated as a function pointer.
                                // Only body-less lines are tested for that shape.
                                bool hasBody = LineSearch.HasBody(line, lines, lineIndex);
                                bool isFunctionPointer;

                                if (hasBody)
                                    isFunctionPointer = false;
                                else
                                    isFunctionPointer = LineClassifier.IsFunctionPointerDeclaration(line);

                                LineKind statementType;

                                // Inside a method body every line that is not a function pointer
                                // is MethodLogic, and ClassifyLine is not consulted. Outside,
                                // ClassifyLine decides, using the current type name and whether a
                                // block was just closed.
                                if (InMethodBody && !isFunctionPointer)
                                {
                                    statementType = LineKind.MethodLogic;
                                }
                                else
                                {
                                    if (isFunctionPointer)
                                        statementType = LineKind.FunctionPointer;
                                    else
                                        statementType = LineClassifier.ClassifyLine(line, hasBody, CustomScope.Current.GetCurrentTypeName(), lines, lineIndex, closedBlockName.Length > 0, attributes);

                                    // Only a field declaration may use the name of the block
                                    // closed on the previous line, as in the declarators split
                                    // from "} x;". Any other kind of line forgets it.
                                    if (statementType != LineKind.FieldDeclaration)
                                        closedBlockName = "";

                                    switch (statementType)
                                    {
                                        case LineKind.APIDeclaration:
                                        case LineKind.FunctionPointer:
                                        case LineKind.DeclspecProperty:
                                        case LineKind.StandardMethodHeader:
                                        case LineKind.StandardMethodHeaderDeclaration:
                                        case LineKind.ConstructorMethodHeader:
                                        case LineKind.ConstructorMethodHeaderDeclaration:

                                            // An "= delete" or "= default" member gets its
                                            // converted form from this helper and goes straight to
                                            // the finishing block.
                                            if (LineConversionSteps.ConvertDeletedOrDefaultedMember(ref line, lines, lineIndex))
                                                goto finishWithSpecialCase;


                                            // The template parameters move into the current scope
                                            // for this method alone. ResetMethodState later clears
                                            // them from the scope when the method closes.
                                            if (templateParameters != null)
                                            {
                                                CustomScope.Current.SetTemplateParameters(templateParameters);
                                                templateParameters = null;
                                            }


                                            List<string> extraLines = new List<string>();
                                            bool needsEndif;
                                            bool skipRest;
                                            bool commentedOut;

                                            // Both constructor kinds go to
                                            // ConvertConstructorHeader and every other kind listed
                                            // above goes to ConvertMethodHeader. Each reports
                                            // generated lines, prototype skips and commented-out
                                            // headers through the same out values.
                                            if (statementType == LineKind.ConstructorMethodHeader || statementType == LineKind.ConstructorMethodHeaderDeclaration)
                                            {
                                                ConvertConstructorHeader(ref line, ref statementType, isStaticContext, ref output, outerOutput, lines, ref lineIndex, ref insertionIndex,
                                                    attributes, ref trailingComment, out skipRest, out commentedOut, extraLines, out needsEndif);
                                            }
                                            else
                                            {
                                                ConvertMethodHeader(ref line, ref statementType, isStaticContext, ref output, outerOutput, lines, ref lineIndex, ref insertionIndex,
                                                    hasBody, attributes, isFunctionPointer, ref trailingComment, out skipRest, out commentedOut, extraLines, out needsEndif);
                                            }

                                            // Generated lines go directly after the current line,
                                            // in order. With two extra lines at index 10, they
                                            // land at 11 and 12. The header itself is not written
                                            // in this call; the caller reaches the inserted lines
                                            // on later calls.
                                            if (extraLines.Count > 0)
                                            {
                                                int offset = 0;

                                                foreach (string extraLine in extraLines)
                                                {
                                                    offset++;
                                                    lines.Insert(lineIndex + offset, extraLine);
                                                }

                                                // "#endif" goes after the end of the block found
                                                // from lineIndex + 1, a search that begins at the
                                                // first inserted line.
                                                if (needsEndif)
                                                {
                                                    int closingIndex = LineSearch.FindBlockEnd(lines, lineIndex + 1);
                                                    if (closingIndex > -1)
                                                        lines.Insert(closingIndex + 1, "#endif");
                                                }

                                                return;
                                            }
                                            else if (skipRest)
                                            {
                                                // The header needs no output here, as with a
                                                // prototype or an already converted header. Only
                                                // pending notes are written, to outerOutput.
                                                ConversionComments.WritePendingComments(outerOutput);
                                                return; //for a prototype
                                            }
                                            else if (commentedOut)
                                            {
                                                goto finishWithSpecialCase;
                                            }
                                            else
                                            {
                                                // A function pointer declared inside a method body
                                                // is deferred and written after the method's closing
                                                // brace. At type depth 0 every one is kept. Inside a
                                                // type, a declaration text already marked as
                                                // processed is not added again.
                                                if (isFunctionPointer && InMethodBody)
                                                {
                                                    string declaration = line.TrimStart();

                                                    if (CustomScope.Current.TypeDepth == 0 || !CustomScope.Current.IsProcessed(declaration))
                                                    {
                                                        CustomScope.Current.MarkProcessed(declaration);
                                                        deferredDeclarations.Add(declaration);
                                                    }

                                                    return;
                                                }
                                            }

                                            break;

                                        case LineKind.ClassHeader:
                                        case LineKind.StructureHeader:
                                        case LineKind.UnionHeader:
                                            {
                                                // A type header is written to outerOutput, not to
                                                // the static wrapper or to any previously chosen
                                                // builder.
                                                output = outerOutput;

                                                SharedState.ResetTypeState();
                                                ConvertTypeHeader(ref line, statementType, lines, lineIndex, duplicateTypes);

                                                if (Options.Current.AddOriginComments)
                                                {
                                                    if (includeStack.Count > 0) { trailingComment = "Type originates from: " + includeStack.Peek(); }
                                                }

                                                UserCode typeInfo = AppData.Instance.CurrentTypeInfo;

                                                // When the type's info has replacement variables and
                                                // the next code line is "{", a default constructor
                                                // is generated if the type lacks one, and a reset
                                                // method is inserted after the brace. These lines
                                                // enter the list and are converted by later calls.
                                                if (typeInfo != null && typeInfo.HasReplacementVariables)
                                                {
                                                    int braceIndex = LineSearch.NextCodeLine(lines, lineIndex + 1);
                                                    if (braceIndex > -1 && LineText.MatchesAt(lines[braceIndex], 0, '{', true))
                                                    {
                                                        string memberIndent = LineText.Indentation(line) + OutputConstants.Indent;

                                                        //if extra indents are being added, remove it here
                                                        if (CustomScope.Current.NamespaceDepth > 0 && memberIndent.Length > OutputConstants.Indent.Length)
                                                        {
                                                            memberIndent = memberIndent.Substring(OutputConstants.Indent.Length);
                                                        }

                                                        // The generated "public:" is later read as an access
                                                        // label, so it sets the default access for the lines
                                                        // that follow it in the class.
                                                        if (!typeInfo.HasConstructor)
                                                        {
                                                            // braceIndex is incremented before each insert, so
                                                            // it always points at the last inserted line. InsertResetMethod
                                                            // continues inserting after it.
                                                            braceIndex++;
                                                            // For example, with "{" at index 20, the lines go to
                                                            // 21 "public:", 22 the constructor name with "()",
                                                            // 23 "{", 24 "}" and 25 "", and InsertResetMethod
                                                            // receives index 25.
                                                            lines.Insert(braceIndex, "public:");

                                                            braceIndex++;
                                                            lines.Insert(braceIndex, memberIndent + CustomScope.Current.GetCurrentTypeName() + "()");

                                                            braceIndex++;
                                                            lines.Insert(braceIndex, memberIndent + "{");

                                                            braceIndex++;
                                                            lines.Insert(braceIndex, memberIndent + "}");

                                                            braceIndex++;
                                                            lines.Insert(braceIndex, "");
                                                        }

                                                        // Receives the index of the last inserted line, or
                                                        // the brace index itself when the type already has a
                                                        // constructor.
                                                        typeInfo.InsertResetMethod(lines, braceIndex, memberIndent);
                                                    }
                                                }

                                                break;
                                            }

                                        case LineKind.EnumHeader:

                                            // Like other type headers, an enum goes to
                                            // outerOutput. inEnumBlock then routes the member
                                            // lines to ConvertEnumMembers until the EnumBlock
                                            // pops.
                                            output = outerOutput;

                                            inEnumBlock = true;

                                            // An export prefix is removed. At namespace level
                                            // (type depth 0) the enum gets public unless it
                                            // already starts with an access modifier, while inside
                                            // a type the current default access is applied.
                                            if (LineText.MatchesAt(line, 0, "export ", true, true))
                                            {
                                                line = LineText.ReplaceWord(line, "export ", "", false, true);
                                            }

                                            if (CustomScope.Current.TypeDepth == 0)
                                            {
                                                if (!CodeHelpers.StartsWithAccessModifier(line))
                                                {
                                                    line = LineText.Indentation(line) + Keywords.Public + " " + line.Trim();
                                                }
                                            }
                                            else
                                            {
                                                ExpressionUtility.AddAccessModifierIfNeeded(ref line, defaultAccess, CustomScope.Current.IsInsideType, false);
                                            }

                                            // "enum class" and "enum struct" both become plain
                                            // "enum". For example, "enum class Color : int"
                                            // becomes "enum Color : int".
                                            line = LineText.ReplaceText(line, Keywords.Enum + " " + Keywords.Class, Keywords.Enum, false, true);
                                            line = LineText.ReplaceText(line, Keywords.Enum + " " + Keywords.Struct, Keywords.Enum, false, true);


                                            currentEnumName = LineClassifier.GetEnumName(line);

                                            // An anonymous enum is named "AnonymousEnum" plus
                                            // whatever AppendTypeNameCounter appends, with a note,
                                            // and the name is inserted after the enum keyword.
                                            if (currentEnumName.Length == 0)
                                            {
                                                currentEnumName = "AnonymousEnum";
                                                AppData.Instance.AppendTypeNameCounter(ref currentEnumName);
                                                ConversionComments.AddPendingComment(ConversionIssue.EnumsMustBeNamed);
                                                line = LineText.ReplaceText(line, Keywords.Enum, Keywords.Enum + " " + currentEnumName, false, true);
                                            }


                                            // The EnumBlock carries the enum's name, which
                                            // HandleBraces copies into closedBlockName when the
                                            // enum's brace closes.
                                            BlockStack.Push(new PreprocessorBlock(BlockType.EnumBlock, currentEnumName));


                                            if (Options.Current.AddOriginComments)
                                            {
                                                if (includeStack.Count > 0) { trailingComment = "Type originates from: " + includeStack.Peek(); }
                                            }


                                            string newName;

                                            // The rename is applied to the header only. Member
                                            // names are renamed one by one in ConvertEnumMembers.
                                            if (NameConversion.TryGetNewName(currentEnumName, out newName))
                                            {
                                                line = LineText.ReplaceWord(line, currentEnumName, newName, false, true);
                                            }

                                            break;

                                        case LineKind.AccessRedeclaration:

                                            // An access redeclaration cannot be carried over, so
                                            // it is noted and commented out.
                                            ConversionComments.AddPendingComment(ConversionIssue.AccessDeclarations);

                                            line = Comments.CommentOut(line);

                                            goto finishWithSpecialCase;

                                        case LineKind.FieldDeclaration:

                                            // A template clause on a variable is dropped with a
                                            // note, and the field is converted as an ordinary
                                            // field.
                                            if (templateClause.Length > 0)
                                            {
                                                templateClause = "";
                                                ConversionComments.AddPendingComment(ConversionIssue.TemplateOnVariable);
                                            }


                                            // A namespace-level field outside an interface makes
                                            // GetClassString set output to the static wrapper, so
                                            // the field is written inside the generated class.
                                            if (isStaticContext && CustomScope.Current.TypeDepth == 0 && !inInterface)
                                            {
                                                GlobalClassConversion.GetClassString(ref output);
                                            }



                                            // Extern declarations have no C# counterpart and are
                                            // commented out with a note, skipping the field
                                            // conversion.
                                            if (LineText.IndexOfCode(line, Keywords.Extern, 0, true) > -1)
                                            {
                                                ConversionComments.AddPendingComment(ConversionIssue.ExternVariableDeclarations);
                                                line = Comments.CommentOut(line);

                                                goto finishWithSpecialCase;
                                            }


                                            // Checked before ConvertMemberDeclaration and before
                                            // static is added below. The choice between internal
                                            // and public depends only on whether the source field
                                            // was static.
                                            bool isStaticField = LineText.IndexOfWord(line, Keywords.Static, 0, true) > -1;
                                            isFieldDeclaration = true;


                                            string unusedFieldInfo;
                                            // Converts the declaration in place, may insert extra
                                            // lines through insertionIndex, and reports the
                                            // declared type. That type is used later by
                                            // QualifyGlobalMemberReferences.
                                            CSharpBuilder.ConvertMemberDeclaration(ref line, lines, lineIndex, ref insertionIndex, CustomScope.Current.GetCurrentTypeName(), closedBlockName, out declaredType, defaultAccess, ConversionPass.None, out unusedFieldInfo);


                                            // Fields written into the static wrapper must be
                                            // static. For example, a non-const "int count;"
                                            // becomes "static int count;" and then receives the
                                            // public keyword, because the source field was not
                                            // static.
                                            if (!isStaticField && LineText.IndexOfWord(line, Keywords.Const, 0, true) == -1 && GlobalClassConversion.NamespaceAlreadyExists(output))
                                            {
                                                line = LineText.Indentation(line) + Keywords.Static + " " + line.TrimStart();
                                            }

                                            // Inside the static wrapper a source static field gets
                                            // internal and any other field gets public. Outside
                                            // the wrapper the current default access is used.
                                            if (GlobalClassConversion.NamespaceAlreadyExists(output))
                                            {
                                                if (isStaticField)
                                                {
                                                    ExpressionUtility.AddAccessModifierIfNeeded(ref line, Keywords.Internal, CustomScope.Current.IsInsideType, false);
                                                }
                                                else
                                                {
                                                    ExpressionUtility.AddAccessModifierIfNeeded(ref line, Keywords.Public, CustomScope.Current.IsInsideType, false);
                                                }
                                            }
                                            else
                                            {
                                                ExpressionUtility.AddAccessModifierIfNeeded(ref line, defaultAccess, CustomScope.Current.IsInsideType, false);
                                            }

                                            closedBlockName = "";

                                            break;

                                        case LineKind.NamespaceAlias:

                                            output = outerOutput;

                                            // For example, "namespace fs = std::filesystem;"
                                            // splits into "fs" and "std::filesystem", which are
                                            // recorded as an alias, and the line becomes "using fs
                                            // = std.filesystem;".
                                            string[] aliasParts = line.Trim().TrimEnd(';').Substring("namespace".Length).Split('=');
                                            if (aliasParts.Length == 2)
                                                TypedefLogic.AddNamespaceAlias(aliasParts[0].Trim(), aliasParts[1].Trim());

                                            line = LineText.ReplaceText(line, "namespace", "using", false, true);

                                            line = line.Replace("::", ".");

                                            goto finishWithSpecialCase;


                                        case LineKind.NamespaceStatement:

                                            output = outerOutput;

                                            string namespaceName = LineClassifier.GetNamespaceName(line);

                                            // An anonymous namespace is commented out with a note.
                                            // Its opening brace line is set to "ignore" and its
                                            // closing brace becomes a marker comment line, so no
                                            // NamespaceBlock is pushed and its contents stay at
                                            // the enclosing level.
                                            if (namespaceName.Length == 0)
                                            {
                                                ConversionComments.AddPendingComment(ConversionIssue.AnonymousNamespace);
                                                line = Comments.CommentOut(line);

                                                int openBraceIndex = LineSearch.NextCodeLine(lines, lineIndex + 1, true);
                                                if (openBraceIndex > -1 && LineText.MatchesAt(lines[openBraceIndex], 0, '{', true))
                                                {
                                                    int closeBraceIndex = LineSearch.FindBlockEnd(lines, openBraceIndex);

                                                    if (closeBraceIndex > -1)
                                                    {
                                                        lines[openBraceIndex] = "ignore";
                                                        lines[closeBraceIndex] = Comments.LineCommentStart + "Dorbevo Anonymous Namespace End";
                                                    }
                                                }

                                                goto finishWithSpecialCase;
                                            }
                                            else
                                            {
                                                // May fold nested namespace lines into this one and
                                                // change namespaceName to match.
                                                StatementFinisher.MergeNestedNamespaces(ref line, lines, lineIndex, ref namespaceName);

                                            }

                                            // CurrentNamespace keeps the "::" form. Only the
                                            // output line is rewritten with dots, for example
                                            // "namespace a::b" becomes "namespace a.b".
                                            CurrentNamespace = namespaceName;

                                            if (namespaceName.Contains("::"))
                                                line = line.Replace("::", ".");

                                            // The NamespaceBlock lets HandleBraces restore
                                            // outerOutput and the enclosing namespace when its
                                            // brace closes.
                                            BlockStack.Push(new PreprocessorBlock(BlockType.NamespaceBlock));

                                            CustomScope.Current.EnterNamespace(CurrentNamespace);
                                            goto finishWithSpecialCase;

                                        default:
                                            {
                                                // A static_assert is also a declaration, so it may
                                                // stand among members and at namespace scope.
                                                string unrecognized = line;
                                                StatementRewrites.CommentOutStaticAssert(ref line);
                                                if (line != unrecognized)
                                                    goto finishWithSpecialCase;

                                                // An unrecognized line with a body is treated as a
                                                // method of unknown form. InMethodBody is set and a
                                                // MethodBlock pushed, so the method's closing brace
                                                // resets method state as usual, and the line is
                                                // written with a note.
                                                if (LineSearch.HasBody(line, lines, lineIndex))
                                                {
                                                    InMethodBody = true;
                                                    BlockType blockType = BlockType.MethodBlock;
                                                    BlockStack.Push(new PreprocessorBlock(blockType));
                                                    ConversionComments.AddPendingComment(ConversionIssue.MethodFormatNotRecognized);
                                                    goto finishWithSpecialCase;
                                                }

                                                // Anything else is written unchanged with a note and
                                                // skips all later conversion passes.
                                                ConversionComments.AddPendingComment(ConversionIssue.StatementNotRecognized);
                                                goto finishWithSpecialCase;
                                            }

                                    }
                                }

                                // The control statements below set InMethodBody themselves and
                                // push their own block, which their opening brace later moves to
                                // the waiting state.
                                if (statementType == LineKind.None)
                                {
                                    closedBlockName = "";

                                    // Braces are ensured first because a declaration cannot be
                                    // combined with the condition. When SplitConditionDeclaration
                                    // splits the line, lineIndex steps back by one and nothing is
                                    // written, so a caller that advances by one reads this index
                                    // again, now holding the split text.
                                    if (ControlStatementParser.IsIfStatement(line))
                                    {
                                        InMethodBody = true;
                                        LineSearch.EnsureBracedBody(lines, lineIndex); //can't combine conditional with declaration, except in for statements

                                        LineClassifier.SplitConditionDeclaration(line, lines, lineIndex, BlockKind.IfBlock, out bool ifSplit);
                                        if (ifSplit)
                                        {
                                            lineIndex = lineIndex - 1;
                                            return;
                                        }

                                        // Pushed in header state. The "{" that EnsureBracedBody
                                        // guarantees moves it to waiting.
                                        BlockStack.Push(new PreprocessorBlock(BlockType.IfBlock));
                                    }
                                    else if (ControlStatementParser.IsElseIfStatement(line))
                                    {
                                        InMethodBody = true;
                                        LineSearch.EnsureBracedBody(lines, lineIndex); // braces, as for "if"

                                        LineClassifier.SplitConditionDeclaration(line, lines, lineIndex, BlockKind.ElseIfBlock, out bool elseIfSplit);
                                        if (elseIfSplit)
                                        {
                                            lineIndex = lineIndex - 1;
                                            return;
                                        }


                                        BlockStack.Push(new PreprocessorBlock(BlockType.ElseIfBlock));
                                    }
                                    else if (ControlStatementParser.IsForStatement(line))
                                    {
                                        // The for loop is converted first. For_Each may then
                                        // rewrite the result, and a replacement loop from
                                        // ConvertForStatement, when one is produced, takes the
                                        // place of the line.
                                        InMethodBody = true;

                                        LineSearch.EnsureBracedBody(lines, lineIndex); //can't combine conditional with declaration, except in for statements

                                        ConvertForStatement(ref line, lines, lineIndex, ref insertionIndex, outerOutput, out declaredType, out bool replaceLoop, out string replacementLoop);


                                        AlgorithmConversionHandlerBase.For_Each(ref line, lines, lineIndex, replaceLoop);


                                        if (replaceLoop)
                                        {
                                            line = replacementLoop;
                                        }

                                        PreprocessorBlock forBlock = new PreprocessorBlock(BlockType.ForBlock);
                                        BlockStack.Push(forBlock);
                                    }
                                    else if (ControlStatementParser.IsWhileStatement(line, out bool isWhile, out bool isDoWhileEnd))
                                    {
                                        InMethodBody = true;

                                        // A plain while loop may be split like if. A line that
                                        // ends a do-while only marks endsDoWhile, and the
                                        // finishing block then pops the DoWhileBlock.
                                        if (isWhile)
                                        {
                                            LineClassifier.SplitConditionDeclaration(line, lines, lineIndex, BlockKind.WhileBlock, out bool whileSplit);
                                            if (whileSplit)
                                            {
                                                lineIndex = lineIndex - 1;
                                                return;
                                            }

                                            AlgorithmConversionHandlerBase.For_Each_Old(ref line, lines, lineIndex);

                                            // A while with an empty body, "while (busy());",
                                            // becomes "while (busy())" with an indented ";" on the
                                            // next line, which EnsureBracedBody then wraps in
                                            // braces.
                                            if (line.EndsWith(';'))
                                            {
                                                lines.Insert(lineIndex + 1, LineText.Indentation(line) + OutputConstants.Indent + ";");

                                                line = line.TrimEnd(';');
                                            }

                                            LineSearch.EnsureBracedBody(lines, lineIndex); //can't combine conditional with declaration, except in for statements

                                            BlockStack.Push(new PreprocessorBlock(BlockType.WhileBlock));
                                        }
                                        else
                                        {
                                            // endsDoWhile is set only when the innermost open
                                            // block is a DoWhileBlock. Otherwise the line is
                                            // converted as an ordinary statement.
                                            if (isDoWhileEnd && BlockStack.Count > 0 && BlockStack.Peek().BlockType == BlockType.DoWhileBlock)
                                            {
                                                endsDoWhile = true;
                                            }
                                        }
                                    }
                                    else if (LineText.MatchesAt(line, 0, Keywords.Catch, true, true)) //catch block
                                    {
                                        // "catch (...)" becomes a bare "catch". Any other
                                        // exception declaration is trimmed of trailing '&', '*'
                                        // and spaces; for example "catch (MyError&)" becomes
                                        // "catch (MyError)".
                                        if (TextEdit.RemoveWhitespace(line) == Keywords.Catch + "(...)")
                                        {
                                            line = LineText.Indentation(line) + Keywords.Catch;
                                        }
                                        else
                                        {
                                            int openParen = line.IndexOf('(');
                                            if (openParen > -1)
                                            {
                                                int closeParen = Brackets.FindClosing(line, openParen);
                                                string exceptionDeclaration = Brackets.Inner(line, openParen).TrimEnd(new char[3] { '&', '*', ' ' });
                                                // A declaration with a space, such as "const
                                                // std::exception& e", is converted as a local
                                                // declaration (a ';' is added for the converter and
                                                // then removed) before it is put back between the
                                                // parentheses.
                                                if (exceptionDeclaration.IndexOf(' ') > -1)
                                                {
                                                    string declarationStatement = exceptionDeclaration + ";";
                                                    CSharpBuilder.ConvertLocalDeclaration(ref declarationStatement, lines, lineIndex, ref insertionIndex, false, BlockStack.Count, out declaredType);
                                                    line = TextEdit.ReplaceRange(line, openParen + 1, closeParen - openParen - 1, declarationStatement.TrimEnd(';'));
                                                }
                                                else
                                                {
                                                    line = TextEdit.ReplaceRange(line, openParen + 1, closeParen - openParen - 1, exceptionDeclaration);
                                                }
                                            }
                                        }

                                        BlockStack.Push(new PreprocessorBlock(BlockType.CatchBlock));
                                    }
                                    else if (LineText.MatchesAt(line, 0, "__except", true, true))
                                    {
                                        // __except is noted and its block pushed. HandleBraces
                                        // moves the block to waiting on its brace but, unlike an
                                        // extern block, lets the brace be written.
                                        ConversionComments.AddPendingComment(ConversionIssue.ExceptBlocks);
                                        BlockStack.Push(new PreprocessorBlock(BlockType.ExceptBlock));
                                        goto finishWithSpecialCase;
                                    }
                                    else if (LineText.MatchesAt(line, 0, Keywords.Case, true, true))
                                    {
                                        InMethodBody = true;

                                        // C# switch sections cannot fall through, so when the
                                        // previous section would, an explicit jump is written
                                        // first. "case 3:" appends "goto case 3;" to outerOutput,
                                        // one unit deeper than the label.
                                        if (ControlStatementParser.PreviousSectionFallsThrough(line, lines, lineIndex))
                                        {
                                            outerOutput.Append("\r\n" + LineText.Indentation(line) + OutputConstants.Indent + "goto " + line.Trim().TrimEnd(new char[2] { ':', ' ' }) + ";");
                                        }
                                    }
                                    else if (LineText.MatchesAt(line, 0, Keywords.Switch, true, true)) //switch
                                    {
                                        InMethodBody = true;

                                        LineClassifier.SplitConditionDeclaration(line, lines, lineIndex, BlockKind.SwitchBlock, out bool switchSplit);
                                        if (switchSplit)
                                        {
                                            lineIndex = lineIndex - 1;
                                            return;
                                        }

                                        BlockStack.Push(new PreprocessorBlock(BlockType.SwitchBlock));
                                    }
                                    else if (TextEdit.RemoveWhitespace(line) == Keywords.Default + ":")
                                    {
                                        // As with case, a fall-through into default gets "goto
                                        // default;" written before it.
                                        InMethodBody = true;

                                        if (ControlStatementParser.PreviousSectionFallsThrough(line, lines, lineIndex))
                                        {
                                            outerOutput.Append("\r\n" + LineText.Indentation(line) + OutputConstants.Indent + "goto " + line.Trim().TrimEnd(new char[2] { ':', ' ' }) + ";");
                                        }

                                        // A default label directly followed by the switch's
                                        // closing brace gets "break;" inserted before that brace,
                                        // since a C# switch section needs a statement.
                                        int nextIndex = LineSearch.NextCodeLine(lines, lineIndex + 1);
                                        if (nextIndex > -1 && lines[nextIndex].Trim().StartsWith('}'))
                                        {
                                            lines.Insert(nextIndex, LineText.Indentation(line) + OutputConstants.Indent + "break;");
                                        }
                                    }
                                    else if (LineClassifier.HasMultipleStatements(line))
                                    {
                                        // The line is split into separate statements in the list
                                        // and nothing is written now; the parts are converted on
                                        // later calls.
                                        LineSearch.ConvertMultiStatementLine(ref line, lines, lineIndex);
                                        return;
                                    }
                                    else if (InMethodBody && Expressions.IsVariableDeclaration(line, out bool isMemberPointer, out bool isRValueReference))
                                    {
                                        // Extern locals and data-member pointers are commented out
                                        // with a note. An rvalue reference is only noted and goes
                                        // to the finishing block unchanged.
                                        if (LineText.IndexOfCode(line, Keywords.Extern, 0, true) > -1)
                                        {
                                            ConversionComments.AddPendingComment(ConversionIssue.ExternVariableDeclarations);
                                            line = Comments.CommentOut(line);

                                            goto finishWithSpecialCase;
                                        }

                                        if (isMemberPointer)
                                        {
                                            ConversionComments.AddPendingComment(ConversionIssue.DataMemberPointer);
                                            line = Comments.CommentOut(line);

                                            goto finishWithSpecialCase;
                                        }


                                        if (isRValueReference)
                                        {
                                            ConversionComments.AddPendingComment(ConversionIssue.RValueReference);

                                            goto finishWithSpecialCase;
                                        }


                                        // Converts the local declaration in place with the current
                                        // block depth. isLocalDeclaration then tells later passes
                                        // the line declares something.
                                        CSharpBuilder.ConvertLocalDeclaration(ref line, lines, lineIndex, ref insertionIndex, true, BlockStack.Count, out declaredType);
                                        isLocalDeclaration = true;
                                    }

                                    // A default-constructed template parameter becomes default(T).
                                    // For example, "T x = T();" becomes "T x = default(T);", for
                                    // both class and method template parameters.
                                    ConvertDefaultConstructions(ref line, CustomScope.Current.CurrentTemplateParameters);
                                    ConvertDefaultConstructions(ref line, CustomScope.Current.MethodTemplateParameters);

                                    // Inside a converted member operator, the word this becomes
                                    // the implied-object parameter name, and AddTemplateMethod
                                    // rewrites the line with that name.
                                    if (hasOperatorOverload)
                                    {
                                        line = LineText.ReplaceWord(line, "this", ImpliedObjectName, true, true);
                                        AppData.Instance.AddTemplateMethod(ref line, ImpliedObjectName, isLocalDeclaration);
                                    }

                                    // A recognised lock guard becomes a lock statement whose own
                                    // block is pushed, and the line skips the remaining passes.
                                    if (ConvertLock(ref line, lines, lineIndex))
                                    {
                                        BlockStack.Push(new PreprocessorBlock(BlockType.ConvertedLockBlock));
                                        goto finishWithSpecialCase;
                                    }

                                    // Literal, library-call and stream passes run in this order.
                                    // Each works on the text left by the previous one, so
                                    // reordering changes which pattern each pass sees.
                                    StandardLibraryConversion.ConvertDynamicLibraryCalls(ref line, replacements, functionInfos, blockEndComments);
                                    GlobalClassConversion.QualifyGlobalMemberReferences(ref line, declaredType);
                                    LineConversionSteps.ConvertStringLiterals(ref line, false);
                                    StatementRewrites.ConvertTrueFalseMacros(ref line);
                                    LineConversionSteps.ConvertNumericLiterals(ref line);
                                    LineConversionSteps.ConvertNullLiterals(ref line);

                                    // When the cin, cout or console converter reports the line
                                    // handled, it has already written its output, and the call
                                    // ends.
                                    Convert_cin.convertCin(ref line, output, lines, lineIndex, endsDoWhile, out bool handled);
                                    if (handled)
                                        return;

                                    CoutConverter.ConvertCout(ref line, output, lines, lineIndex, endsDoWhile, out handled);
                                    if (handled)
                                        return;

                                    StandardLibraryConversion.ConvertConsoleFunctions(ref line, lines, ref insertionIndex, isLocalDeclaration, out handled);
                                    if (handled)
                                        return;

                                    // C-string, constructor, limit, math, utility and
                                    // string-conversion calls are rewritten before casts and
                                    // sizeof, on every kind of line that reaches here.
                                    LibraryCallConversion.ConvertCStringFunctions(ref line);
                                    LibraryCallConversion.ConvertConstructorCalls(ref line);
                                    StandardLibraryConversion.ConvertLimitConstants(ref line);
                                    StandardLibraryConversion.ConvertMathFunctions(ref line);
                                    StandardLibraryConversion.ConvertUtilityFunctions(ref line);
                                    StandardLibraryConversion.ConvertStringConversions(ref line);
                                    ConvertCasts(ref line);
                                    StatementRewrites.ConvertFunctionalCasts(ref line);
                                    StatementRewrites.CommentOutStaticAssert(ref line);
                                    LineClassifier.ReportInlineAssembly(line);
                                    LineConversionSteps.ConvertVoidCast(ref line);
                                    LibraryCallConversion.ConvertStringMembers(ref line, isLocalDeclaration);
                                    ConvertTypeId(ref line);

                                    // va_list, va_start and va_end lines become comment-outs and
                                    // go straight to the finishing block. va_arg uses are
                                    // rewritten in place and the line continues.
                                    if (hasVariadicParameters)
                                    {
                                        ConvertVariadicArguments(ref line, output, out bool variadicHandled);
                                        if (variadicHandled)
                                            goto finishWithSpecialCase;
                                    }
                                }

                                // Global-scope "::" qualifiers are converted on every line except
                                // headers.
                                if (LineClassifier.IsHeaderKind(statementType) == false)
                                {
                                    MultiLineStatementLogic.ConvertGlobalScopeQualifiers(ref line, isFieldDeclaration);
                                }

                                // Only method logic, method and constructor headers and fields get
                                // the stream namespace changes.
                                switch (statementType)
                                {
                                    case LineKind.MethodLogic:
                                    case LineKind.StandardMethodHeader:
                                    case LineKind.ConstructorMethodHeader:
                                    case LineKind.FieldDeclaration:
                                        extendedCppMethods.applyCppFunctionStreamNamespaceChanges(ref line, CurrentNamespace, "");

                                        break;
                                }

                                // With concept info present, the returned expression of a
                                // LineKind.None return statement may be qualified. For "return
                                // x;", the text "x" goes to QualifyValue and the line is rebuilt
                                // only if it reports a change.
                                if (statementType == LineKind.None && LineText.MatchesAt(line, 0, Keywords.Return, true, true) && !object.ReferenceEquals(conceptInfo, null))
                                {
                                    int keywordIndex = TextEdit.IndexOfText(line, Keywords.Return);
                                    if (keywordIndex > -1)
                                    {
                                        string expression = line.Substring(keywordIndex + Keywords.Return.Length).TrimStart().TrimEnd(new char[2] { ';', ' ' });
                                        if (conceptInfo.QualifyValue(ref expression, false))
                                        {
                                            line = LineText.Indentation(line) + Keywords.Return + " " + expression + ";";
                                        }
                                    }
                                }

                                // These run for every kind of line. Calling conventions are
                                // removed and pointer indexing is converted before any member
                                // access is rewritten.
                                StatementRewrites.RemoveCallingConventions(ref line);

                                // The dereference of "this" is dropped, and so is that of each
                                // by-reference parameter of the current method.
                                PointerArrayConversion.IndexIdentifiers(ref line, identifierUsage);
                                PointerArrayConversion.RemoveDereference(ref line, Keywords.This);
                                // "*r" of a parameter passed by reference is its value, "r" in C#.
                                foreach (string byReferenceParameter in byReferenceParameters)
                                    PointerArrayConversion.RemoveDereference(ref line, byReferenceParameter);

                                // Address-of, numeric limits, base-class calls and the this
                                // pointer are converted only for LineKind.None lines and fields.
                                if (statementType == LineKind.None || statementType == LineKind.FieldDeclaration)
                                {
                                    PointerArrayConversion.SimplifyAddressOf(ref line);
                                    StandardLibraryConversion.ConvertNumericLimits(ref line);

                                    LineConversionSteps.ConvertBaseClassCalls(ref line, CustomScope.Current.CurrentBaseTypes, isStaticMethod, "", isLocalDeclaration || isFieldDeclaration);

                                    LineConversionSteps.ConvertThisPointer(ref line, isStaticMethod);
                                }

                                if (statementType == LineKind.None || statementType == LineKind.FieldDeclaration)
                                {
                                    // Member references and member access are converted in two
                                    // passes. The first (firstPass true) runs only when this
                                    // option is set. The second always runs for plain statements
                                    // and fields. Between them, ConvertArrowOperator adjusts the line.
                                    if (AcquireSourceInfo.OperatorOverloadFound)
                                    {
                                        // First pass. A "ignore" result from
                                        // ConvertMemberReferences ends the call with nothing
                                        // written.
                                        ConvertMemberReferences(ref line, statementType, isLocalDeclaration, out bool ignoreLine, true);
                                        if (ignoreLine)
                                            return;

                                        // Member access is not rewritten inside interfaces, nor on
                                        // field lines.
                                        if (!inInterface && statementType == LineKind.None)
                                        {
                                            ConvertMemberAccess(ref line, statementType, isLocalDeclaration, true);
                                        }
                                    }
                                }

                                // Runs for every kind of line, between the two member passes.
                                LineConversionSteps.ConvertArrowOperator(ref line);


                                if (statementType == LineKind.None || statementType == LineKind.FieldDeclaration)
                                {
                                    // Class references are prefixed using the method's name and
                                    // its moved static locals before the second member pass.
                                    AppMemoryVariableConstraintsExtensions.PrefixClassReferences(ref line, CurrentMethodName, methodLocals);

                                    // The second pass's out flag is not read. The "ignore" check
                                    // below tests the same condition, because
                                    // ConvertMemberReferences sets the flag exactly when the line
                                    // equals "ignore".
                                    ConvertMemberReferences(ref line, statementType, isLocalDeclaration, out bool secondIgnore, false);
                                    if (line == "ignore")
                                        return;


                                    // Constructor calls are wrapped and updated, then member
                                    // access is converted, only for LineKind.None lines outside
                                    // interfaces.
                                    if (!inInterface && statementType == LineKind.None)
                                    {
                                        AppData.Instance.WrapConstructorCallsForMemberAccess(ref line, false);
                                        AppData.Instance
                                            .UpdateConstructorCalls(ref line, CustomScope.Current.CurrentBaseTypes,
                                            isLocalDeclaration || statementType == LineKind.FieldDeclaration);

                                        ConvertMemberAccess(ref line, statementType, isLocalDeclaration, false);
                                    }

                                    // Condition rewriting, move and forward removal, sizeof,
                                    // tuple, is_enum and format conversions apply to LineKind.None
                                    // lines and fields only.
                                    ConvertConditions(ref line);
                                    LineConversionSteps.RemoveMoveAndForward(ref line);
                                    ConvertSizeOf(ref line);
                                    StandardLibraryConversion.ConvertTupleConstruction(ref line);
                                    StandardLibraryConversion.ConvertIsEnum(ref line);
                                    LibraryCallConversion.ConvertStdFormat(ref line);
                                }

                                // delete and memory functions are converted on every kind of line.
                                ConvertDelete(ref line);
                                LibraryCallConversion.ConvertMemoryFunctions(ref line);

                                if (statementType == LineKind.None)
                                {
                                    ConvertThrow(ref line);
                                    CollectionTypes.ConvertTypeNames(ref line);
                                    LibraryCallConversion.ConvertConstructorCalls(ref line);

                                    // ConvertTie writes its own output when it returns true, so
                                    // the call ends here.
                                    if (StandardLibraryConversion.ConvertTie(ref line, output))
                                    {
                                        return;
                                    }

                                    ConvertStructuredBinding(ref line);
                                }
                                // Target-typed new is applied to local and field declarations
                                // only, and only when the option is on.
                                if ((isLocalDeclaration || isFieldDeclaration) && Options.ConversionOptions.UseTargetTypedNew)
                                {
                                    CodeHelpers.UseTargetTypedNew(ref line);
                                }
                            }

                            // Spacing and renames apply to every line that reaches the end of
                            // normal conversion, but not to lines that jump straight to the
                            // finishing block.
                            StatementCleanup.TidySpacing(ref line);
                            NameConversion.ApplyRenames(ref line);
                        }
                    }

                }
            }
            // Shared ending, reached by falling through and by every goto above. It writes
            // directives, notes, attributes, the line and its trailing comment, in that order.
            finishWithSpecialCase:
            {

                // Empty lines and lines starting with a line comment skip the optional-type,
                // type-name and using-removal steps.
                if (line.Length > 0 && !LineText.MatchesAt(line, 0, Comments.LineCommentStart, true, true))
                {
                    StandardLibraryConversion.ConvertOptionalType(ref line);

                    CollectionTypes.ConvertTypeNames(ref line);

                    // Unneeded using statements are removed when merging, when no static wrapper
                    // exists yet, or when output is not limited to one file.
                    if (ConversionState.IsMerging || GlobalClassConversion.NamespaceAlreadyExists(output) == false || Options.OutputOptions.OutputOnlyOneFile == false)
                        UsingTracker.RemoveUnneededUsingStatements(ref line);
                }

                // Pending directives are flushed before the line so they appear above it.
                if (directiveLines.Count > 0)
                    LineConversionSteps.FlushDirectiveLines(directiveLines, output, GlobalClassConversion.NamespaceAlreadyExists(output), ref outputLineCount);

                // Pending notes are written only when this call starts a statement.
                if (continuing == false)
                {
                    ConversionComments.WritePendingComments(output);
                }

                // Each attribute goes on its own line above the declaration, one unit deeper
                // inside the static wrapper. For example, "[A][B]" becomes two lines.
                if (hasAttributes)
                {
                    foreach (string attribute in SplitAttributes(attributes))
                    {
                        if (GlobalClassConversion.NamespaceAlreadyExists(output))
                            output.Append("\r\n" + OutputConstants.Indent + LineText.Indentation(line) + attribute);
                        else
                            output.Append("\r\n" + LineText.Indentation(line) + attribute);
                    }
                }


                // When ExpandLambdaTokens returns false, the line is appended normally. A "\r\n"
                // separator is added only when output already holds text, and a non-empty line
                // gets one extra indent unit inside the static wrapper.
                if (!LambdaTokenLogic.ExpandLambdaTokens(ref line, output, this))
                {
                    if (GlobalClassConversion.NamespaceAlreadyExists(output) && line.Length > 0)
                    {
                        output.Append((output.Length > 0 ? "\r\n" : "") + OutputConstants.Indent + line);
                    }
                    else
                    {
                        output.Append((output.Length > 0 ? "\r\n" : "") + line);
                    }
                }

                // The trailing comment is appended to the end of the last written line, whichever
                // path wrote it.
                if (trailingComment.Length > 0)
                {
                    output.Append(" " + Comments.LineCommentStart + trailingComment);
                }


                if (endsDoWhile && BlockStack.Count > 0)
                {
                    bool closedClass;
                    bool closedInterface;
                    bool closedMethod;
                    bool closedEnum;
                    bool closedNamespace;
                    // onlyIfWaiting is false, so the DoWhileBlock is removed whatever its state.
                    PopBlock(lines, lineIndex, false,
                        out closedClass, out closedInterface, out closedMethod, out closedEnum, out closedNamespace);

                    // Count + 1 is the depth before the do-while block was popped.
                    AppData.Instance.AddMethod(BlockStack.Count + 1);
                }
            }
        }
        catch (Exception exception)
        {
            // The error is written to output in place of the line, and the line's partial result
            // is discarded.
            ConversionComments.WriteConversionError(output, continuing, exception);
        }
    }

    /// <summary>
    /// Called when a method or constructor block closes and when a class closes. It does not touch
    /// BlockStack, templateClause, requiresClause or defaultAccess, which follow type and template
    /// lines.
    /// </summary>
    private void ResetMethodState()
    {
        CustomScope.Current.ClearTemplateParameters();
        InMethodBody = false;
        hasOperatorOverload = false;
        CurrentMethodName = "";
        hasDestructor = false;
        conceptFlag = false;
        isStaticMethod = false;
        hasVariadicParameters = false;
        byReferenceParameters.Clear();
        paramCountDeclared = false;
        callsBaseDispose = false;
        conceptInfo = null;
        methodLocals.Clear();
        SharedState.ClearMethodState();
    }

    /// <summary>
    /// The extra unit a line written to the static wrapper gets, because the wrapper's members sit
    /// inside the generated class; "" for any other output.
    /// </summary>
    private static string WrapperIndent(StringBuilder output)
    {
        return GlobalClassConversion.NamespaceAlreadyExists(output) ? OutputConstants.Indent : "";
    }

    /// <summary>
    /// Writes a blank line, then each collected comment on its own unindented line, then empties
    /// the set. Nothing is written when the set is empty.
    /// </summary>
    internal void WriteBlockEndComments(StringBuilder output) //attach documentation at end of block
    {
        if (blockEndComments.Count > 0)
        {
            output.Append("\r\n");

            foreach (string comment in blockEndComments)
            {
                output.Append("\r\n" + comment);
            }

            blockEndComments.Clear();
        }
    }


    /// <summary>
    /// Runs AddTemplateMethods for the current type, then, only inside a type, for each name in
    /// NamespaceFullNamesContainingEnum, and then the enclosing-type and qualified-call updates.
    /// The same firstPass value reaches every call.
    /// </summary>
    private void ConvertMemberAccess(ref string line, LineKind statementType, bool isDeclaration, bool firstPass)
    {
        AppData.Instance.AddTemplateMethods(ref line, CustomScope.Current.GetCurrentTypeName(), false, isDeclaration || statementType == LineKind.FieldDeclaration, identifierUsage, firstPass);

        if (CustomScope.Current.GetCurrentTypeName().Length > 0)
        {
            if (AppData.Instance.NamespaceFullNamesContainingEnum != null)
            {
                foreach (string baseClass in AppData.Instance.NamespaceFullNamesContainingEnum)
                {
                    AppData.Instance.AddTemplateMethods(ref line, baseClass, true, isDeclaration || statementType == LineKind.FieldDeclaration, identifierUsage, firstPass);
                }
            }
        }

        AppData.Instance.AddTemplateMethodsForEnclosingType(ref line, CustomScope.Current.GetCurrentTypeName(), isDeclaration || statementType == LineKind.FieldDeclaration, identifierUsage, firstPass);
        AppData.Instance.UpdateQualifiedTemplateMethodCalls(ref line, CustomScope.Current.GetCurrentTypeName(), isDeclaration || statementType == LineKind.FieldDeclaration, identifierUsage, firstPass);
    }


    /// <summary>
    /// Follows the same order as ConvertMemberAccess for member references, plus global members for
    /// LineKind.None lines. ignoreLine reports when any of these updates turned the line into the
    /// "ignore" marker.
    /// </summary>
    private void ConvertMemberReferences(ref string line, LineKind statementType, bool isDeclaration, out bool ignoreLine, bool firstPass)
    {
        AppData.Instance.UpdateMembers(ref line, CustomScope.Current.GetCurrentTypeName(), false, isDeclaration || statementType == LineKind.FieldDeclaration, firstPass);

        if (CustomScope.Current.GetCurrentTypeName().Length > 0)
        {
            if (AppData.Instance.NamespaceFullNamesContainingEnum != null)
            {
                foreach (string baseClass in AppData.Instance.NamespaceFullNamesContainingEnum)
                {
                    AppData.Instance.UpdateMembers(ref line, baseClass, true, isDeclaration || statementType == LineKind.FieldDeclaration, firstPass);
                }
            }
        }

        AppData.Instance.UpdateMembersForEnclosingType(ref line, CustomScope.Current.GetCurrentTypeName(), isDeclaration || statementType == LineKind.FieldDeclaration, firstPass);
        AppData.Instance.UpdateQualifiedMemberReferences(ref line, CustomScope.Current.GetCurrentTypeName(), isDeclaration || statementType == LineKind.FieldDeclaration, firstPass);

        if (statementType == LineKind.None)
        {
            AppData.Instance.UpdateGlobalMembers(ref line, CustomScope.Current.GetCurrentTypeName(), isDeclaration, firstPass);
        }

        if (line == "ignore")
        {
            ignoreLine = true;
            return;
        }

        ignoreLine = false;
    }

    /// <summary>
    /// Converts a method or function-pointer header. Several helpers run in order: declaration
    /// matching sets the method name and the prototype and declaration flags, then parameter
    /// conversion, then modifier rules (override, new, static, access), operator rewriting and
    /// constraints. It pushes a MethodBlock for definitions and sets per-method state that
    /// ResetMethodState later clears. Its out values tell ProcessLine whether to write the line,
    /// skip it, or finish with a commented-out form.
    /// </summary>
    private void ConvertMethodHeader(ref string line, ref LineKind statementType, bool isStaticContext, ref StringBuilder output, StringBuilder outerOutput,
        List<string> lines, ref int lineIndex, ref int insertionIndex, bool hasBody, string attributes, bool isFunctionPointer,
        ref string trailingComment, out bool skipRest, out bool commentedOut, List<string> extraLines, out bool needsEndif)
    {
        skipRest = false;
        commentedOut = false;
        needsEndif = false;

        // A header made by a macro is commented out and its trailing comment dropped, and
        // ProcessLine sends it to the finishing block.
        if (LineClassifier.IsMacroMethodHeader(line))
        {
            commentedOut = true;
            line = Comments.CommentOut(line);
            trailingComment = "";
            return;
        }
        // Old-style parameter declarations are folded into the header and may change
        // statementType.
        MethodHeaderDefinitionSupport.ConvertOldStyleParameterDeclarations(ref line, ref statementType, lines, lineIndex);

        // An orphaned header that IsTemplateSpecializationImplementation accepts is skipped
        // entirely.
        bool isOrphan = CodeFixMethods.IsOrphanedMethodHeader(statementType, line);
        if (isOrphan && LineClassifier.IsTemplateSpecializationImplementation(line, lines, lineIndex))
        {
            skipRest = true;
            return;
        }

        // A namespace-level method outside an interface goes into the static wrapper. An orphan
        // goes to outerOutput instead.
        if (isStaticContext && CustomScope.Current.TypeDepth == 0 && !inInterface && !isOrphan && !isFunctionPointer)
        {
            GlobalClassConversion.GetClassString(ref output);
        }
        else if (isOrphan)
        {
            output = outerOutput;
        }


        string className = CustomScope.Current.GetCurrentTypeName();

        bool isDeclaration = false;
        bool marksDisposable = false;
        bool alreadyConverted;
        bool isPrototype;
        string methodName;
        bool implementationNotFound;
        bool skipAccessModifier;
        // Matches the header against known declarations. It sets the method name and reports
        // whether the header was already converted, is only a prototype, has no implementation, or
        // must not get an access modifier, and may return extra lines to insert.
        MethodHeaderDefinitionSupport.ConvertMethodHeaderDeclaration(ref line, ref statementType, true, lines, ref lineIndex,
            output, ref insertionIndex, hasBody, className, closedBlockName, attributes, Identifiers.IdentifierBefore(CurrentNamespace, -1),
                out alreadyConverted, out isPrototype, out methodName,
                out implementationNotFound, out skipAccessModifier, extraLines, out needsEndif, null);

        CurrentMethodName = methodName;
        // Prototypes and headers that are already converted skip parameter conversion, but CurrentMethodName
        // still keeps the method name.
        if (!alreadyConverted && !isPrototype)
        {
            // A function pointer is converted first, and the line is then checked again, since a
            // header can still hold a function-pointer type that needs its own conversion.
            if (isFunctionPointer)
            {
                MethodHeaderDefinitionSupport.ConvertFunctionPointerDeclaration(ref line, lines, ref insertionIndex, InMethodBody, false, false, defaultAccess);
            }

            if (LineClassifier.IsFunctionPointerDeclaration(line))
            {
                if (LineClassifier.TryGetFunctionPointerType(line, out string pointerDeclaration))
                {
                    MethodHeaderConverter.ConvertFunctionPointerDeclaration(ref line, ref pointerDeclaration, this, lines, lineIndex, ref insertionIndex, output, defaultAccess);
                }
            }

            bool defaultCase;

            // Converts the parameter list. It may change isPrototype, gives isDeclaration, and
            // sets callsBaseDispose for the method's closing brace.
            MethodHeaderDefinitionSupport.ConvertMethodHeader(ref line, statementType, true, lines, lineIndex,
                className, out isPrototype, ref methodName, out isDeclaration, implementationNotFound,
                out callsBaseDispose, out defaultCase, out marksDisposable);

            CurrentMethodName = methodName;
        }

        if (marksDisposable)
        {
            hasDestructor = true;
        }

        // Extra lines to insert end the conversion here. ProcessLine inserts them and writes
        // nothing for this line.
        if (extraLines.Count > 0)
        {
            return;
        }
        if (alreadyConverted)
        {
            skipRest = true;
            return;
        }

        // Read from the converted line, so it reflects what header conversion kept.
        bool isStatic = LineText.IndexOfCode(line, Keywords.Static, 0, true) > -1;

        if (!isFunctionPointer && !isDeclaration && !skipAccessModifier)
        {
            MethodHeaderDefinitionSupport.MoveNestedTypeDefinitionsAfterClass(lines, lineIndex);

            // When static locals are moved out of the method body, the list has changed. lineIndex
            // steps back, InMethodBody is cleared and nothing is written, so the header is reached
            // again on a later call.
            if (AppMemoryVariableConstraintsExtensions.MoveStaticLocalVariables(lines, lineIndex, isStatic || (GlobalClassConversion.NamespaceAlreadyExists(output) && !isOrphan), methodLocals, CurrentMethodName, defaultAccess))
            {
                skipRest = true;
                InMethodBody = false;
                lineIndex -= 1;

                return;
            }
        }

        // Only a definition opens a method body. Declarations, function pointers and headers with
        // skipAccessModifier push no block.
        if (!isDeclaration && !isFunctionPointer && !skipAccessModifier)
        {
            InMethodBody = true;
            BlockStack.Push(new PreprocessorBlock(BlockType.MethodBlock));
        }

        // A prototype produces no method block. Without an implementation, it is commented out
        // with a note when merging, or otherwise given a marker plus the full class name, "-" and
        // the method name. With an implementation, the line continues unchanged through
        // ProcessLine.
        if (isPrototype)
        {
            if (implementationNotFound)
            {
                if (ConversionState.IsMerging)
                {
                    ConversionComments.AddPendingComment(ConversionIssue.MethodImplementationNotFound);
                    line = Comments.CommentOut(line);
                }
                else
                {
                    line = Comments.CommentOut(line) + "Dorbevo Method Implementation Not Found" + CustomScope.Current.CurrentFullyQualifiedClassName + "-" + CurrentMethodName;
                }

                commentedOut = true;
            }

            return;
        }
        else if (isStatic && isFunctionPointer)
        {
            // A function pointer drops its static word, and isStatic is reset to false so later
            // static handling skips it.
            line = LineText.ReplaceWord(line, Keywords.Static + " ", "", false, true);
            isStatic = false;
        }

        isStaticMethod = isStatic;

        // Counted before MethodHeaderConverter rewrites the parameters. RenameClashingMethod later
        // receives this original count.
        int parameterCount = LineClassifier.GetParameterCount(line);

        List<string> pendingLines = new List<string>();

        ReturnTypeInfo conceptSource;


        bool addPendingLines;
        MethodHeaderConverter.ConvertMethodHeader(ref line, lines, ref lineIndex, ref insertionIndex, output, CurrentMethodName,
            out hasVariadicParameters, pendingLines, className, CustomScope.Current.CurrentBaseTypes, isDeclaration, isStatic, templateClause, out conceptFlag,
            false, functionInfos, defaultAccess, false, statementType, this, out conceptSource, out addPendingLines, "");
        // Records the ref, out and in parameters so ProcessLine strips their dereferences in the
        // body.
        PointerArrayConversion.CollectByReferenceParameters(line, byReferenceParameters);

        // For each user base type that reports the method with removeModifier set, the override
        // word is removed from the line.
        if (LineText.IndexOfWord(line, Keywords.Override, 0, true) > -1)
        {
            IReadOnlyList<BaseTypeInfo> baseTypes = CustomScope.Current.CurrentBaseTypes;
            if (baseTypes != null)
            {
                foreach (BaseTypeInfo baseType in baseTypes)
                {
                    if (baseType.IsUserType)
                    {
                        UserCode baseTypeInfo = AppData.Instance.GetClassByFullName(baseType.QualifiedName, baseType.TemplateArity);

                        if (baseTypeInfo != null && baseTypeInfo.HasMethod(CurrentMethodName, ConversionState.CurrentStatement, out bool removeModifier, out _))
                        {
                            if (removeModifier)
                            {
                                line = LineText.ReplaceWord(line, Keywords.Override + " ", "", false, true);
                            }
                        }
                    }
                }
            }
        }




        // Main is never renamed. For other methods a rename from AppData replaces the name in the
        // line, and a conflict kind other than None is reported first.
        if (!LineText.MatchesAt(line, 0, "static void Main(", true, true) && !LineText.MatchesAt(line, 0, "static int Main(", true, true)
            && AppData.Instance.TryGetRenamedMethodName(out string newMethodName,
                out NameConflictKind changeAccessTo))
        {
            if (changeAccessTo != NameConflictKind.None)
            {
                AppData.Instance.ReportNameConflict(CurrentMethodName, changeAccessTo);
            }
            line = LineText.ReplaceWord(line, CurrentMethodName, newMethodName, false, true);
            CurrentMethodName = newMethodName;
        }

        // Concept info is kept only when header conversion returned a return-type source, and it
        // is replaced on every method header.
        if (!ReferenceEquals(conceptSource, null))
        {
            conceptInfo = new ValueQualifier(conceptSource.TypeName, conceptSource.TemplateClause, conceptSource.ArrayClause, conceptFlag);
        }
        else
        {
            conceptInfo = null;
        }



        // An orphan's trailing comment gets a marker plus the method name, and the current
        // namespace after ':' when inside one.
        if (isOrphan)
        {
            trailingComment = trailingComment + "Dorbevo Orphaned Method Implementation" + CurrentMethodName;

            // Example: an orphan "Run" in scope "A" adds "Dorbevo Orphaned Method
            // ImplementationRun:A" to the trailing comment.
            if (CustomScope.Current.NamespaceDepth > 0)
            {
                string scope = ":";
                scope += CustomScope.Current.CurrentNamespace;
                trailingComment = trailingComment + scope;
            }
        }

        // A definition without a matching implementation is commented out in the same two ways as
        // a prototype, and ProcessLine then finishes the line.
        if (implementationNotFound)
        {
            if (ConversionState.IsMerging)
            {
                ConversionComments.AddPendingComment(ConversionIssue.MethodImplementationNotFound);
                line = Comments.CommentOut(line);
            }
            else
            {
                line = Comments.CommentOut(line) + "Dorbevo Method Implementation Not Found" + CustomScope.Current.CurrentFullyQualifiedClassName + "-" + CurrentMethodName;
            }

            commentedOut = true;
            return;
        }

        // The template clause belongs to this method only and is cleared once the header is
        // converted.
        templateClause = "";

        // In a declaration a leading virtual is removed. A pure declaration ending in "=0;" loses
        // its zero initializer and becomes abstract, unless it is inside an interface.
        if (isDeclaration)
        {
            if (LineText.MatchesAt(line, 0, Keywords.Virtual, true, true))
            {
                line = LineText.ReplaceWord(line, Keywords.Virtual + " ", "", false, true);
            }

            if (TextEdit.EndsWithCode(TextEdit.RemoveWhitespace(line), "=0;"))
            {
                MethodHeaderDefinitionSupport.RemoveZeroInitializations(ref line);

                if (!inInterface)
                {
                    line = LineText.Indentation(line) + Keywords.Abstract + " " + line.Trim();
                }

            }
        }

        bool isIndexer = false;

        // The accessor name is then reduced to a property name by dropping its first three
        // characters; "GetSize" leaves "Size".
        if (statementType == LineKind.DeclspecProperty)
        {
            // An accessor that a __declspec(property(get=..., put=...)) names may have any name:
            // it is renamed to the getter or setter prefix plus the property name.
            if (SourcePreScanner.IsPropertyAccessor(CurrentMethodName, out string declspecPropertyName, out bool isGetAccessor))
            {
                string accessorName = (isGetAccessor ? DeclarationParser.GetterPrefix : DeclarationParser.SetterPrefix) + declspecPropertyName;
                line = LineText.ReplaceText(line, " " + CurrentMethodName, " " + accessorName, false, true);
                CurrentMethodName = accessorName;
            }

            string propertyName = CurrentMethodName.Substring(3);

            // Only a definition is turned into a property body. A declaration just gets the
            // renamed header.
            if (!isDeclaration)
            {
                MethodHeaderConverter.ConvertAccessorToProperty(ref line, this, propertyName, lines, lineIndex, className, output);
            }

            line = LineText.ReplaceText(line, " " + CurrentMethodName, " " + propertyName, false, true);

            // "__property " is removed only when the line has a trailing comment, and that comment
            // is dropped with it.
            int propertyIndex = LineText.IndexOfWord(line, "__property ", 0, true);
            if (propertyIndex > -1 && trailingComment.Length > 0)
            {
                trailingComment = "";
                line = line.Remove(propertyIndex, "__property ".Length);
            }
        }
        else
        if (LineClassifier.IsIndexerOperator(line))
        {
            // isIndexer keeps the indexer out of the operator handling below.
            isIndexer = true;

            // Tested on the statement text with whitespace removed. For example, "T&
            // operator[](int i)" becomes "T&operator[](inti)", which contains "&operator".
            bool returnsReference = TextEdit.RemoveWhitespace(ConversionState.CurrentStatement).Contains("&operator");

            MethodHeaderConverter.ConvertIndexerOperator(ref line, lines, lineIndex, isDeclaration, returnsReference);
        }


        bool isOperator = false;
        bool isIndirection = false;
        bool isCallOperator = false;

        if (!isIndexer)
        {
            // An operator name yields its symbol, for example "operator+" gives "+" and "operator
            // bool" gives "bool".
            isOperator = LineText.MatchesAt(CurrentMethodName, 0, Keywords.Operator, false, true);

            string operatorSymbol = "";
            bool cannotOverload = false;
            if (isOperator)
            {
                operatorSymbol = CurrentMethodName.Substring(Keywords.Operator.Length).Trim();

                // For conversion operators the '*' is removed before the parameter list. They are
                // marked explicit when the source says explicit, and implicit when the operator
                // symbol starts with a character IsIdentifierStart accepts, except for new and delete.
                if (LineText.IndexOfWord(line, "explicit", 0, true) > -1)
                {
                    // For example, "explicit operator int*()" loses the '*' before "(", giving
                    // "explicit operator int()". An orphan moves explicit next to the operator
                    // word and records it in the marker.
                    line = line.Replace("*(", "(");
                    line = line.Replace("* (", "(");

                    if (isOrphan)
                    {
                        trailingComment = trailingComment.Replace("Dorbevo Orphaned Method Implementation", "Dorbevo Orphaned Method Implementationexplicit ");
                        line = LineText.ReplaceWord(line, "explicit ", "", false, true);
                        line = LineText.ReplaceText(line, Keywords.Operator, "explicit " + Keywords.Operator, false, true);
                    }
                }
                else if ((operatorSymbol.Length > 0 && Identifiers.IsIdentifierStart(operatorSymbol[0]) && operatorSymbol != "delete" && operatorSymbol != "delete[]" && operatorSymbol != "new" && operatorSymbol != "new[]"))
                {
                    // A conversion operator without explicit becomes implicit. For example,
                    // "operator bool()" becomes "implicit operator bool()". new and delete are
                    // excluded.
                    line = LineText.ReplaceText(line, Keywords.Operator, "implicit " + Keywords.Operator, false, true);
                    line = line.Replace("*(", "(");
                    line = line.Replace("* (", "(");

                    if (isOrphan)
                    {
                        trailingComment = trailingComment.Replace("Dorbevo Orphaned Method Implementation", "Dorbevo Orphaned Method Implementationimplicit ");
                    }
                }

                // Operators C# cannot overload are noted, and the member-operator rewriting below
                // is skipped for them.
                if (!StatementFinisher.CanConvertOperator(operatorSymbol))
                {
                    ConversionComments.AddPendingComment(ConversionIssue.OperatorCannotBeOverloaded, operatorSymbol);

                    cannotOverload = true;
                }

                // Spacing around the operator name depends on the parameter count, which is
                // measured again on the current line.
                line = LineNormalizer.SpaceOperatorName(line, operatorSymbol, LineClassifier.GetParameterCount(line));
            }

            // Only a header ending in ')' inside a named class is rewritten. The call operator
            // becomes the functor method name, and other non-static operators are checked by
            // operand count.
            if (isOperator && !cannotOverload && line.EndsWith(')') && className.Length > 0)
            {
                int openParen = Brackets.FindOpening(line, line.Length - 1);

                if (openParen > -1)
                {
                    if (operatorSymbol == "()")
                    {
                        isCallOperator = true;

                        line = LineText.ReplaceWord(line, Keywords.Operator + " ()", TypeHandlerConversion.FunctorMethodName, false, true);
                    }
                    else if (!isStatic)
                    {
                        // Operands are counted outside brackets, so commas in template arguments
                        // do not count: "" gives 0 and "int a, std::pair<int, int> b" gives 2.
                        string parameters = Brackets.InnerRaw(line, openParen);
                        int operandCount;
                        if (parameters.Length > 0)
                        {
                            operandCount = LineText.SplitOutsideBrackets(parameters, ',', false).Count;
                        }
                        else
                        {
                            operandCount = 0;
                        }

                        if (LineClassifier.IsConvertibleMemberOperator(operatorSymbol, operandCount))
                        {
                            // "->" becomes a method named dereference, and a unary "*" one named
                            // indirection. Both are excluded from the static step below.
                            if (operatorSymbol == "->")
                            {
                                line = line.Replace("operator ->", "dereference");
                                isIndirection = true;
                            }
                            else if (operatorSymbol == "*" && operandCount == 0)
                            {
                                line = line.Replace("operator *", "indirection");
                                isIndirection = true;
                            }
                            else
                            {
                                // Any other convertible member operator gains the object as its
                                // first parameter. In class Vec, "operator+(const Vec& o)" becomes
                                // "operator+(Vec impliedObject, const Vec& o)". The replaced range
                                // runs from after "(" to before the final ")".
                                hasOperatorOverload = true;

                                string newParameters;
                                if (parameters.Length > 0)
                                {
                                    newParameters = className + " " + ImpliedObjectName + ", " + parameters;
                                }
                                else
                                {
                                    newParameters = className + " " + ImpliedObjectName;
                                }

                                line = TextEdit.ReplaceRange(line, openParen + 1, line.Length - openParen - 2, newParameters);
                            }
                        }
                    }
                }
            }
        }

        // When both virtual and sealed are present, both words are removed from the line. isSealed
        // stays true, so the override step below can write "sealed override".
        bool isVirtual = LineText.IndexOfWord(line, Keywords.Virtual, 0, true) > -1;
        bool isSealed = LineText.IndexOfWord(line, Keywords.Sealed, 0, true) > -1;

        if (isVirtual && isSealed)
        {
            line = LineText.ReplaceWord(line, Keywords.Virtual + " ", "", false, true);
            line = LineText.ReplaceWord(line, Keywords.Sealed + " ", "", false, true);
        }

        bool isOverride = LineText.IndexOfWord(line, Keywords.Override, 0, true) > -1;

        // Override alone is kept when virtual is also present.
        if (isVirtual && isOverride)
        {
            line = LineText.ReplaceWord(line, Keywords.Virtual + " ", "", false, true);
            isVirtual = false;
        }



        // Only non-override standard method definitions are checked against base classes. A match
        // that is not excluded makes virtual into override ("sealed override" when sealed), a
        // non-virtual override of the base gets override, and anything else gets new.
        if (!isDeclaration && !isFunctionPointer && statementType == LineKind.StandardMethodHeader && !isOverride)
        {
            if (AppData.Instance.BaseClassReferencesEnum(CurrentMethodName, CustomScope.Current.CurrentFullyQualifiedClassName, CustomScope.Current.CurrentTemplateArity, out bool overridesBase, out bool excluded) && !excluded)
            {
                if (isVirtual)
                {
                    if (isSealed)
                    {
                        // For example, "void f() sealed" marked virtual loses both words above and
                        // here becomes "sealed override void f()".
                        line = LineText.Indentation(line) + Keywords.Sealed + " " + Keywords.Override + " " + line.TrimStart();
                    }
                    else
                    {
                        line = LineText.ReplaceWord(line, Keywords.Virtual, Keywords.Override, false, true);
                    }
                }
                else if (overridesBase)
                {
                    line = LineText.Indentation(line) + Keywords.Override + " " + line.TrimStart();
                }
                else
                {
                    line = LineText.Indentation(line) + Keywords.New + " " + line.TrimStart();
                }
            }
        }

        if (!inInterface)
        {
            if (!isStatic && !isFunctionPointer)
            {
                // Static is added inside the static wrapper for non-orphans, and always for
                // operators other than indexers, indirection and call operators, because C#
                // operators must be static.
                if ((GlobalClassConversion.NamespaceAlreadyExists(output) && !isOrphan) || (isOperator && !isIndexer && !isIndirection && !isCallOperator))
                {
                    line = LineText.Indentation(line) + Keywords.Static + " " + line.TrimStart();
                }
            }



            // Access is chosen in order: an orphan gets public, the static wrapper gives internal
            // for static methods and public otherwise, a function pointer inside a method body
            // gets private, and anything else gets the default access.
            if (!skipAccessModifier)
            {
                if (isOrphan)
                {
                    ExpressionUtility.AddAccessModifierIfNeeded(ref line, Keywords.Public, CustomScope.Current.IsInsideType, isFunctionPointer);
                }
                else if (GlobalClassConversion.NamespaceAlreadyExists(output))
                {
                    if (isStatic)
                    {
                        ExpressionUtility.AddAccessModifierIfNeeded(ref line, Keywords.Internal, CustomScope.Current.IsInsideType, isFunctionPointer);
                    }
                    else
                    {
                        ExpressionUtility.AddAccessModifierIfNeeded(ref line, Keywords.Public, CustomScope.Current.IsInsideType, isFunctionPointer);
                    }
                }
                else if (isFunctionPointer && InMethodBody)
                {
                    ExpressionUtility.AddAccessModifierIfNeeded(ref line, Keywords.Private, CustomScope.Current.IsInsideType, isFunctionPointer);
                }
                else
                {
                    ExpressionUtility.AddAccessModifierIfNeeded(ref line, defaultAccess, CustomScope.Current.IsInsideType, isFunctionPointer);
                }
            }
        }

        // Overloads for default arguments are added only when header conversion asked for them.
        // The last argument is true when the header contains no void word.
        if (pendingLines.Count > 0 & addPendingLines)
        {
            MethodHeaderConverter.AddOverloadsForDefaultArguments(this, line, pendingLines, output, false, LineText.IndexOfWord(line, Keywords.Void, 0, true) == -1);
        }

        if (CustomScope.Current.TypeDepth > 0)
        {
            methodName = CurrentMethodName;

            // Inside a type, a name that clashes is renamed using the original parameter count,
            // and CurrentMethodName follows.
            TypeNameRegistry.RenameClashingMethod(ref line, ref methodName, parameterCount, !isStaticMethod);

            CurrentMethodName = methodName;
        }

        // A pending requires clause is appended as where-clauses, then cleared.
        if (requiresClause.Length > 0)
        {
            AppendConstraints(ref line);
            requiresClause = "";
        }
    }


    /// <summary>
    /// Converts a constructor header much as ConvertMethodHeader does, but it pushes a
    /// ConstructorBlock, skips operator and virtual rules, and adds access only to definitions.
    /// When the type has replacement variables, it also inserts a call to the initializer method
    /// after the opening brace.
    /// </summary>
    private void ConvertConstructorHeader(ref string line, ref LineKind statementType, bool isStaticContext, ref StringBuilder output, StringBuilder outerOutput,
        List<string> lines, ref int lineIndex, ref int insertionIndex, string attributes, ref string trailingComment,
        out bool skipRest, out bool commentedOut, List<string> extraLines, out bool needsEndif)
    {
        skipRest = false;
        commentedOut = false;
        // A constructor is never static and has no return value to qualify, so both are reset for
        // the body that follows.
        isStaticMethod = false;
        conceptInfo = null;

        MethodHeaderDefinitionSupport.ConvertOldStyleParameterDeclarations(ref line, ref statementType, lines, lineIndex);

        bool isOrphan = CodeFixMethods.IsOrphanedMethodHeader(statementType, line);

        // At namespace level outside an interface the constructor goes into the static wrapper,
        // and an orphan goes to outerOutput.
        if (isStaticContext && CustomScope.Current.TypeDepth == 0 && !inInterface && !isOrphan)
        {
            GlobalClassConversion.GetClassString(ref output);
        }
        else if (isOrphan)
        {
            output = outerOutput;
        }


        string className = CustomScope.Current.GetCurrentTypeName();

        bool isDeclaration;
        bool implementationNotFound;
        bool alreadyConverted;
        string constructorName;

        // Matches the header against known declarations and reports the constructor's name,
        // whether it is only a declaration, and whether it was already converted or lacks an
        // implementation.
        MethodHeaderDefinitionSupport.ConvertConstructorDeclaration(ref line, statementType, true, lines, ref lineIndex,
            out isDeclaration, null,
            className, Identifiers.IdentifierBefore(CurrentNamespace, -1), attributes, out implementationNotFound,
                out alreadyConverted, out constructorName, extraLines, out needsEndif, null);

        CurrentMethodName = constructorName;

        // A constructor outside any class is noted, but conversion continues.
        if (className.Length == 0)
        {
            ConversionComments.AddPendingComment(ConversionIssue.ConstructorDeclaredOutsideOfClass);
        }

        // As in ConvertMethodHeader, extra lines end the call, and ProcessLine inserts them
        // without writing this line.
        if (extraLines.Count > 0)
        {
            return;
        }
        if (alreadyConverted)
        {
            skipRest = true;
            return;
        }

        if (!isDeclaration)
        {
            MethodHeaderDefinitionSupport.MoveNestedTypeDefinitionsAfterClass(lines, lineIndex);

            // When static locals are moved, the header is read again on a later call, with nothing
            // written now.
            if (AppMemoryVariableConstraintsExtensions.MoveStaticLocalVariables(lines, lineIndex, GlobalClassConversion.NamespaceAlreadyExists(output) && !isOrphan, methodLocals, CurrentMethodName, defaultAccess))
            {
                skipRest = true;
                InMethodBody = false;
                lineIndex -= 1;

                return;
            }

            InMethodBody = true;

            BlockStack.Push(new PreprocessorBlock(BlockType.ConstructorBlock));
        }

        List<string> pendingLines = new List<string>();

        ReturnTypeInfo conceptSource;
        bool addPendingLines;
        MethodHeaderConverter.ConvertMethodHeader(ref line, lines, ref lineIndex, ref insertionIndex, output, CurrentMethodName,
            out hasVariadicParameters, pendingLines, className, CustomScope.Current.CurrentBaseTypes, false, false, templateClause, out conceptFlag,
            true, functionInfos, defaultAccess, false, statementType, this, out conceptSource, out addPendingLines, "");
        PointerArrayConversion.CollectByReferenceParameters(line, byReferenceParameters);
        // The template clause is used by this header only.
        templateClause = "";


        // An orphan's trailing comment gets the same marker as an orphan method, plus ':' and the
        // namespace when inside one.
        if (isOrphan)
        {
            trailingComment = trailingComment + "Dorbevo Orphaned Method Implementation" + CurrentMethodName;

            if (CustomScope.Current.NamespaceDepth > 0)
            {
                string scope = ":";
                scope += CustomScope.Current.CurrentNamespace;
                trailingComment = trailingComment + scope;
            }
        }

        if (implementationNotFound)
        {
            if (ConversionState.IsMerging)
            {
                ConversionComments.AddPendingComment(ConversionIssue.MethodImplementationNotFound);
                line = Comments.CommentOut(line);
            }
            else
            {
                line = Comments.CommentOut(line) + "Dorbevo Method Implementation Not Found" + CustomScope.Current.CurrentFullyQualifiedClassName + "-" + CurrentMethodName;
            }

            commentedOut = true;

            return;
        }

        if (!inInterface)
        {
            // Constructors written into the static wrapper become static, except orphans.
            if (GlobalClassConversion.NamespaceAlreadyExists(output) && !isOrphan)
            {
                line = LineText.Indentation(line) + Keywords.Static + " " + line.TrimStart();
            }

            if (!isDeclaration)
            {
                if (isOrphan)
                {
                    ExpressionUtility.AddAccessModifierIfNeeded(ref line, Keywords.Public, CustomScope.Current.IsInsideType, false);
                }
                else if (GlobalClassConversion.NamespaceAlreadyExists(output))
                {
                    ExpressionUtility.AddAccessModifierIfNeeded(ref line, Keywords.Public, CustomScope.Current.IsInsideType, false);
                }
                else
                {
                    ExpressionUtility.AddAccessModifierIfNeeded(ref line, defaultAccess, CustomScope.Current.IsInsideType, false);
                }
            }
        }

        if (pendingLines.Count > 0 & addPendingLines)
        {
            MethodHeaderConverter.AddOverloadsForDefaultArguments(this, line, pendingLines, output, true, LineText.IndexOfWord(line, Keywords.Void, 0, true) == -1);
        }

        if (requiresClause.Length > 0)
        {
            AppendConstraints(ref line);
            requiresClause = "";
        }

        // A rename applies to the constructor name in the line. The CurrentMethodName field keeps
        // the old name.
        if (NameConversion.TryGetNewName(CurrentMethodName, out string newName))
        {
            line = LineText.ReplaceWord(line, CurrentMethodName, newName, false, true);
        }



        // With the opening brace at index 12, the initializer call goes to index 13, indented one
        // unit past the member indent.
        int braceIndex = LineSearch.NextCodeLine(lines, lineIndex + 1);

        if (braceIndex > -1 && LineText.MatchesAt(lines[braceIndex], 0, '{', true))
        {
            int insertIndex = braceIndex;

            string memberIndent = LineText.Indentation(line);

            //if extra indents are being added, remove it here
            if (CustomScope.Current.NamespaceDepth > 0 && memberIndent.Length > OutputConstants.Indent.Length)
            {
                memberIndent = memberIndent.Substring(OutputConstants.Indent.Length);
            }

            //no constructor initializer
            bool callsOtherConstructor = LineText.IndexOfWord(line, "this(", 0, true) > -1;

            UserCode typeInfo = AppData.Instance.CurrentTypeInfo;
            // The call is inserted only when the constructor does not delegate with "this(" and
            // the type's info has replacement variables.
            if (callsOtherConstructor == false && typeInfo != null && typeInfo.HasReplacementVariables)
            {
                insertIndex++;
                lines.Insert(insertIndex, memberIndent + OutputConstants.Indent + OutputConstants.InitializeMethodName + "();");
            }
        }
    }

    /// <summary>
    /// Turns a directive line into its C# form and appends it to directiveLines, never to output.
    /// Pending notes are written into directiveLines first, so they sit above the directive, and
    /// the trailing comment is attached to the directive itself.
    /// </summary>
    private void ConvertPreprocessorLine(ref string line, bool inConditional, List<string> directiveLines, MixedRealContext? macroTable, ref string trailingComment)
    {
        // An #include has no C# counterpart: the headers that are converted were embedded in
        // its place, and the rest (system headers) have none. The line is not written.
        if (MixedRealResults.NormalizeDirective(line.Trim()).StartsWith("#include", StringComparison.Ordinal))
        {
            trailingComment = "";
            return;
        }

        // A #define keeps only its symbol when macros are replaced inline. For example, "#define
        // MAX 10" becomes "#define MAX". Without inline replacement, the line is dropped unless
        // notes are wanted, in which case it is kept unchanged.
        if (LineText.MatchesAt(line, 0, "#define ", true, true))
        {
            int defineIndex = TextEdit.IndexOfText(line, "#define ");
            string definition = line.Substring(defineIndex + "#define ".Length).Trim();
            string macroName = Identifiers.ReadIdentifier(definition, 0);

            if (Options.Current.ReplaceMacrosInline)
            {
                // The definition differs from the name when the macro has a value or parameters.
                if (definition != macroName)
                {
                    // A macro defined inside a conditional gets a note about where it can be
                    // replaced.
                    if (inConditional && macroTable != null && macroTable.IsDefinedInConditional(macroName))
                    {
                        ConversionComments.AddPendingComment(ConversionIssue.DefineMacroDefinedInConditionalsCanOnlyBeReplacedWithinConditionalScope);
                    }

                    if (Options.Current.NoteMacroReplacements)
                    {
                        ConversionComments.AddPendingComment(ConversionIssue.MacroReplacedInLine);
                    }
                }

                line = LineText.Indentation(line) + "#define " + macroName;
            }
            else if (!Options.Current.NoteMacroReplacements)
            {
                return;
            }
        }
        else
        {
            // Other directives get their C# form (#region, #elif, no 'defined'); those C# lacks
            // (#pragma, #using, value tests in #if) are noted.
            ExpressionUtility.ConvertPreprocessorDirective(ref line);
        }

        // This runs for every directive that reaches here, including a kept #define.
        ConversionComments.WritePendingComments(directiveLines);

        if (trailingComment.Length > 0)
        {
            line = line + " " + Comments.LineCommentStart + trailingComment;
            trailingComment = "";
        }

        directiveLines.Add(line);
    }

    /// <summary>
    /// Converts a class, struct or union header. Unions are only noted and reshaped. Other types
    /// get access, bases, sealed, abstract or interface, a pushed block and scope frame, duplicate
    /// tracking, an Exception or IDisposable base, renames and constraints, and the default access
    /// for their members is set.
    /// </summary>
    private void ConvertTypeHeader(ref string line, LineKind statementType, List<string> lines, int lineIndex, HashSet<string>? duplicateTypes)
    {
        // A union is noted and reshaped by ConvertUnion. When its closing line lacks ';' but the
        // next line ends with one, that next line is commented out. No block or scope frame is
        // pushed for a union.
        if (statementType == LineKind.UnionHeader)
        {
            ConversionComments.AddPendingComment(ConversionIssue.UnionsNotSupported);

            int closingIndex = LineSearch.FindBlockEnd(lines, lineIndex);

            if (closingIndex > -1)
            {
                LineSearch.ConvertUnion(ref line, lines, lineIndex);

                if (!lines[closingIndex].EndsWith(';') && closingIndex + 1 < lines.Count && lines[closingIndex + 1].EndsWith(';'))
                {
                    lines[closingIndex + 1] = Comments.CommentOut(lines[closingIndex + 1]);
                }
            }

            return;
        }

        bool isTemplateType;
        bool isNestedType;
        string typeKeyword;
        string typeName;

        // Parses the header into template and nested flags, its keyword and its name. The name is
        // empty for an anonymous type.
        LineClassifier.ParseTypeHeader(line, statementType, out isTemplateType, out isNestedType, out typeKeyword, out typeName);

        // Any modifiers TypeHeaderConverter cannot convert are noted.
        if (statementType != LineKind.UnionHeader)
        {
            TypeHeaderConverter.ConvertTypeHeader(ref line, typeKeyword, typeName, out bool hadUnconvertedModifiers);

            if (hadUnconvertedModifiers)
            {
                ConversionComments.AddPendingComment(ConversionIssue.OriginalTypeDeclarationContainedUnconvertedModifiers);
            }
        }

        // The template parameter count (0 for a non-template) distinguishes the type's generic
        // forms in access, abstract, lookup and duplicate keys.
        int templateParameterCount = templateParameters?.Count ?? 0;

        TypeHeaderConverter.AddTypeAccessModifier(ref line, typeName, templateParameterCount,
            typeKeyword, CodeHelpers.StartsWithAccessModifier(line), defaultAccess, isNestedType);

        List<BaseTypeInfo> baseTypes = new List<BaseTypeInfo>();

        // Bases are parsed for classes and structs only. Bases that are template parameters of
        // this type are removed from the list.
        if (statementType == LineKind.ClassHeader || statementType == LineKind.StructureHeader)
        {
            TypeHeaderConverter.ParseBaseTypes(ref line, statementType == LineKind.StructureHeader, baseTypes, out InheritanceKind unusedInfo);

            LineClassifier.RemoveTemplateParameterBases(baseTypes, templateParameters);
        }

        // An anonymous type is named "AnonymousClass" plus whatever AppendNameCounter appends,
        // with a note.
        if (typeName.Length == 0)
        {
            typeName = "AnonymousClass";
            AppData.Instance.AppendNameCounter(ref typeName);
            ConversionComments.AddPendingComment(ConversionIssue.ClassesMustBeNamed);

            line = LineText.ReplaceText(line, typeKeyword, typeKeyword + " " + typeName, false, true);
        }

        // Every struct keyword becomes class here. Only listed exceptions below are switched back
        // to struct.
        line = LineText.ReplaceWord(line, Keywords.Struct, Keywords.Class, false, true);

        string classKeyword = Keywords.Class;

        TypeHeaderConverter.RemoveManagedClassPrefix(ref line);

        // "final" becomes sealed before the class keyword. For example, "class A final" becomes
        // "sealed class A".
        if (LineText.IndexOfCode(line, " " + Keywords.Final, 0, true) > -1)
        {
            line = LineText.ReplaceText(line, " " + Keywords.Final, "", false, true);
            int keywordIndex = LineText.IndexOfWord(line, classKeyword, 0, true);

            line = line.Insert(keywordIndex, Keywords.Sealed + " ");
        }

        // "abstract sealed", the C++/CLI spelling of a static class, becomes static.
        line = LineText.ReplaceText(line, Keywords.Abstract + " " + Keywords.Sealed, Keywords.Static, false, true);

        // A class's members default to private and a struct's to public. The value is pushed so
        // HandleBraces can restore the outer one when this type closes.
        if (statementType == LineKind.ClassHeader)
        {
            defaultAccess = Keywords.Private;
        }
        else
        {
            defaultAccess = Keywords.Public;
        }

        defaultAccessStack.Push(defaultAccess);


        bool isInterface = false;

        // A class with pure virtual members is abstract in C#.
        TypeHeaderConverter.AddAbstractModifier(ref line, typeName, templateParameterCount);

        // A type that carries this keyword and is flagged in type info (nothing but pure virtual
        // methods) becomes an interface. The keyword is removed and the class keyword swapped.
        if (LineText.IndexOfWord(line, Keywords.Abstract, 0, true) > -1)
        {
            // The type is looked up by name and template parameter count. Only a candidate the
            // type info flags becomes an interface.
            UserCode typeInfo = AppData.Instance.ResolveClass(typeName, templateParameterCount);
            if (!ReferenceEquals(typeInfo, null) && typeInfo.IsInterfaceCandidate)
            {
                line = LineText.ReplaceWord(line, Keywords.Abstract + " ", "", false, true);

                line = LineText.ReplaceWord(line, Keywords.Class, Keywords.Interface, false, true);

                isInterface = true;
                inInterface = true;
            }
        }

        // The block carries the type name, which HandleBraces copies into closedBlockName when the
        // type's brace closes.
        if (isInterface)
        {
            BlockStack.Push(new PreprocessorBlock(BlockType.InterfaceBlock, typeName));
        }
        else
        {
            BlockStack.Push(new PreprocessorBlock(BlockType.ClassBlock, typeName));
        }

        if (baseTypes.Count > 0)
        {
            int classBaseCount = 0;

            // Counts class bases in order and stops at the first base IsInterfaceType accepts. Multiple
            // inheritance is reported once, when a second base is counted.
            foreach (BaseTypeInfo baseType in baseTypes)
            {
                // For example, bases [IShape, A] stop at IShape at once with no note, while [A, B]
                // count 2 and note multiple inheritance once.
                if (LineClassifier.IsInterfaceType(baseType.QualifiedName, baseType.TemplateArity))
                {
                    break;
                }

                classBaseCount++;

                if (classBaseCount > 1)
                {
                    ConversionComments.AddPendingComment(ConversionIssue.MultipleInheritance);
                    break;
                }
            }
        }



        // The saved template clause is appended after the header and spaces collapsed, then
        // cleared so it applies to this type only.
        if (templateClause.Length > 0)
        {
            line = line + " " + templateClause;
            LineText.CollapseSpaces(ref line);

            templateClause = "";
        }


        // The scope frame takes the template parameters, after which they are cleared, so later
        // headers start without them.
        CustomScope.Current.PushFrame(typeName, templateParameters, TypeKind.ClassType, baseTypes, isTemplateType, isNestedType);

        TypeNameRegistry.RecordGenericParameters(typeName, GenericArgumentHelpers.JoinTypeParameters(templateParameters!));

        templateParameters = null;

        // Base names are recorded for classes only, not interfaces.
        if (!isInterface && baseTypes != null)
        {
            List<string> baseNames = new List<string>();

            foreach (BaseTypeInfo baseType in baseTypes)
            {
                baseNames.Add(baseType.QualifiedName + baseType.TemplateArguments);
            }

            TypeNameRegistry.RecordBaseNames(baseNames);
        }


        if (duplicateTypes != null)
        {
            string scopeName = CustomScope.Current.CurrentNamespace;
            string fileName = CustomScope.Current.CurrentClassPath;
            // For example, namespace "geo" and class path "Point" give "geo.Point". With arity 0,
            // the key "geo.Point-0" seen a second time adds the type name to duplicateTypes.
            string typeKey = (scopeName.Length > 0 ? scopeName + "." : "") + fileName;

            if (declaredTypeKeys.Contains(typeKey + "-" + templateParameterCount.ToString()))
            {
                if (!duplicateTypes.Contains(typeName))
                {
                    duplicateTypes.Add(typeName);
                }
            }
            else
            {
                declaredTypeKeys.Add(typeKey + "-" + templateParameterCount.ToString());
            }
        }

        // Base types go into the scope frame before being written, so later member lookups see
        // them.
        CustomScope.Current.SetBaseTypes(baseTypes);



        // The bases are appended in order. For bases A and C<int>, the header gets " : A, C<int>".
        for (int baseIndex = 0; baseIndex < baseTypes.Count; baseIndex++)
        {
            if (baseIndex == 0)
            {
                line = line + " : ";
            }
            else
            {
                line = line + ", ";
            }

            line = line + baseTypes[baseIndex].FullName + baseTypes[baseIndex].TemplateArguments;
        }

        UserCode currentTypeInfo = AppData.Instance.CurrentTypeInfo;

        if (currentTypeInfo != null)
        {
            // A type flagged by type info that has no bases derives from System.Exception. One
            // flagged as disposable gets System.IDisposable, which is added as the first base or
            // after the others (System.Exception among them), unless the name is already present.
            if (baseTypes.Count == 0 && currentTypeInfo.IsException)
            {
                line = line + " : System.Exception";
            }

            // IDisposable is added only when the base is not already disposable and the text
            // "IDisposable" is not in the line. It becomes the first base unless there are bases
            // or an Exception base.
            if (currentTypeInfo.IsDisposable && currentTypeInfo.BaseIsDisposable == false)
            {
                if (TextEdit.IndexOfText(line, "IDisposable") == -1)
                {
                    if (baseTypes.Count == 0 && !currentTypeInfo.IsException)
                    {
                        line = line + " : System.IDisposable";
                    }
                    else
                    {
                        line = line + ", System.IDisposable";
                    }
                }
            }
        }


        // Renames apply to the header after bases are written.
        if (NameConversion.TryGetNewName(typeName, out string newName))
        {
            line = LineText.ReplaceWord(line, typeName, newName, false, true);
        }



        // Nested or template types on the listed exception list are switched back to struct.
        if ((isNestedType || isTemplateType) && StatementFinisher.IsListedException(typeName))
        {
            line = LineText.ReplaceWord(line, Keywords.Class, Keywords.Struct, false, true);
        }


        // Requires constraints become where-clauses on the type header.
        if (requiresClause.Length > 0)
        {
            AppendConstraints(ref line);
            requiresClause = "";
        }
    }

    /// <summary>
    /// Decides what a brace-like line means. An opening brace moves the top block to waiting, or
    /// opens an unknown block. A closing brace pops a block, resets state and writes the brace
    /// itself (handled = true). Else, try, get, set and do lines push their block and return with
    /// handled false, so ProcessLine converts and writes them.
    /// </summary>
    private void HandleBraces(ref string line,
        out bool isBrace, out bool handled,
        bool continuing, ref StringBuilder output, StringBuilder outerOutput,
        List<string> lines, int lineIndex,
        ref string trailingComment, bool prefixRemoved, List<string> directiveLines,
        ref int outputLineCount)
    {
        handled = false;

        bool isGet = false;
        bool isSet = false;
        bool isTry = false;
        bool isElse = false;
        bool isDo = false;
        bool isOpenBrace = false;
        bool isCloseBrace = false;
        // Trailing ';' and spaces are removed for the accessor test, so "get;" reads as "get".
        string trimmedLine = line.TrimEnd(new char[2] { ';', ' ' }).Trim();

        // Accessor lines count as block headers. They are not recognised inside an enum.
        if (!inEnumBlock && trimmedLine == Keywords.GetAccessor)
        {
            isGet = true;
            isBrace = true;
        }
        else if (!inEnumBlock && trimmedLine == Keywords.SetAccessor)
        {
            isSet = true;
            isBrace = true;
        }
        else
        {
            // Returns the brace and header flags. Two outputs from the classifier are not used
            // here.
            LineClassifier.ClassifyBraceLine(line, inEnumBlock, out isBrace, out isTry, out isElse, out isDo, out bool unusedFlag1, out bool unusedFlag2, out isOpenBrace, out isCloseBrace);
        }

        if (isBrace)
        {
            // An empty stack uses a placeholder unknown block, so the checks below need no null
            // test.
            if (isOpenBrace)
            {
                PreprocessorBlock currentBlock;

                if (BlockStack.Count > 0)
                {
                    currentBlock = BlockStack.Peek();
                }
                else
                {
                    currentBlock = new PreprocessorBlock(BlockType.UnknownBlock);
                }

                // An extern or except block not yet waiting takes this brace. The extern brace is
                // dropped, while the except brace is written by ProcessLine.
                if (BlockStack.Count > 0 && currentBlock.BlockState != ParserState.WaitingForClosingBrace && (currentBlock.BlockType == BlockType.ExternBlock || currentBlock.BlockType == BlockType.ExceptBlock))
                {
                    currentBlock.WaitForClosingBrace();
                    // A linkage block's braces are dropped, its closing one included.
                    handled = currentBlock.BlockType == BlockType.ExternBlock;
                    return;
                }


                // No block is waiting for a brace. If the next line is something IsLockGuardDeclaration recognises,
                // the brace line takes that line's text and the brace moves to the next line.
                // Otherwise an unknown block is pushed, already waiting for its closing brace.
                if (BlockStack.Count == 0 || currentBlock.BlockState != ParserState.HeaderState)
                {
                    // When the next code line is a lock guard, the brace line takes its text and
                    // ProcessLine converts it; that line is set to "{".
                    if (JoinFollowingLine(ref line, lines, lineIndex))
                    {
                        isBrace = false;
                        return;
                    }

                    // A brace with no header block waiting gets its own unknown block, so its
                    // closing brace has a block to pop.
                    BlockStack.Push(new PreprocessorBlock(BlockType.UnknownBlock, ParserState.WaitingForClosingBrace));
                    return;
                }

                // The header's block now waits for its closing brace. ProcessLine writes the
                // brace.
                currentBlock.WaitForClosingBrace();
                return;
            }
            else
            {
                if (isCloseBrace)
                {
                    if (BlockStack.Count > 0)
                    {
                        // A brace that closed a typedef'd type does not set closedBlockName.
                        if (prefixRemoved)
                        {
                            closedBlockName = "";
                        }
                        else
                        {
                            switch (BlockStack.Peek().BlockType)
                            {
                                case BlockType.EnumBlock:
                                case BlockType.ClassBlock:
                                case BlockType.InterfaceBlock:
                                    // The type's name stays in closedBlockName for the field line
                                    // that may follow.
                                    closedBlockName = BlockStack.Peek().Condition;
                                    // A brace line ending in ';' ("};", "} x;") ends the
                                    // declaration, so no later line declares that type.
                                    string closeCode = line;
                                    // Only the code before "//" is examined for declarators.
                                    int closeComment = closeCode.IndexOf("//", StringComparison.Ordinal);
                                    if (closeComment > -1)
                                        closeCode = closeCode.Substring(0, closeComment);
                                    // For "} a, b;" this gives "a, b;". For "};" it gives ";",
                                    // whose length of 1 ends the declaration and clears
                                    // closedBlockName.
                                    string declarators = closeCode.Trim().Substring(1).Trim();
                                    if (declarators.Length > 1 && declarators.EndsWith(';') && !LineText.MatchesAt(declarators, 0, "else", true, true))
                                    {
                                        // "} x, y;": the brace closes the type here and the
                                        // declarators follow as a line of their own, which is
                                        // then converted as fields of the closed type.
                                        string braceIndent = LineText.Indentation(line);
                                        // The declarator line, with any comment after it, is
                                        // inserted at the brace's indent, and the brace line is
                                        // reduced to "}".
                                        lines.Insert(lineIndex + 1, braceIndent + declarators + line.Substring(closeCode.Length));
                                        line = braceIndent + "}";
                                    }
                                    else if (closeCode.TrimEnd().EndsWith(';'))
                                        closedBlockName = "";
                                break;

                                case BlockType.SwitchBlock:
                                    // When a switch closes and the helper says so, a statement
                                    // from Break is appended at the indent of the previous line.
                                    if (ControlStatementParser.PreviousSectionFallsThrough(line, lines, lineIndex))
                                    {
                                        // The statement goes at the indent of the previous code
                                        // line, inside the static wrapper when one exists.
                                        int previousIndex = LineSearch.PreviousCodeLine(lines, lineIndex - 1);
                                        if (previousIndex > -1)
                                        {
                                            string previousIndent = LineText.Indentation(lines[previousIndex]);
                                            output.Append("\r\n" + WrapperIndent(output) + previousIndent + Keywords.Break + ";");
                                        }
                                    }
                                break;

                                // Closing any other block forgets the closed name.
                                default:
                                    closedBlockName = "";
                                break;
                            }
                        }

                        // PopBlock removes the top block in every case. When it was not yet
                        // waiting for a brace, null comes back with all flags false, so no state
                        // is reset and the brace is not written.
                        PreprocessorBlock? closedBlock = PopBlock(lines, lineIndex, true, out bool closedClass, out bool closedInterface, out bool closedMethod, out bool closedEnum, out bool closedNamespace);
                        // Closing an enum ends member routing. Closing a namespace restores
                        // outerOutput and the outer namespace. Closing a method or constructor
                        // writes base.Dispose() if needed and clears method state.
                        if (closedEnum)
                        {
                            inEnumBlock = false;
                            currentEnumName = "";
                        }
                        else if (closedNamespace)
                        {
                            // A namespace brace is written to outerOutput.
                            output = outerOutput;
                            CustomScope.Current.ExitNamespace();
                            CurrentNamespace = CustomScope.Current.GetCurrentNamespace();
                        }
                        else if (closedMethod)
                        {
                            // base.Dispose() goes one unit deeper than the brace, ahead of it in
                            // outerOutput.
                            if (callsBaseDispose)
                            {
                                outerOutput.Append("\r\n" + LineText.Indentation(line) + OutputConstants.Indent + "base.Dispose();");
                            }

                            ResetMethodState();
                        }

                        // For example, stack [private, public] after a nested struct closes
                        // becomes [private], so defaultAccess returns to private. An empty stack
                        // gives "".
                        if (closedClass || closedInterface)
                        {
                            if (defaultAccessStack.Count > 0)
                            {
                                defaultAccessStack.Pop();

                                if (defaultAccessStack.Count > 0)
                                {
                                    defaultAccess = defaultAccessStack.Peek();
                                }
                                else
                                {
                                    defaultAccess = "";
                                }
                            }
                        }


                        // An interface only leaves interface mode. A class resets type state,
                        // writes the comments collected for its end before its brace, leaves its
                        // scope and clears method state.
                        if (closedInterface)
                        {
                            inInterface = false;
                            CustomScope.Current.ExitType();
                        }
                        else if (closedClass)
                        {
                            SharedState.ResetTypeState();
                            WriteBlockEndComments(output);
                            CustomScope.Current.ExitType();
                            ResetMethodState();
                        }

                        // Notes, then directives, then the brace are written in that order. A
                        // linkage block's brace is left out.
                        if (continuing == false)
                        {
                            ConversionComments.WritePendingComments(output);
                        }

                        if (directiveLines.Count > 0)
                        {
                            LineConversionSteps.FlushDirectiveLines(directiveLines, output, GlobalClassConversion.NamespaceAlreadyExists(output), ref outputLineCount);
                        }

                        // The closing brace of a linkage block has no opening brace in the output.
                        if (closedBlock != null && closedBlock.BlockType != BlockType.ExternBlock)
                            closedBlock.AppendStatement(WrapperIndent(output) + line, output, ref trailingComment, InMethodBody);

                        // handled is true even when the brace itself was not written, so
                        // ProcessLine writes nothing more for it.
                        handled = true;

                        // Deferred function-pointer declarations follow the method's brace, each
                        // after a blank line, indented one extra unit inside the static wrapper.
                        if (closedMethod && !InMethodBody)
                        {
                            if (deferredDeclarations.Count > 0)
                            {
                                foreach (string declaration in deferredDeclarations)
                                {
                                    if (GlobalClassConversion.NamespaceAlreadyExists(output))
                                        output.Append("\r\n\r\n" + OutputConstants.Indent + LineText.Indentation(line) + declaration);
                                    else
                                        output.Append("\r\n\r\n" + LineText.Indentation(line) + declaration);
                                }

                                deferredDeclarations.Clear();
                            }
                        }
                    }

                    // Runs for every closing brace, with the depth before the pop. It also runs
                    // when the stack was already empty.
                    AppData.Instance.AddMethod(BlockStack.Count + 1);
                    return;
                }

                // These pushes leave handled false, so the header line itself is converted and
                // written by ProcessLine.
                if (isElse)
                {
                    InMethodBody = true;

                    // Like "do", an "else" whose statement has no braces gets them, so the block
                    // pushed here is closed by its own brace and not by the method's.
                    LineSearch.EnsureBracedBody(lines, lineIndex);

                    BlockStack.Push(new PreprocessorBlock(BlockType.ElseBlock));
                }
                else if (isTry)
                {
                    // try, get and set bodies are treated as method code, so their lines skip
                    // classification.
                    InMethodBody = true;
                    BlockStack.Push(new PreprocessorBlock(BlockType.TryBlock));
                }
                else if (isGet)
                {
                    InMethodBody = true;
                    BlockStack.Push(new PreprocessorBlock(BlockType.GetBlock));
                }
                else if (isSet)
                {
                    InMethodBody = true;
                    BlockStack.Push(new PreprocessorBlock(BlockType.SetBlock));
                }
                else if (isDo)
                {
                    // A do without braces gets them, so its DoWhileBlock closes at its own brace
                    // and the "while" line that ends it finds it on top.
                    InMethodBody = true;

                    LineSearch.EnsureBracedBody(lines, lineIndex);

                    BlockStack.Push(new PreprocessorBlock(BlockType.DoWhileBlock));
                }
            }
        }
    }

    /// <summary>
    /// Splits leading attribute groups. For "[A][B] x" it returns "[A]" and "[B]" and stops at 'x',
    /// since it reads only consecutive groups. It returns null on cancellation or when a '[' has no
    /// closing bracket.
    /// </summary>
    private List<string> SplitAttributes(string attributes)
    {
        List<string> attributeList = new List<string>();
        int openIndex = -1;

        // openIndex moves to the previous closing bracket each round, so the next '[' search
        // starts after it.
        for (int closeIndex; (openIndex = attributes.IndexOf('[', openIndex + 1)) > -1; openIndex = closeIndex)
        {
            if (AppCore.CancelRequested)
                return null;

            closeIndex = Brackets.FindClosing(attributes, openIndex);

            if (closeIndex == -1)
                return null;

            attributeList.Add(attributes.Substring(openIndex, 1 + closeIndex - openIndex));

            // The loop ends at the end of the text or when the next non-space character is not
            // '['.
            if (closeIndex + 1 == attributes.Length || LineText.NextNonSpaceChar(attributes, closeIndex + 1) != '[')
                break;
        }

        return attributeList;
    }

    /// <summary>
    /// Writes each enumerator on its own line to output and reports handled. Blank, "{" and "};"
    /// lines are left unhandled for ProcessLine to write.
    /// </summary>
    private void ConvertEnumMembers(string line, StringBuilder output, bool hasAttributes, string attributes, ref string trailingComment, out bool handled)
    {
        handled = false;

        if (!string.IsNullOrWhiteSpace(line))
        {
            // Attributes from the whole line are written once, above the members.
            if (line.Trim() != "{" && line.Trim() != "};")
            {
                string indent = LineText.Indentation(line);

                if (hasAttributes)
                {
                    output.Append("\r\n" + indent + attributes);
                }

                // Members are split on commas outside brackets. "A, B," gives "A", "B" and an
                // empty piece, which is skipped, while "B" still keeps its comma because it is not
                // the last piece.
                List<string> members = LineText.SplitOutsideBrackets(line, ',', false);

                for (int memberIndex = 0; memberIndex < members.Count; memberIndex++)
                {
                    string member = members[memberIndex].Trim();

                    if (member.Length != 0)
                    {
                        string memberAttributes;

                        // Attributes on a single member are taken off and written on the line
                        // above it.
                        if (member.StartsWith('['))
                        {
                            ExpressionUtility.ExtractAttributes(ref member, out memberAttributes);
                        }
                        else
                        {
                            memberAttributes = "";
                        }

                        // Only the value after '=' goes through namespace rewriting. The member is
                        // rebuilt as "NAME = value" only when that changed it.
                        int equalsIndex = member.IndexOf('=');

                        if (equalsIndex > -1)
                        {
                            StatementRewrites.ConvertFunctionalCasts(ref member);

                            string originalValue = member.Substring(equalsIndex + 1);
                            string value = originalValue;

                            extendedCppMethods.applyCppFunctionStreamNamespaceChanges(ref value, CurrentNamespace, currentEnumName);

                            if (value != originalValue)
                            {
                                member = member.Substring(0, equalsIndex).TrimEnd() + " = " + value.TrimStart();
                            }
                        }

                        // The name read from the start of the member may be renamed by the naming
                        // rules.
                        string memberName = Identifiers.ReadIdentifier(member, 0);

                        if (NameConversion.ConvertEnumMemberName(memberName, out string newName))
                        {
                            member = LineText.ReplaceWord(member, memberName, newName, false, true);
                        }

                        // With a naming convention active, references to other members in the
                        // value are updated too.
                        if (NameConversion.Mode != NamingConvention.None)
                        {
                            AppData.Instance.UpdateQualifiedMemberReferences(ref member, "", false, false);
                            AppData.Instance.UpdateNestedTypeMembers(ref member, currentEnumName);
                        }

                        // Every piece but the last gets a trailing comma, even when the last piece
                        // is the empty one skipped above.
                        if (memberIndex < members.Count - 1)
                        {
                            if (memberAttributes.Length > 0)
                            {
                                output.Append("\r\n" + indent + memberAttributes);
                            }

                            output.Append("\r\n" + indent + member + ",");
                        }
                        else
                        {
                            if (memberAttributes.Length > 0)
                            {
                                output.Append("\r\n" + indent + memberAttributes);
                            }

                            output.Append("\r\n" + indent + member);
                        }
                    }
                }

                // The trailing comment goes after the last member and is cleared, so ProcessLine
                // does not add it again.
                if (trailingComment.Length > 0)
                {
                    output.Append(" " + Comments.LineCommentStart + trailingComment);
                    trailingComment = "";
                }

                handled = true;
            }
        }
    }

    /// <summary>
    /// Rewrites a C++ for statement. A range-for becomes foreach. A counted loop keeps its form
    /// with converted declarations, unless TryConvertForToWhile supplies a full replacement loop. A declared
    /// iterator is registered with its element type.
    /// </summary>
    private void ConvertForStatement(ref string line, List<string> lines, int lineIndex, ref int insertionIndex, StringBuilder outerOutput,
        out string declaredType, out bool replaceLoop, out string replacementLoop)
    {
        declaredType = "";
        replaceLoop = false;
        replacementLoop = "";

        // The contents of the first parentheses are used. Empty contents, as in "for (;;)" after
        // Inner, leave the line unchanged.
        int openParen = line.IndexOf('(');
        string forContent = Brackets.Inner(line, openParen);

        if (forContent.Length == 0)
        {
            return;
        }

        // A leading const is dropped from the contents, for example "const auto& x : v" becomes
        // "auto& x : v".
        if (TextEdit.StartsWithCode(forContent, "const "))
        {
            forContent = forContent.Substring("const ".Length);
        }

        // Two parts mean a range-for with an init statement. For "for (int i = 0; auto x : v)",
        // "int i = 0;" is converted through MainPass.Apply and written before the loop, and the
        // rest is parsed again.
        List<string> forParts = LineText.SplitOutsideBrackets(forContent, ';', false);

        if (forParts.Count == 2)
        {
            string initStatement = forParts[0].Trim() + ";";
            forContent = forParts[1].Trim();
            forParts = LineText.SplitOutsideBrackets(forContent, ';', false);


            initStatement = MainPass.Apply(initStatement, true, this, false);

            outerOutput.Append("\r\n" + LineText.Indentation(line) + initStatement);
        }

        // One part is a range-for. The loop below finds the first single ':' and skips "::" pairs.
        if (forParts.Count == 1)
        {
            int colonIndex = -1;

            while (true)
            {
                colonIndex = forContent.IndexOf(':', colonIndex + 1);

                // For "std::string s : names", the ':' at index 3 is followed by ':', so the
                // search moves to index 4 and next finds the ':' before "names".
                if (colonIndex == forContent.Length || forContent[colonIndex + 1] != ':')
                    break;

                colonIndex++;
            }

            if (colonIndex > -1)
            {
                // The '&' marks are replaced by spaces and spaces collapsed, so "auto& x" becomes
                // "auto x".
                string loopVariable = forContent.Substring(0, colonIndex).Trim();
                loopVariable = loopVariable.Replace("&", " ");
                LineText.CollapseSpaces(ref loopVariable);

                bool usesAuto = LineText.MatchesAt(loopVariable, 0, "auto", false, true);
                string rangeExpression = forContent.Substring(colonIndex + 1).Trim();
                string firstElement = "";

                string declaration;

                // An auto loop over a braced list gets a typed list. For "auto x : {1, 2, 3}", the
                // first element "1" sets the type, say int, and the range becomes "new List<int>()
                // {1, 2, 3}".
                if (rangeExpression.StartsWith('{'))
                {
                    if (usesAuto)
                    {
                        string initializerList = Brackets.Inner(rangeExpression, 0);
                        if (initializerList.Length > 0)
                        {
                            firstElement = LineText.SplitOutsideBrackets(initializerList, ',', false)[0].Trim();

                            LineClassifier.InferInitializerType(firstElement, out string elementType, out string indirection, out string arraysAndOrCallerIDString);
                            if (elementType.Length > 0)
                            {
                                string fullElementType = elementType + indirection + arraysAndOrCallerIDString;
                                rangeExpression = "new List<" + fullElementType + ">() " + rangeExpression;
                            }
                        }
                    }
                }

                // An auto loop variable gets an initializer so its type can be inferred: from the
                // first list element, or from "range[0]". A typed variable is declared as it is.
                if (usesAuto)
                {
                    if (firstElement.Length > 0)
                    {
                        declaration = loopVariable + " = " + firstElement + ";";

                    }
                    else
                    {
                        declaration = loopVariable + " = " + rangeExpression + "[0];";

                    }
                }
                else
                {
                    declaration = loopVariable + ";";
                }

                // A structured binding ("auto [k, v]") is not passed to the declaration converter.
                if (!usesAuto || (!TextEdit.StartsWithCode(declaration, "auto[") && !TextEdit.StartsWithCode(declaration, "auto [")))
                {
                    CSharpBuilder.ConvertLocalDeclaration(ref declaration, lines, lineIndex, ref insertionIndex, false, BlockStack.Count, out declaredType);
                }

                // The converted declaration is cut at its last '=' for auto, or its ';' otherwise,
                // before being placed in the foreach.
                if (usesAuto)
                {
                    int equalsIndex = declaration.LastIndexOf('=');
                    declaration = declaration.Substring(0, equalsIndex).TrimEnd();
                }
                else
                {
                    declaration = declaration.TrimEnd(';');
                }

                // For example, "for (int x : values)" becomes "foreach (int x in values)".
                line = LineText.Indentation(line) + "foreach (" + declaration + " in " + rangeExpression + ")";

                return;
            }
        }

        // A loop that TryConvertForToWhile can rewrite stops here, and ProcessLine uses the
        // replacement loop it supplied.
        if (LineClassifier.TryConvertForToWhile(line, forParts, BlockStack.Count, lines, lineIndex, out replaceLoop, out replacementLoop, out _))
        {
            return;
        }

        // For a counted loop, each init part is parsed and rebuilt into one initializer list.
        // Types are kept, auto becomes var, and each part's pointer mark is kept.
        bool hasDeclaration = false;
        string initializers = "";
        bool unconvertible = false;
        bool usesAutoType = false;

        if (!string.IsNullOrWhiteSpace(forParts[0]))
        {
            List<string> initParts = LineText.SplitOutsideBrackets(forParts[0], ',', false);

            string firstType = "";

            for (int partIndex = 0; partIndex < initParts.Count; partIndex++)
            {
                // The second and later parts are told whether a first type was found, so "int i =
                // 0, j = 10" can be read as parts of one declaration.
                ControlStatementParser.ParseForInitPart(initParts[partIndex].Trim(), partIndex == 0, partIndex > 0 && firstType.Length > 0, out string variableName, out string variableType, out string initialValue, out bool isPointer, out bool declaresVariable);

                if (variableName.Length == 0)
                {
                    continue;
                }

                if (declaresVariable)
                {
                    hasDeclaration = true;
                }

                if (!unconvertible)
                {
                    if (variableName.Length > 0 && initialValue.Length > 0)
                    {
                        if (initializers.Length > 0)
                        {
                            initializers += ", ";
                        }

                        if (variableType.Length > 0)
                        {
                            if (variableType == Keywords.Auto)
                            {
                                usesAutoType = true;

                                initializers = initializers + Keywords.Var + " ";
                            }
                            else
                            {
                                initializers = initializers + variableType + " ";
                            }
                        }

                        // A '*' is written before the name only when the part itself contains one.
                        if (isPointer && initParts[partIndex].IndexOf('*') > -1)
                        {
                            initializers += "*";
                        }

                        initializers = initializers + variableName + " = " + initialValue;
                    }
                    else
                    {
                        // A part without an initial value makes the whole list unconvertible, and
                        // the loop is then rewritten only if auto was used.
                        unconvertible = true;
                    }
                }

                // Pointer marks inside a template type's arguments are removed in the line. For
                // example, "vector<Foo *>::iterator" reads the arguments as "Foo", if it ends in
                // '>'.
                if (variableType.EndsWith('>'))
                {
                    int openAngle = Brackets.FindOpening(variableType, variableType.Length - 1);

                    if (openAngle > -1)
                    {
                        string typeArguments = Brackets.Inner(variableType, openAngle, variableType.Length - 1);
                        typeArguments = typeArguments.Replace("*", "");

                        LineText.CollapseSpaces(ref typeArguments);

                        {
                            string cleanedType = variableType.Substring(0, openAngle) + "<" + typeArguments + ">";

                            if (cleanedType != variableType)
                            {
                                line = line.Replace(variableType, cleanedType);
                                variableType = cleanedType;
                            }
                        }
                    }
                }

                if (partIndex == 0 && variableType.Length > 0)
                {
                    firstType = variableType;
                }

                // When a type is known, the variable is registered as a member at depth Count + 1,
                // resolving an auto iterator to its container's type where the container can be
                // found.
                if (firstType.Length > 0)
                {
                    GenericArgumentHelpers.SplitTypeName(firstType, out string baseType, out string firstArgument, out string secondArgument);
                    string containerName = "";

                    if (TextEdit.StartsWithCode(initialValue, "std::begin(") || TextEdit.StartsWithCode(initialValue, "std::cbegin(") || (LineClassifier.IsStdNameImported("begin") && (TextEdit.StartsWithCode(initialValue, "begin(") || TextEdit.StartsWithCode(initialValue, "cbegin("))))
                    {
                        openParen = initialValue.IndexOf('(');

                        int closeParen = Brackets.FindClosing(initialValue, openParen);

                        if (closeParen > -1)
                        {
                            containerName = Brackets.Inner(initialValue, openParen, closeParen);

                            // Free begin and end calls on the container become member calls in the
                            // line, the loop contents and the initializers. For example,
                            // "std::begin(v)" becomes "v.begin()".
                            line = LineText.ReplaceWord(line, "std::begin(" + containerName + ")", containerName + ".begin()", false, true);
                            line = LineText.ReplaceWord(line, "std::cbegin(" + containerName + ")", containerName + ".begin()", false, true);
                            line = LineText.ReplaceWord(line, "std::end(" + containerName + ")", containerName + ".end()", false, true);
                            line = LineText.ReplaceWord(line, "std::cend(" + containerName + ")", containerName + ".end()", false, true);
                            line = LineText.ReplaceWord(line, "begin(" + containerName + ")", containerName + ".begin()", false, true);
                            line = LineText.ReplaceWord(line, "cbegin(" + containerName + ")", containerName + ".begin()", false, true);
                            line = LineText.ReplaceWord(line, "end(" + containerName + ")", containerName + ".end()", false, true);
                            line = LineText.ReplaceWord(line, "cend(" + containerName + ")", containerName + ".end()", false, true);
                            forContent = LineText.ReplaceWord(forContent, "std::begin(" + containerName + ")", containerName + ".begin()", false, true);
                            forContent = LineText.ReplaceWord(forContent, "std::cbegin(" + containerName + ")", containerName + ".begin()", false, true);
                            forContent = LineText.ReplaceWord(forContent, "std::end(" + containerName + ")", containerName + ".end()", false, true);
                            forContent = LineText.ReplaceWord(forContent, "std::cend(" + containerName + ")", containerName + ".end()", false, true);
                            forContent = LineText.ReplaceWord(forContent, "begin(" + containerName + ")", containerName + ".begin()", false, true);
                            forContent = LineText.ReplaceWord(forContent, "cbegin(" + containerName + ")", containerName + ".begin()", false, true);
                            forContent = LineText.ReplaceWord(forContent, "end(" + containerName + ")", containerName + ".end()", false, true);
                            forContent = LineText.ReplaceWord(forContent, "cend(" + containerName + ")", containerName + ".end()", false, true);

                            if (initializers.Length > 0)
                            {
                                initializers = LineText.ReplaceWord(initializers, "std::begin(" + containerName + ")", containerName + ".begin()", false, true);
                                initializers = LineText.ReplaceWord(initializers, "std::cbegin(" + containerName + ")", containerName + ".begin()", false, true);
                                initializers = LineText.ReplaceWord(initializers, "std::end(" + containerName + ")", containerName + ".end()", false, true);
                                initializers = LineText.ReplaceWord(initializers, "std::cend(" + containerName + ")", containerName + ".end()", false, true);
                                initializers = LineText.ReplaceWord(initializers, "begin(" + containerName + ")", containerName + ".begin()", false, true);
                                initializers = LineText.ReplaceWord(initializers, "cbegin(" + containerName + ")", containerName + ".begin()", false, true);
                                initializers = LineText.ReplaceWord(initializers, "end(" + containerName + ")", containerName + ".end()", false, true);
                                initializers = LineText.ReplaceWord(initializers, "cend(" + containerName + ")", containerName + ".end()", false, true);
                            }
                        }
                    }
                    else if (TextEdit.EndsWithCode(initialValue, ".begin()"))
                    {
                        // For "v.begin()" or "v.cbegin()" the container is "v".
                        containerName = initialValue.Substring(0, initialValue.Length - ".begin()".Length);
                    }
                    else if (TextEdit.EndsWithCode(initialValue, ".cbegin()"))
                    {
                        containerName = initialValue.Substring(0, initialValue.Length - ".cbegin()".Length);
                    }

                    if (containerName.Length > 0 && baseType == Keywords.Auto && TypeInference.TryGetVariableType(containerName, out string containerType, out string containerArgument, out string containerSecondArgument, false, false))
                    {
                        // A container of the C# list type is recorded under the C++ vector name,
                        // and any other container type is kept.
                        baseType = (containerType == CollectionTypes.CSharpName(StlContainerKind.STLVector) ? CollectionTypes.CppName(StlContainerKind.STLVector) : containerType);
                        firstArgument = containerArgument;
                        secondArgument = containerSecondArgument;
                    }

                    AppData.Instance.AddGlobalMember(variableName, baseType, BlockStack.Count + 1, isPointer, false, AppData.Instance.GetConditionalAccessConstCase(baseType), false, secondArgument, firstArgument, false);
                }
            }
        }

        // For "for (auto i = 0; i < n; ++i)" the result is "for (var i = 0; i < n; ++i)". The
        // condition and step come from the second and third parts of the contents.
        if (usesAutoType || (hasDeclaration && !unconvertible))
        {
            if (initializers.Length > 0)
            {
                List<string> loopParts = LineText.SplitOutsideBrackets(forContent, ';', false);

                line = LineText.Indentation(line) + Keywords.For + " (" + initializers + "; " + loopParts[1].Trim() + "; " + loopParts[2].Trim() + ")";
            }
        }
    }

    /// <summary>
    /// Makes casts usable for member access. The first loop wraps a cast followed by '.' or "-&gt;"
    /// in parentheses, so "static_cast&lt;B*&gt;(p)-&gt;f()" becomes
    /// "(static_cast&lt;B*&gt;(p))-&gt;f()". The second loop changes "-&gt;" after each wrapped
    /// cast to '.' and converts the member access through MemberTypeObject.
    /// </summary>
    private void ConvertCasts(ref string line)
    {
        // Lines without '(' or '<' cannot contain a cast.
        if (line.IndexOf('(') == -1)
            return;

        if (line.IndexOf('<') == -1)
            return;

        int castIndex = -1;
        int staticCastIndex = -1;
        int dynamicCastIndex = -1;

        // The "||" evaluates the dynamic_cast search only when no static_cast is left after
        // castIndex, so all static casts are handled first.
        while ((staticCastIndex = LineText.IndexOfCode(line, "static_cast<", castIndex + 1, true)) > -1 || (dynamicCastIndex = LineText.IndexOfCode(line, "dynamic_cast<", castIndex + 1, true)) > -1)
        {
            if (AppCore.CancelRequested)
            {
                return;
            }

            if (staticCastIndex > -1)
            {
                castIndex = staticCastIndex;
            }
            else if (dynamicCastIndex > -1)
            {
                castIndex = dynamicCastIndex;
            }
            else
            {
                break;
            }

            // A cast already preceded by '(' is not wrapped again.
            if (castIndex == 0 || LineText.PreviousNonSpaceChar(line, castIndex - 1) != '(')
            {
                int openAngle = line.IndexOf('<', castIndex);
                int closeAngle = Brackets.FindClosingAngle(line, openAngle);

                if (closeAngle > -1 && LineText.NextNonSpaceChar(line, closeAngle + 1) == '(')
                {
                    int openParen = line.IndexOf('(', closeAngle + 1);
                    int closeParen = Brackets.FindClosing(line, openParen);

                    if (closeParen > -1)
                    {
                        int afterCast = closeParen + 1;

                        if (afterCast < line.Length)
                        {
                            if (LineText.NextNonSpaceChar(line, afterCast) == '.' || LineText.MatchesAt(line, afterCast, "->", false, true))
                            {
                                // The ')' is inserted first so castIndex stays valid for the '('
                                // insertion. castIndex then moves one place, so the next search
                                // starts inside this cast.
                                line = line.Insert(afterCast, ")");
                                line = line.Insert(castIndex, "(");
                                castIndex++;
                            }
                        }
                    }
                }
            }
        }

        castIndex = -1;

        // Finds each "(static_cast<" or "(dynamic_cast<" group, wrapped by the first loop or by
        // the source.
        while ((staticCastIndex = LineText.IndexOfCode(line, "(static_cast<", castIndex + 1, true)) > -1 || (dynamicCastIndex = LineText.IndexOfCode(line, "(dynamic_cast<", castIndex + 1, true)) > -1)
        {
            if (AppCore.CancelRequested)
                return;

            if (staticCastIndex > -1)
            {
                castIndex = staticCastIndex;
            }
            else if (dynamicCastIndex > -1)
                castIndex = dynamicCastIndex;
            else
                break;

            int closeParen = Brackets.FindClosing(line, castIndex);

            if (closeParen == -1)
                break;

            int afterCast = closeParen + 1;

            bool isMemberAccess = LineText.NextNonSpaceChar(line, afterCast) == '.';

            // "->" after the group becomes '.', and the access counts as member access.
            if (!isMemberAccess && LineText.MatchesAt(line, afterCast, "->", false, true))
            {
                line = TextEdit.ReplaceRange(line, afterCast, "->".Length, '.');
                isMemberAccess = true;
            }

            if (isMemberAccess)
            {
                int openAngle = line.IndexOf('<', castIndex);
                string castType = Brackets.Inner(line, openAngle);

                // Pointer and reference marks are recorded, then stripped from the cast type. An
                // empty type stops the loop.
                bool isPointer = castType.EndsWith('*');
                bool isReference = castType.EndsWith('&');

                castType = castType.TrimEnd(new char[3] { '*', '&', ' ' });

                if (castType.Length == 0)
                    break;

                GenericArgumentHelpers.SplitTypeName(castType, out string baseType, out string firstArgument, out string secondArgument);

                MemberTypeObject castInfo = new MemberTypeObject(baseType, isPointer, isReference, TypeCategory.ClassicUserDefinedType, false, firstArgument, secondArgument);

                // Pointer or reference casts get an extra ConvertAccess call before the common
                // one.
                if (castInfo.IsPointer || castInfo.IsReference)
                {
                    MemberTypeObject.ConvertAccess(castInfo, ref line, ref castIndex, ref afterCast, false, true);
                }

                MemberTypeObject.ConvertAccess(castInfo, ref line, ref castIndex, ref afterCast, false, false);
            }
        }
    }

    /// <summary>
    /// Applies ReverseConditionLogic to the condition of if, while and do-while-end lines, tested
    /// on the whitespace-free text. Other lines are unchanged.
    /// </summary>
    private void ConvertConditions(ref string line)
    {
        int openParen = line.IndexOf('(');

        if (openParen == -1)
            return; // nothing to do

        string compactLine = TextEdit.RemoveWhitespace(line);

        if (TextEdit.StartsWithCode(compactLine, "if(") || TextEdit.StartsWithCode(compactLine, "else if(") || TextEdit.StartsWithCode(compactLine, "while(") || TextEdit.StartsWithCode(compactLine, "}while("))
        {
            int closeParen = Brackets.FindClosing(line, openParen);

            if (closeParen > -1)
            {
                string condition = Brackets.Inner(line, openParen, closeParen);

                // The condition is replaced only when ReverseConditionLogic reports a change.
                if (ExpressionLogic.ReverseConditionLogic(ref condition, false))
                {
                    line = TextEdit.ReplaceRange(line, openParen + 1, closeParen - openParen - 1, condition);
                }
            }
        }
    }

    private void ConvertTypeId(ref string line)
    {
        if (line.IndexOf('(') > -1)
        {
            int typeIdIndex = -1;

            // The search restarts after each match, so every typeid in the line is seen.
            while ((typeIdIndex = LineText.IndexOfWord(line, "typeid(", typeIdIndex + 1, true)) > -1)
            {
                if (AppCore.CancelRequested)
                    return;

                int openParen = line.IndexOf('(', typeIdIndex);
                int closeParen = Brackets.FindClosing(line, openParen);

                if (closeParen > -1)
                {
                    string argument = Brackets.Inner(line, openParen, closeParen);

                    // typeid of a class or method template parameter becomes typeof, for example
                    // "typeid(T)" becomes "typeof(T)". Any other argument only gets a note.
                    if (CustomScope.Current.IsTypeTemplateParameter(argument) || CustomScope.Current.IsMethodTemplateParameter(argument))
                    {
                        line = TextEdit.ReplaceRange(line, typeIdIndex, "typeid".Length, "typeof");
                    }
                    else
                    {
                        ConversionComments.AddPendingComment(ConversionIssue.ClassicTypeId);
                    }
                }
            }
        }
    }

    /// <summary>
    /// Makes two passes over sizeof. The first converts each parenthesized type and adds
    /// parentheses to bare operands. The second turns a sizeof ratio into ".Length", and
    /// sizeof(this) or an unknown class-typed argument into a type name.
    /// </summary>
    private void ConvertSizeOf(ref string line)
    {
        int sizeofIndex = -1;

        while ((sizeofIndex = LineText.IndexOfWord(line, "sizeof", sizeofIndex + 1, true)) > -1)
        {
            if (AppCore.CancelRequested)
                return;

            int afterKeyword = sizeofIndex + "sizeof".Length;

            // A parenthesized argument is rewritten by ConvertSizeofType. A bare operand, such as
            // "sizeof x", becomes "sizeof(x)", unless it is "*" or starts with '.'.
            if (LineText.NextNonSpaceChar(line, afterKeyword) == '(')
            {
                int openParen = line.IndexOf('(', sizeofIndex);
                int closeParen = Brackets.FindClosing(line, openParen);

                if (closeParen > -1)
                {
                    string argument = Brackets.Inner(line, openParen, closeParen);
                    string originalArgument = argument;

                    LineConversionSteps.ConvertSizeofType(ref argument);

                    if (argument != originalArgument)
                    {
                        line = TextEdit.ReplaceRange(line, openParen + 1, closeParen - openParen - 1, argument);
                    }
                }
            }
            else if (LineText.NextNonSpaceChar(line, afterKeyword) != '*')
            {
                string operand = Expressions.ExpressionAfter(line, afterKeyword, ExpressionOptions.None);

                if (operand.Length > 0 && operand[0] != '.')
                {
                    int operandIndex = LineText.IndexOfCode(line, operand, afterKeyword, true);

                    line = TextEdit.ReplaceRange(line, operandIndex, operand.Length, "(" + operand + ")");
                }
            }
        }

        // The second pass starts from the beginning again, now that every operand is
        // parenthesized.
        sizeofIndex = -1;

        while ((sizeofIndex = LineText.IndexOfWord(line, "sizeof", sizeofIndex + 1, true)) > -1)
        {
            if (AppCore.CancelRequested)
                return;

            int openParen = line.IndexOf('(', sizeofIndex);
            int closeParen = Brackets.FindClosing(line, openParen);

            // Example: "sizeof(a) / sizeof(a[0])" becomes "a.Length" (or "(expr).Length" when
            // NeedsParentheses holds), and the replacement is reported.
            if (LineText.NextNonSpaceChar(line, closeParen + 1) == '/')
            {
                int divideIndex = line.IndexOf('/', closeParen);

                // For "sizeof(a) / sizeof(a[0])", the whole span from the first sizeof to the
                // second's ')' becomes "a.Length". The second operand is not compared with the
                // first.
                if (LineText.MatchesAt(line, divideIndex + 1, "sizeof", true, true))
                {
                    int secondSizeofIndex = TextEdit.IndexOfText(line, "sizeof", divideIndex);

                    if (LineText.NextNonSpaceChar(line, secondSizeofIndex + "sizeof".Length) == '(')
                    {
                        int secondOpenParen = line.IndexOf('(', secondSizeofIndex);
                        int secondCloseParen = Brackets.FindClosing(line, secondOpenParen);

                        if (secondCloseParen > -1)
                        {
                            string arrayName = Brackets.Inner(line, openParen, closeParen);

                            string lengthExpression;

                            if (Expressions.NeedsParentheses(arrayName))
                            {
                                lengthExpression = "(" + arrayName + ").Length";
                            }
                            else
                            {
                                lengthExpression = arrayName + ".Length";
                            }

                            line = TextEdit.ReplaceRange(line, sizeofIndex, 1 + secondCloseParen - sizeofIndex, lengthExpression);

                            ConversionComments.AddPendingComment(ConversionIssue.SizeOfRatioWasReplaced);
                        }
                    }
                }
            }
            else
            {
                int argumentOpenParen = line.IndexOf('(', sizeofIndex);
                int argumentCloseParen = Brackets.FindClosing(line, argumentOpenParen);
                string argument = Brackets.Inner(line, argumentOpenParen, argumentCloseParen);

                // sizeof(this) takes the current type's name inside a type.
                if (argument == Keywords.This)
                {
                    if (CustomScope.Current.GetCurrentTypeName().Length > 0)
                    {
                        line = TextEdit.ReplaceRange(line, argumentOpenParen + 1, argumentCloseParen - argumentOpenParen - 1, CustomScope.Current.GetCurrentTypeName());
                    }
                }
                else if (TypeInference.ParseTypeName(argument) == BuiltInTypeKinds.ClassType && !AppData.Instance.IsKnownType(argument))
                {
                    // A class-typed argument that is not a known type is taken as a variable and
                    // replaced by its type when inference finds one.
                    string replacementType = TypeInference.GetVariableType(argument, false);

                    if (replacementType.Length > 0)
                    {
                        line = TextEdit.ReplaceRange(line, argumentOpenParen + 1, argumentCloseParen - argumentOpenParen - 1, replacementType);
                    }
                }
            }
        }
    }

    /// <summary>
    /// Replaces "T()" with "default(T)" for each given type name. A null list does nothing.
    /// </summary>
    private void ConvertDefaultConstructions(ref string line, IReadOnlyList<string>? typeNames)
    {
        if (typeNames != null)
        {
            foreach (string typeName in typeNames)
            {
                line = LineText.ReplaceWord(line, typeName + "()", "default(" + typeName + ")", true, true);
            }
        }
    }

    /// <summary>
    /// Turns a delete statement into C#. A disposable target, or any target while the method marks
    /// a destructor, is disposed (an array through the ArrayHelper helper). Any other target is set
    /// to null. "delete(" is left unchanged.
    /// </summary>
    private void ConvertDelete(ref string line)
    {
        if (LineText.MatchesAt(line, 0, "delete", true, true))
        {
            string target;
            bool isArray = false;

            // For "delete[] arr;" the target is "arr", and for "delete p;" it is "p".
            if (TextEdit.StartsWithCode(TextEdit.RemoveWhitespace(line), "delete[]"))
            {
                isArray = true;
                int closeBracket = line.IndexOf(']');
                target = line.Substring(closeBracket + 1).Trim().TrimEnd(';');
            }
            else if (TextEdit.StartsWithCode(TextEdit.RemoveWhitespace(line), "delete("))
            {
                return;
            }
            else
            {
                int deleteIndex = TextEdit.IndexOfText(line, "delete");
                target = line.Substring(deleteIndex + "delete".Length).Trim().TrimEnd(';');
            }

            bool isDisposable = false;


            // The type lookup runs only when no destructor is being marked, since that case
            // disposes anyway.
            if (!hasDestructor && TypeInference.TryGetVariableType(target, out string typeName, out _, out _, false, false))
            {
                UserCode typeInfo = AppData.Instance.ResolveClass(typeName);

                if (typeInfo != null)
                {
                    if (typeInfo.IsDisposable)
                    {
                        isDisposable = true;
                    }
                }
            }

            if (hasDestructor || isDisposable)
            {
                string indent = LineText.Indentation(line);

                if (isArray)
                {
                    HelperClassRegistry.MarkNeeded(HelperKind.ArrayHelper);

                    // An array delete marks the array helper as needed and calls its delete method
                    // with the target.
                    line = indent + HelperClasses.ArrayHelperClassName + "::" + HelperClasses.DeleteArrayMethodName + "(" + target + ");";
                }
                else
                {
                    if (target == "this")
                    {
                        line = indent + target + ".Dispose();";
                    }
                    else
                    {
                        // A target other than this gets a null-checked Dispose block, written as
                        // several lines in one string with the line's indent.
                        line = indent + "if (" + target + " != null)\r\n" + indent + "{\r\n" + indent + OutputConstants.Indent + target + ".Dispose();\r\n" + indent + "}";
                    }
                }
            }
            else
            {
                // For example, "delete p;" on a non-disposable type becomes "p = null;".
                line = LineText.Indentation(line) + target + " = null;";
            }
        }
    }

    /// <summary>
    /// Turns requiresClause into where-clauses appended to line. Only clauses without "||" are
    /// handled, with derived_from giving base constraints and default_constructible or
    /// default_initializable giving new(). For "requires std::derived_from&lt;T, Shape&gt;
    /// &amp;&amp; std::default_initializable&lt;T&gt;", " where T: Shape, new()" is appended.
    /// </summary>
    private void AppendConstraints(ref string line) //requires
    {
        // Assumes the clause begins with "requires" and drops that word.
        string constraints = requiresClause.Substring("requires".Length).Trim();

        if (TextEdit.IndexOfText(constraints, "||") == -1)
        {
            // A conjunction without outer parentheses is wrapped, so the split below handles both
            // forms alike.
            if (constraints.Contains("&&") || constraints.Contains("||"))
            {
                if (!constraints.StartsWith('(') && !constraints.EndsWith(')'))
                {
                    constraints = "(" + constraints + ")";
                }
            }

            // "&&" becomes '&' so SplitOutsideBrackets can split on a single character.
            constraints = constraints.Replace("&&", "&");

            List<string> conditions = new List<string>();

            if (constraints.StartsWith('(') && constraints.EndsWith(')'))
            {
                List<string> parts = LineText.SplitOutsideBrackets(constraints.Substring(1, constraints.Length - 2), '&', false);

                for (int partIndex = 0; partIndex < parts.Count; partIndex++)
                {
                    conditions.Add(parts[partIndex].Trim());
                }
            }
            else
            {
                conditions.Add(constraints);
            }

            Dictionary<string, List<string>> baseConstraints = new Dictionary<string, List<string>>();
            HashSet<string> constructibleTypes = new HashSet<string>();

            foreach (string condition in conditions)
            {
                if (TextEdit.StartsWithCode(condition, "derived_from<") || TextEdit.StartsWithCode(condition, "std::derived_from<"))
                {
                    int openAngle = condition.IndexOf('<');
                    List<string> arguments = LineText.SplitOutsideBrackets(Brackets.Inner(condition, openAngle), ',', false);

                    if (arguments.Count == 2)
                    {
                        string typeParameter = arguments[0].Trim();
                        string baseType = arguments[1].Trim();

                        // Several derived_from conditions on one parameter give that parameter a
                        // base list, written with commas in order.
                        baseConstraints.TryAdd(typeParameter, new List<string>());
                        baseConstraints[typeParameter].Add(baseType);
                    }
                }
                else if (TextEdit.StartsWithCode(condition, "default_constructible") || TextEdit.StartsWithCode(condition, "std::default_constructible")
                    || TextEdit.StartsWithCode(condition, "default_initializable") || TextEdit.StartsWithCode(condition, "std::default_initializable"))
                {
                    int openAngle = condition.IndexOf('<');
                    string typeParameter = Brackets.Inner(condition, openAngle);

                    constructibleTypes.Add(typeParameter);
                }
            }



            foreach (string typeParameter in baseConstraints.Keys)
            {
                line = line + " where " + typeParameter + ": ";

                for (int baseIndex = 0; baseIndex < baseConstraints[typeParameter].Count; baseIndex++)
                {
                    if (baseIndex > 0)
                    {
                        line = line + ", ";
                    }

                    line = line + baseConstraints[typeParameter][baseIndex];
                }

                // A parameter with both kinds gets ", new()" after its bases and is removed from
                // the constructible set, so it gets no second where.
                if (constructibleTypes.Contains(typeParameter))
                {
                    line = line + ", new()";
                    constructibleTypes.Remove(typeParameter);
                }
            }

            // Parameters with only a construction constraint each get their own "where T: new()".
            foreach (string typeParameter in constructibleTypes)
            {
                line = line + " where " + typeParameter + ": new()";
            }
        }
    }

    private void ConvertThrow(ref string line)
    {
        // When IsStringLiteral accepts the thrown value, it is wrapped as "new System.Exception(value)".
        if (LineText.MatchesAt(line, 0, Keywords.Throw, true, true))
        {
            // For example, throw "bad"; becomes throw new System.Exception("bad");.
            int valueIndex = TextEdit.IndexOfText(line, Keywords.Throw) + Keywords.Throw.Length;
            string thrownValue = line.Substring(valueIndex).Trim().TrimEnd(new char[2] { ';', ' ' });

            if (LineText.IsStringLiteral(thrownValue))
            {
                line = LineText.Indentation(line) + Keywords.Throw + " new System.Exception(" + thrownValue + ");";
            }
        }
    }

    /// <summary>
    /// When the next code line is a lock guard, the brace line and that line swap text and true is
    /// returned. The guard then sits on the brace's line, where ConvertLock turns it into a lock,
    /// and the brace follows on the next line.
    /// </summary>
    private bool JoinFollowingLine(ref string line, List<string> lines, int lineIndex)
    {
        int nextIndex = LineSearch.NextCodeLine(lines, lineIndex + 1, true);

        if (nextIndex > -1 && LineClassifier.IsLockGuardDeclaration(lines[nextIndex]))
        {
            string indent = LineText.Indentation(line);

            line = indent + lines[nextIndex].Trim();
            lines[nextIndex] = indent + "{";

            return true;
        }

        return false;
    }

    /// <summary>
    /// Turns a statement ending in ");" that IsLockGuardDeclaration recognises into "lock (target)". Without a
    /// following '{', the lines from lineIndex+2 up to the closing line are indented one unit.
    /// </summary>
    private bool ConvertLock(ref string line, List<string> lines, int lineIndex)
    {
        // For example, "std::lock_guard<std::mutex> g(m);" becomes "lock (m)", taking the text in
        // the last parentheses.
        if (LineClassifier.IsLockGuardDeclaration(line) && TextEdit.EndsWithCode(line, ");"))
        {
            int closeParen = line.LastIndexOf(')');
            int openParen = Brackets.FindOpening(line, closeParen);

            if (openParen > -1)
            {
                int nextIndex = LineSearch.NextCodeLine(lines, lineIndex + 1, true);
                // Measured before EnsureBracedBody, which may insert a brace. The closing line is
                // then found from the braced form.
                bool needsIndent = nextIndex > -1 && !LineText.MatchesAt(lines[nextIndex], 0, '{', true);

                LineSearch.EnsureBracedBody(lines, lineIndex);

                string lockTarget = Brackets.Inner(line, openParen, closeParen);

                line = LineText.Indentation(line) + "lock (" + lockTarget + ")";

                int closingIndex = LineSearch.FindBlockEnd(lines, lineIndex);

                if (needsIndent)
                {
                    for (int index = lineIndex + 2; index < closingIndex; index++)
                    {
                        lines[index] = OutputConstants.Indent + lines[index];
                    }
                }

                return true;
            }
        }

        return false;
    }

    /// <summary>
    /// Rewrites an auto structured binding into a C# deconstruction. For example, "auto [a, b] =
    /// f();" becomes "var (a, b) = f();". The binding is changed only when '=' follows the ']'.
    /// </summary>
    private void ConvertStructuredBinding(ref string line)
    {
        if (LineText.MatchesAt(line, 0, Keywords.Auto, true, true))
        {
            int keywordIndex = TextEdit.IndexOfText(line, Keywords.Auto);
            int afterKeyword = keywordIndex + Keywords.Auto.Length;

            if (LineText.NextNonSpaceChar(line, afterKeyword) == '[')
            {
                int openBracket = line.IndexOf('[', afterKeyword);
                int closeBracket = Brackets.FindClosing(line, openBracket);

                if (closeBracket > -1 && closeBracket + 1 < line.Length && LineText.NextNonSpaceChar(line, closeBracket + 1) == '=')
                {
                    string names = Brackets.Inner(line, openBracket, closeBracket);

                    line = TextEdit.ReplaceRange(line, keywordIndex, 1 + closeBracket - keywordIndex, "var (" + names + ")");
                }
            }
        }
    }

    /// <summary>
    /// Rewrites C variable-argument handling for ProcessLine. va_list, va_start and va_end lines
    /// are commented out and reported handled, and va_start also writes the paramCount declaration
    /// or reset. Each va_arg becomes an indexed read of legacyParamArray, and the line is still
    /// written by ProcessLine afterwards.
    /// </summary>
    private void ConvertVariadicArguments(ref string line, StringBuilder output, out bool handled)
    {
        handled = false;

        if (LineText.MatchesAt(line, 0, "va_list ", true, true))
        {
            line = Comments.CommentOut(line);

            handled = true;
            return;
        }

        if (LineText.MatchesAt(line, 0, "va_start(", true, true) || LineText.MatchesAt(line, 0, "va_start (", true, true))
        {
            // Writes to output before the commented-out line, so the reset precedes the original
            // va_start.
            if (paramCountDeclared)
            {
                output.Append("\r\n" + WrapperIndent(output) + LineText.Indentation(line) + "paramCount = -1;");
            }
            else
            {
                paramCountDeclared = true;
                output.Append("\r\n" + WrapperIndent(output) + LineText.Indentation(line) + "int paramCount = -1;");
            }

            line = Comments.CommentOut(line);

            handled = true;
            return;
        }

        if (LineText.MatchesAt(line, 0, "va_end(", true, true) || LineText.MatchesAt(line, 0, "va_end (", true, true))
        {
            line = Comments.CommentOut(line);

            handled = true;
            return;
        }

        int vaArgIndex = -1;

        // The search continues after each rewrite, so every va_arg in the line is rewritten.
        while ((vaArgIndex = LineText.IndexOfCode(line, "va_arg", vaArgIndex + 1, true)) > -1)
        {
            if (AppCore.CancelRequested)
                return;

            int openParen = LineText.IndexOfCode(line, '(', vaArgIndex);

            // The '(' must follow "va_arg" directly or after one character.
            if (openParen == vaArgIndex + "va_arg".Length || openParen == vaArgIndex + "va_arg".Length + 1)
            {
                int closeParen = Brackets.FindClosing(line, openParen);

                if (closeParen > -1)
                {
                    List<string> arguments = LineText.SplitOutsideBrackets(Brackets.Inner(line, openParen, closeParen), ',', false);

                    if (arguments.Count == 2)
                    {
                        string argumentType = arguments[1].Trim();

                        // For "int n = va_arg(ap, int);" the line becomes "int n =
                        // (int)legacyParamArray[paramCount];". "paramCount++;" is written to
                        // output first, so after va_start set it to -1 the first read uses index
                        // 0.
                        line = TextEdit.ReplaceRange(line, vaArgIndex, 1 + closeParen - vaArgIndex, "(" + argumentType + ")legacyParamArray[paramCount]");

                        output.Append("\r\n" + WrapperIndent(output) + LineText.Indentation(line) + "paramCount++;");
                    }
                }
            }
        }
    }

    /// <summary>
    /// Removes the top block and reports which kind of scope ended. With onlyIfWaiting, a block not
    /// yet waiting for its brace is still removed, but null comes back with every flag false. An
    /// empty stack also returns null.
    /// </summary>
    private PreprocessorBlock? PopBlock(List<string> lines, int lineIndex, bool onlyIfWaiting, out bool closedClass,
        out bool closedInterface, out bool closedMethod, out bool closedEnum, out bool closedNamespace)
    {
        closedClass = false;
        closedInterface = false;
        closedMethod = false;
        closedEnum = false;
        closedNamespace = false;

        if (BlockStack.Count == 0)
        {
            return null;
        }

        PreprocessorBlock block = BlockStack.Pop();

        if (onlyIfWaiting && block.BlockState != ParserState.WaitingForClosingBrace)
        {
            return null;
        }

        // Only method, constructor, enum, interface, class and namespace blocks raise a flag.
        // Every other type closes with no flag set.
        switch (block.BlockType)
        {
            case BlockType.UnknownBlock:
                break;

            case BlockType.MethodBlock:
            case BlockType.ConstructorBlock:
                closedMethod = true;
                break;

            case BlockType.EnumBlock:
                closedEnum = true;
                break;

            case BlockType.InterfaceBlock:
                closedInterface = true;
                break;

            case BlockType.ClassBlock:
                closedClass = true;
                break;

            case BlockType.NamespaceBlock:
                closedNamespace = true;
                break;

            case BlockType.GetBlock:
                break;

            case BlockType.SetBlock:
                break;

            case BlockType.IfBlock:
                break;

            case BlockType.ElseIfBlock:
                break;

            case BlockType.ElseBlock:
                break;

            case BlockType.SwitchBlock:
                break;

            case BlockType.DoWhileBlock:
                break;

            case BlockType.WhileBlock:
                break;

            case BlockType.ForBlock:
                break;

            case BlockType.TryBlock:
                break;

            case BlockType.CatchBlock:
                break;
        }

        // The popped block is returned so the caller can write the closing brace through it.
        return block;
    }

    // Readable names used by the method header converter.
    public string Name => CurrentMethodName;
    /// <summary>
    /// Returns the current namespace text.
    /// </summary>
    public string Symbols => CurrentNamespace;
}
