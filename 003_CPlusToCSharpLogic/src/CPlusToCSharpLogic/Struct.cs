
/*
 * Holds one struct member declaration (its parsed definition line, optional accessor type, member
 * list, scope flags and enumerator substitution) and rewrites uses of that member inside a line of
 * code that is passed by reference. ConvertGlobalUsage handles one occurrence at a cursor.
 * ConvertClassLevel and ConvertScoped pick a scope and variable name, then hand off to ConvertAll,
 * which walks every occurrence. For each occurrence, DeclarationFinder locates the reference and
 * ConvertReference edits it; a pointer-reference pass then runs over the whole line. Every edit
 * shifts the text, so the index arguments travel by reference and are moved by the same amount
 * after each insertion or removal.
 */
namespace CPlusToCSharpLogic;

internal sealed class Struct
{
    /// <summary>
    /// Shared with DeclarationFinder, the type-argument helpers and the expression conversion;
    /// Clone and RenameMembers replace or update it per member.
    /// </summary>
    internal IReadOnlyList<ObjectDeclaration> Members { get; private set; }
    internal bool HasComparator { get; }
    internal bool HasEqualityComparer { get; }
    internal bool HasHashCode { get; }
    public string Context { get; }
    /// <summary>
    /// Starts empty; CreateNested appends one parent name per nesting step to a clone's list, and
    /// the list is passed to every DeclarationFinder search.
    /// </summary>
    internal List<string> ParentNames { get; private set; } = [];
    /// <summary>
    /// Parsed from the constructor's declaration text; its Name is the text searched for in every
    /// conversion method.
    /// </summary>
    internal CodeLine Definition { get; }
    /// <summary>
    /// Only MarkResolved and MarkDeferred change this and IsDeferred; both values are forwarded to
    /// FindSuffixedDeclaration.
    /// </summary>
    internal bool IsResolved { get; private set; }
    internal bool IsDeferred { get; private set; }
    internal bool IsStatic { get; private set; }
    internal bool IsGlobal { get; private set; }
    internal MemberTypeObject Accessor { get; private set; }
    internal string TypeName { get; private set; }
    internal string InstanceName { get; private set; }
    /// <summary>
    /// Set from the current scope's template arity at construction; CreateNested overwrites it on
    /// nested copies.
    /// </summary>
    internal int NestingLevel { get; private set; }
    internal NameConflictKind EnumeratorKind { get; private set; }
    /// <summary>
    /// When non-empty, ConvertReference replaces the matched member name with this text;
    /// ClearEnumerator and SetEnumerator manage it.
    /// </summary>
    internal string EnumeratorBody { get; private set; }

    internal Struct(string declaration, string typeName,
        string instanceName, bool isStatic, bool isGlobal, bool isReference, int pointerDepth, int arrayDepth,
        IReadOnlyList<ObjectDeclaration> members, bool modifyAccessor, bool hasAccessor, bool isConst, string accessorTypeName, string accessorGenericArguments,
        string accessorArrayDimensions, TypeCategory accessorTypeKind, bool accessorIsPointer, bool accessorIsReference, NameConflictKind enumeratorKind,
        string enumeratorBody, bool hasComparator, bool hasEqualityComparer, bool hasHashCode)
    {
        Members = members;
        // Used only to learn whether the accessor type carries generic arguments, which is passed
        // on to the definition line.
        GenericTypeInfo macroBodyTranslation = new(accessorTypeName,
            accessorGenericArguments);

        Definition = new(declaration, hasAccessor, false, isConst,
            pointerDepth, arrayDepth, false, isReference, macroBodyTranslation.HasGenericArguments);

        // Captures the trimmed source line being converted at the moment of construction, so it
        // reflects ConversionState at that time.
        Context = ConversionState.CurrentOriginalLine.Trim();

        IsStatic = isStatic;
        IsGlobal = isGlobal;
        NestingLevel = CustomScope.Current.CurrentTemplateArity;

        TypeName = typeName;
        InstanceName = instanceName;

        EnumeratorKind = enumeratorKind;
        EnumeratorBody = enumeratorBody;
        HasComparator = hasComparator;
        HasEqualityComparer = hasEqualityComparer;
        HasHashCode = hasHashCode;

        // An accessor is built when one is requested, or when the definition flag is set and an
        // accessor type is named; with no accessor type and no request, Accessor stays null and
        // HasAccessor is false.
        if (hasAccessor || Definition.FixObjectReference && accessorTypeName.Length > 0)
        {
            Accessor = new(accessorTypeName, accessorIsPointer, accessorIsReference,
                accessorTypeKind, modifyAccessor, accessorGenericArguments, accessorArrayDimensions);
        }
    }

    internal Struct Clone
    {
        get
        {
            // MemberwiseClone copies fields shallowly, so Definition and Accessor stay shared with
            // the original; only Members, with each element cloned, and ParentNames are replaced.
            Struct lClass = (Struct)MemberwiseClone();
            lClass.Members = CollectionHelpers.Clone(Members, c => c.Clone);
            lClass.ParentNames = CollectionHelpers.Clone(ParentNames, null);
            return lClass;
        }
    }

    internal bool HasAccessor =>
        Accessor is not null;

    /// <summary>
    /// Declaration returns the same object as Definition, and IsPrivate reports the value of
    /// IsGlobal.
    /// </summary>
    internal CodeLine Declaration => Definition;
    internal bool IsPrivate => IsGlobal;
    /// <summary>
    /// These three forward unchanged to ConvertClassLevel, ConvertScoped and ConvertGlobalUsage.
    /// </summary>
    internal void AddTemplateMethods(ref string code, string variableName, bool checkScope, IReadOnlyDictionary<string, List<int>> keywordLocations, bool accessorOnly) => ConvertClassLevel(ref code, variableName, checkScope, keywordLocations, accessorOnly);
    internal void AddTemplateMethodsForEnclosingType(ref string code, string classVariableName, string globalVariableName, bool checkScope, IReadOnlyDictionary<string, List<int>> keywordLocations, bool accessorOnly) => ConvertScoped(ref code, classVariableName, globalVariableName, checkScope, keywordLocations, accessorOnly);
    internal bool TryUpdateQualifiedCall(ref string code, ref int cursor, string variableName, bool checkScope, IReadOnlyDictionary<string, List<int>> keywordLocations, bool accessorOnly) => ConvertGlobalUsage(ref code, ref cursor, variableName, checkScope, keywordLocations, accessorOnly);

    internal void MarkResolved()
    {
        IsResolved = true;
        // Resolving also clears the deferred flag, while MarkDeferred leaves IsResolved as it was.
        IsDeferred = false;
    }

    internal void MarkDeferred()
    {
        IsDeferred = true;
    }

    /// <summary>
    /// Builds a nested copy from the parent's clone, keeping its members, accessor, definition and
    /// enumerator, but with its own name, nesting level and scope flags, and the parent name
    /// appended.
    /// </summary>
    internal static Struct CreateNested(Struct parent, string typeName,
        int nestingLevel, string instanceName,
        string parentName, bool isStatic, bool isGlobal)
    {
        Struct clone = parent.Clone;
        clone.ParentNames.Add(parentName);
        clone.TypeName = typeName;
        clone.InstanceName = instanceName;
        clone.NestingLevel = nestingLevel;
        clone.IsStatic = isStatic;
        clone.IsGlobal = isGlobal;
        return clone;
    }

    internal void ClearEnumerator()
    {
        // An empty body makes ConvertReference skip enumerator substitution and use only the
        // member-variable check.
        EnumeratorKind = NameConflictKind.None;
        EnumeratorBody = "";
    }

    internal void SetEnumerator(NameConflictKind enumeratorKind, bool includeReference)
    {
        EnumeratorKind = enumeratorKind;
        // The body is the definition's name passed through the current options' type-name
        // conversion.
        EnumeratorBody = Options.Current.ConvertTypeName(Definition.Name, includeReference, TypeConversionFlags.None);
    }

    /// <summary>
    /// In accessor-only mode, only pointer or reference accessors lead to any rewriting.
    /// </summary>
    private bool HasAccessorFlags =>
        Accessor is not null && (Accessor.IsPointer || Accessor.IsReference);

    /// <summary>
    /// Converts the single occurrence found from cursor in global scope and returns true once
    /// something was rewritten; excluded definitions, an empty TypeName or an accessor-only call
    /// without pointer/reference flags return false at once.
    /// </summary>
    internal bool ConvertGlobalUsage(ref string code, ref int cursor,
        string variableName, bool checkScope,
        IReadOnlyDictionary<string, List<int>> keywordLocations, bool accessorOnly)
    {
        if (Definition.IsExcluded)
            return false;

        if (TypeName.Length > 0)
        {
            if (accessorOnly && !HasAccessorFlags)
                return false;

            if (DeclarationFinder.FindSuffixedDeclaration(code, Definition.Name, cursor, VariableScope.Global,
                InstanceName, NestingLevel, ParentNames, out string baseReference,
                out int referenceStart, out int referenceEnd, out string keywords, true, variableName, Definition, checkScope, CodeOrigin.UserCode, Members, IsResolved, IsDeferred, false, false))
            {
                // Static definitions have their member reference adjusted first, which can move
                // referenceEnd and cursor before the conversion.
                if (Definition.IsStatic)
                {
                    LineConversionSteps.AdjustMemberReference(ref code, ref baseReference,
                        Definition.Name, InstanceName, ref referenceEnd, ref cursor);
                }

                if (ConvertReference(ref code, Definition.Name, accessorOnly, baseReference, keywords,
                    keywordLocations, ref referenceStart, ref cursor, ref referenceEnd))
                {
                    return true;
                }
            }

            // Used as a fallback when no suffixed declaration was converted.
            if (ConvertPointerUsage(ref code, variableName, VariableScope.Global, checkScope,
                ref cursor))
            {
                return true;
            }
        }

        return false;
    }

    /// <summary>
    /// Single-occurrence counterpart of ConvertPointerReferences; returns true whenever
    /// FindDeclaration matches, whether or not any parentheses were removed.
    /// </summary>
    private bool ConvertPointerUsage(ref string code, string variableName, VariableScope scope, bool checkScope,
        ref int cursor)
    {
        if (!Definition.FixObjectReference)
        {
            // check for a pointer to the struct instance/variable
            int baseClassReferenceStart = LineText.IndexOfCode(code, "= &" + InstanceName + "." +
                Definition.Name, 0, true);
            if (baseClassReferenceStart > -1)
            {
                // Drops the ampersand only: "p = &obj.field" becomes "p = obj.field" by replacing
                // the three characters "= &" with two.
                code = TextEdit.ReplaceRange(code, baseClassReferenceStart, "= &".Length, "= ");
            }

            if (DeclarationFinder.FindDeclaration(code, Definition.Name, cursor, scope, Definition.IsStatic,
                InstanceName, NestingLevel, ParentNames, out string baseReference,
                out int referenceStart, out int referenceEnd, true, variableName, checkScope, CodeOrigin.UserCode, false))
            {
                // A ')' directly before the reference, followed by another ')' before the last
                // closing parenthesis preceding cursor, marks a parenthesised group; the whole
                // group is removed from its matching '(' through that ')'.
                if (referenceStart - 1 > 0 && LineText.PreviousNonSpaceChar(code, referenceStart - 1) == ')')
                {
                    int doubleParenthesesIndex = code.LastIndexOf(')', cursor - 1);

                    if (doubleParenthesesIndex - 1 > 0 && LineText.PreviousNonSpaceChar(code, doubleParenthesesIndex - 1) == ')')
                    {
                        int commaIndex = Brackets.FindOpening(code, doubleParenthesesIndex);
                        if (commaIndex > -1)
                        {
                            // Counts both brackets inclusively: an opening at 4 and a closing at
                            // 10 removes 7 characters, and cursor moves back 7 because the group
                            // lies before it.
                            int commaRemoveLength = 1 + doubleParenthesesIndex - commaIndex;
                            code = code.Remove(commaIndex, commaRemoveLength);
                            cursor -= commaRemoveLength;
                        }
                    }
                }

                return true;
            }
        }

        return false;
    }

    internal void ConvertClassLevel(ref string code, string variableName, bool checkScope,
        IReadOnlyDictionary<string, List<int>> keywordLocations, bool accessorOnly)
    {
        if (Definition.IsExcluded)
            return;

        // This cheap presence check skips the loop in ConvertAll when the name does not occur at
        // all.
        if (LineText.IndexOfCode(code, Definition.Name, 0, true) > -1)
        {
            ConvertAll(ref code, Definition.Name, VariableScope.ClassLevel, variableName,
                checkScope, keywordLocations, accessorOnly);
        }
    }

    /// <summary>
    /// Chooses the scope: a static definition is converted at class level with classVariableName;
    /// otherwise a static or global instance is converted at global scope with globalVariableName;
    /// any other instance is left unchanged.
    /// </summary>
    internal void ConvertScoped(ref string code, string classVariableName, string globalVariableName, bool checkScope,
        IReadOnlyDictionary<string, List<int>> keywordLocations, bool accessorOnly)
    {
        if (Definition.IsExcluded)
            return;

        if (Definition.IsStatic)
        {
            if (LineText.IndexOfCode(code, Definition.Name, 0, true) > -1)
            {
                ConvertAll(ref code, Definition.Name, VariableScope.ClassLevel,
                    classVariableName, checkScope, keywordLocations, accessorOnly);
            }

            return;
        }

        if (IsStatic)
        {
            if (LineText.IndexOfCode(code, Definition.Name, 0, true) > -1)
            {
                ConvertAll(ref code, Definition.Name, VariableScope.Global, globalVariableName,
                    checkScope, keywordLocations, accessorOnly);
            }
        }
        else if (IsGlobal)
        {
            if (LineText.IndexOfCode(code, Definition.Name, 0, true) > -1)
            {
                ConvertAll(ref code, Definition.Name, VariableScope.Global,
                    globalVariableName, checkScope, keywordLocations, accessorOnly);
            }
        }
    }

    private void ConvertAll(ref string code, string searchPattern, VariableScope scope, string variableName, bool checkScope,
        IReadOnlyDictionary<string, List<int>> keywordLocations, bool accessorOnly)
    {
        if (accessorOnly && !HasAccessorFlags)
            return;

        // Starting at -1 makes the first search begin at index 0; each later search starts one
        // past the last hit, which ConvertReference may have moved to follow its edits.
        int searchStart = -1;

        while ((searchStart = LineText.IndexOfCode(code, searchPattern, searchStart + 1, true)) > -1)
        {
            // Cancellation is checked once per occurrence, so a long line stops mid-way with the
            // edits made so far kept.
            if (AppCore.CancelRequested)
                return;

            if (DeclarationFinder.FindSuffixedDeclaration(code, searchPattern, searchStart, scope, InstanceName,
                NestingLevel, ParentNames, out string baseReference,
                out int referenceStart, out int referenceEnd, out string keywords, false, variableName, Definition, checkScope, CodeOrigin.UserCode, Members, IsResolved, IsDeferred, false, false))
            {
                ConvertReference(ref code, searchPattern, accessorOnly, baseReference, keywords,
                    keywordLocations, ref referenceStart, ref searchStart, ref referenceEnd);
            }
        }

        // The pointer pass runs after all references have been converted, over the whole updated
        // line.
        ConvertPointerReferences(ref code, variableName, scope, checkScope);
    }

    /// <summary>
    /// Same address-of and parenthesis handling as ConvertPointerUsage, but repeated for every
    /// occurrence of the name and with no result.
    /// </summary>
    private void ConvertPointerReferences(ref string code, string variableName, VariableScope scope, bool checkScope)
    {
        if (!Definition.FixObjectReference)
        {
            // check for a pointer to the struct instance/variable
            int addressOfIndex = LineText.IndexOfCode(code, "= &" + InstanceName + "." +
                Definition.Name, 0, true);
            if (addressOfIndex > -1)
            {
                code = TextEdit.ReplaceRange(code, addressOfIndex, "= &".Length, "= ");
            }

            int searchStart = -1;

            while ((searchStart = LineText.IndexOfCode(code, Definition.Name, searchStart + 1, true)) > -1)
            {
                if (AppCore.CancelRequested)
                    return;

                if (DeclarationFinder.FindDeclaration(code, Definition.Name, searchStart, scope, Definition.IsStatic,
                    InstanceName, NestingLevel, ParentNames, out string baseReference,
                    out int referenceStart, out int referenceEnd, false, variableName, checkScope, CodeOrigin.UserCode, false))
                {
                    if (referenceStart - 1 > 0 && LineText.PreviousNonSpaceChar(code, referenceStart - 1) == ')')
                    {
                        int doubleParenthesesIndex = code.LastIndexOf(')', searchStart - 1);

                        if (doubleParenthesesIndex - 1 > 0 && LineText.PreviousNonSpaceChar(code, doubleParenthesesIndex - 1) == ')')
                        {
                            int commaIndex = Brackets.FindOpening(code, doubleParenthesesIndex);
                            if (commaIndex > -1)
                            {
                                int commaRemoveLength = 1 + doubleParenthesesIndex - commaIndex;
                                code = code.Remove(commaIndex, commaRemoveLength);
                                // Shifting searchStart back by the removed length keeps the next
                                // search from skipping text that moved left.
                                searchStart -= commaRemoveLength;
                                referenceStart -= commaRemoveLength;
                            }
                        }
                    }
                }
            }
        }
    }

    /// <summary>
    /// Core rewrite for one located reference. It builds the accessor to apply, rewrites the
    /// argument after a comparison operator, removes one pair of doubled parentheses, applies the
    /// accessor and qualifies a bare name. referenceStart, instanceIndex and referenceEnd are kept
    /// pointing at the same text after each edit.
    /// </summary>
    private bool ConvertReference(ref string code, string searchPattern, bool accessorOnly, string baseReference, string keywords,
        IReadOnlyDictionary<string, List<int>> keywordLocations, ref int referenceStart, ref int instanceIndex, ref int referenceEnd)
    {
        MemberTypeObject? accessor;

        if (Accessor is not null)
        {
            // Procedure definitions that take arguments but arrive with no keywords read their
            // type arguments from the code between the name and the end of the reference.
            if (Definition.FixProcedure && keywords.Length == 0 && Definition.MaxArgumentCount > 0)
            {
                keywords = TypeArgumentHelpers.GetTypeArgumentsAt(code, instanceIndex, referenceEnd, Members);
            }

            string accessorTypeName = Accessor.TypeName;
            string newClassTypesEndParentheses = Accessor.GenericArguments;
            string newClassControlFunctionPrefix = Accessor.ArrayDimensions;

            // When type arguments can be substituted into the accessor, a fresh accessor is built
            // with the substituted name, its category looked up, and its pointer, reference and
            // modify flags false; otherwise the stored accessor is used as is.
            if (GenericArgumentHelpers.SubstituteTypeArguments(keywords, Accessor.OriginalText, baseReference, ref accessorTypeName, ref newClassTypesEndParentheses,
                ref newClassControlFunctionPrefix, false))
            {
                TypeCategory macroInfo = AppData.Instance.GetConditionalAccessConstCase(accessorTypeName);
                accessor = new(accessorTypeName, false, false,
                    macroInfo, false, newClassTypesEndParentheses, newClassControlFunctionPrefix);
            }
            else
            {
                accessor = Accessor;
            }
        }
        else
        {
            accessor = null;
        }

        // Accessor-only mode applies just the access conversion and reports success even when
        // there is no accessor.
        if (accessorOnly)
        {
            if (accessor is not null)
            {
                // instanceIndex is moved by the same amount that ConvertAccess moved
                // referenceStart: if referenceStart goes from 10 to 13, instanceIndex gains 3 and
                // still points at the name.
                int extraLength = referenceStart;

                MemberTypeObject.ConvertAccess(accessor, ref code, ref referenceStart, ref referenceEnd, true, true);
                instanceIndex += referenceStart - extraLength;
            }

            return true;
        }

        if (!Definition.FixObjectReference)
        {
            // Without a comparison operator or its closing bracket, the method returns false
            // before any qualification; the keywords found here replace the ones passed in.
            int comparisonOperatorIndex = Expressions.FindComparisonOperator(code, instanceIndex, searchPattern, out keywords);
            if (comparisonOperatorIndex == -1)
                return false;

            int followingParenthesesIndex = Brackets.FindClosing(code, comparisonOperatorIndex);
            if (followingParenthesesIndex == -1)
                return false;

            string followingParenthesesArgument = Brackets.Inner(code, comparisonOperatorIndex, followingParenthesesIndex);
            if (followingParenthesesArgument.Length > 0)
            {
                string newFollowingParenthesesArgument = ExpressionUtility.ConvertToCSharpArrayOrPointerConversions(followingParenthesesArgument, Members, baseReference, keywords,
                    keywordLocations, Definition.Name);
                code = TextEdit.ReplaceRange(code, comparisonOperatorIndex + 1, followingParenthesesIndex - comparisonOperatorIndex - 1,
                    newFollowingParenthesesArgument);

                // referenceEnd follows the shift of the closing bracket caused by the rewritten
                // argument: if that bracket moves from 40 to 44, referenceEnd gains 4, and a move
                // from 40 to 37 takes 3 off.
                int followingParenthesesIndexBackup = followingParenthesesIndex;
                followingParenthesesIndex = Brackets.FindClosing(code, comparisonOperatorIndex);

                if (followingParenthesesIndex < followingParenthesesIndexBackup)
                {
                    referenceEnd -= followingParenthesesIndexBackup - followingParenthesesIndex;
                }
                else if (followingParenthesesIndex > followingParenthesesIndexBackup)
                {
                    referenceEnd += followingParenthesesIndex - followingParenthesesIndexBackup;
                }
            }
        }

        // remove any double parentheses

        if (referenceStart > 0 && referenceEnd < code.Length && LineText.MatchesBefore(code, referenceStart - 1, "((", true, true))
        {
            // The ')' is removed first because it lies after the reference, so referenceStart - 1
            // is still valid for finding the '('. Once the '(' is gone, all three indices move
            // back by one.
            if (LineText.MatchesAt(code, referenceEnd, "))", true, true))
            {
                int extraParenthesesIndex = code.IndexOf(')', referenceEnd);
                code = code.Remove(extraParenthesesIndex, 1);

                int extraEndParenthesesIndex = code.LastIndexOf('(', referenceStart - 1);
                code = code.Remove(extraEndParenthesesIndex, 1);

                referenceStart--;
                instanceIndex--;
                referenceEnd--;
            }
        }

        // MatchesAt confirms the name still sits at instanceIndex after the earlier edits before
        // the accessor conversion runs.
        if (accessor is not null && instanceIndex < code.Length && LineText.MatchesAt(code, instanceIndex, searchPattern, false, true))
        {
            int extraLength = referenceStart;
            MemberTypeObject.ConvertAccess(accessor, ref code, ref referenceStart, ref referenceEnd, true, false);
            instanceIndex += referenceStart - extraLength;
        }

        if (instanceIndex < code.Length && LineText.MatchesAt(code, instanceIndex, searchPattern, false, true))
        {
            // get new instance name

            string newInstance = "";

            // With an enumerator body, the name is replaced by that body, and a prefix is added
            // only when the reference has no base and the body names a member, a nested type or a
            // renamed member.
            if (EnumeratorBody.Length > 0)
            {
                if (baseReference.Length == 0)
                {
                    if (AppData.Instance.IsMemberOrNestedTypeName(EnumeratorBody) || AppData.Instance.IsRenamedToMemberName(Definition.Name, EnumeratorBody))
                    {
                        if (Definition.IsStatic)
                        {
                            newInstance = TypeName;
                        }
                        else
                        {
                            newInstance = Keywords.This;
                        }
                    }
                }

                code = TextEdit.ReplaceRange(code, instanceIndex, searchPattern.Length,
                    EnumeratorBody);
            }
            else if (baseReference.Length == 0 && AppData.Instance.IsMemberVariableName(Definition.Name))
            {
                if (Definition.IsStatic)
                {
                    newInstance = TypeName;
                }
                else
                {
                    newInstance = Keywords.This;
                }

            }

            if (newInstance.Length > 0)
            {
                // The prefix goes before the (possibly replaced) name: with TypeName "Foo",
                // "count" becomes "Foo.count" and instanceIndex gains 4, so the outer search
                // resumes after the inserted text.
                code = code.Insert(instanceIndex, newInstance +
                    ".");
                instanceIndex += (newInstance + ".").Length;
            }
        }

        return true;
    }

    internal void RenameMembers(IReadOnlyList<string> namesBefore, IReadOnlyList<string> namesAfter)
    {
        // Null or empty member lists and mismatched name lists leave the members unchanged.
        if (Members is null || Members.Count == 0)
            return;

        if (namesBefore is not null && namesAfter is not null && namesBefore.Count == namesAfter.Count)
        {
            for (int j = 0; j < Members.Count; j++)
            {
                Members[j].ReplaceTemplateTypes(namesBefore, namesAfter);
            }
        }
    }

    /// <summary>
    /// Replaces the accessor when its type name equals an entry of namesBefore, using the matching
    /// namesAfter entry split into name, generic arguments and array dimensions; only the first
    /// match is used, and the new accessor has its pointer, reference and modify flags false.
    /// </summary>
    internal void RenameAccessor(IReadOnlyList<string> namesBefore, IReadOnlyList<string> namesAfter)
    {
        if (namesBefore is not null && namesAfter is not null && namesBefore.Count == namesAfter.Count)
        {
            for (int j = 0; j < namesBefore.Count; j++)
            {
                // Accessor.TypeName is read directly, so the accessor must be set whenever the
                // name lists are non-null and of equal length.
                if (Accessor.TypeName == namesBefore[j])
                {
                    GenericArgumentHelpers.SplitTypeName(namesAfter[j], out string? newMacroBodyTranslation, out string? newClassTypesEndParentheses, out string? newClassControlFunctionPrefix);
                    Accessor = new(newMacroBodyTranslation, false, false,
                        AppData.Instance.GetConditionalAccessConstCase(newMacroBodyTranslation), false, newClassTypesEndParentheses, newClassControlFunctionPrefix);

                    break;
                }
            }
        }
    }
}
