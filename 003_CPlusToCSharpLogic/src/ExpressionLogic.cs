/*
 * Rewrites C++ expression text for the target language chosen in Constants.Options.
 * ReverseConditionLogic turns a value used as a condition into an explicit boolean test, recursing
 * through && and || and pushing a leading ! into the test it produces.
 * AddExpressionListConstructor replaces a brace initializer in a declaration with an assignment,
 * constructor call or object initializer. For struct-like types with a member list,
 * TryGetEnumVariableByClaimedType supplies the members and the number of values one instance
 * takes. WriteExpressionListInExpressionListConstructor then emits one construction per call,
 * advancing a shared index through the values. The methods work only on their arguments and keep
 * no state between calls.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using LanguageConverter;
using static System.Math;

internal static class ExpressionLogic
{
    /// <summary>
    /// Returns true when convertedCode has been rewritten into an explicit condition; on false the
    /// text is put back as it came in. The literals 0 and 1 map straight to false and true.
    /// Otherwise the expression's type, as found by
    /// SectionIsVariableDeclarationWithOrWithoutInitializer, picks the test: integral types get !=
    /// 0, char gets != '\\0', and strings and non-class types get a null test. CSharpToJava turns
    /// off the integral rewrite.
    /// </summary>
    public static bool ReverseConditionLogic(ref string convertedCode, bool CSharpToJava)
    {
        if (convertedCode == "0")
        {
            convertedCode = "false";
            return true;
        }
        else if (convertedCode == "1")
        {
            convertedCode = "true";
            return true;
        }

        // Kept so every path that ends without a rewrite can undo the parenthesis stripping done
        // below.
        var originalCode = convertedCode;

        // Only a whole expression with a recognized type qualifies; any text left after the type
        // match sends the method to the restore-and-return-false path.
        if (Types.SectionIsVariableDeclarationWithOrWithoutInitializer(convertedCode, out var convertedType, out var typeArguments, out var remainingNoInitializer, false, false) && remainingNoInitializer.Length == 0)
        {
            var primitiveType = convertedType.PrimitiveType();
            if (primitiveType == PrimitiveTypeId.Boolean)
            {
                var bool1stCharacter = false;
                // Outer parentheses are removed so the operators inside are at top level;
                // bool1stCharacter records this so they are put back on success.
                if (convertedCode.FirstCharacterIsOpenParenthesisNotUnaryMinus())
                {
                    convertedCode = convertedCode.Substring(1, convertedCode.Length - 2);
                    bool1stCharacter = true;
                }

                var hasChange = false;
                // Starts at -1 so the first search begins at index 0.
                var startOfOperator = -1;
                while (true)
                {
                    // Finds the next top-level && or || and reports which one was found in
                    // foundOperator.
                    startOfOperator = convertedCode.IndexOfAnyOperatorAtLevel(startOfOperator + 1, _boolOperators, out var foundOperator);
                    if (startOfOperator > 0) // Ignore an operator at position zero.
                    {
                        if (StringExt.GetCharAtIndex(convertedCode, startOfOperator) != '\0')
                        {
                            continue;
                        }

                        // Only the first operator found splits the text: part1 is its left side
                        // and part2 everything after the two-character operator, so later
                        // operators are handled by the recursive call on part2. For a && b with b
                        // an int, part2 becomes b != 0 and the text is rebuilt as a && b != 0.
                        var part1 = convertedCode.Substring(0, startOfOperator).TrimEnd();
                        if (ReverseConditionLogic(ref part1, CSharpToJava))
                        {
                            hasChange = true;
                        }

                        var part2 = convertedCode.Substring(startOfOperator + 2).TrimStart();
                        if (ReverseConditionLogic(ref part2, CSharpToJava))
                        {
                            hasChange = true;
                        }

                        // The text is rebuilt only if a side changed, so an unchanged expression
                        // keeps its original spacing.
                        if (hasChange)
                        {
                            convertedCode = part1 + " " + foundOperator + " " + part2;
                        }
                    }
                    // Reached after one split, or when no operator is found past position zero;
                    // the loop repeats only through the continue above.
                    break;
                }

                // If neither side changed, the negation check below still gets a chance to rewrite
                // the expression.
                if (hasChange)
                {
                    if (bool1stCharacter)
                    {
                        convertedCode = "(" + convertedCode + ")";
                    }
                    return true;
                }
                
                // A leading ! is folded into the operand's test, so the result reads as a direct
                // comparison rather than a negated one.
                if (convertedCode.FirstCharacterAtIndex(0, '!', true))
                {
                    // Negate the condition
                    var part1 = convertedCode.Substring(1);
                    // When the operand names a known method, the negation is left as it is.
                    var hasOverLoad = false;
                    if (Types.SectionIsVariableDeclarationWithOrWithoutInitializer(part1, out var convertedVariable, out var convertedReferenceTypeString, out _, false, false))
                    {
                        var thisVariable = LanguageConversion.LanguageConverter.GetVariableByNameAndClass(convertedVariable, Generic.Int32Parse(convertedReferenceTypeString));
                        hasOverLoad = thisVariable is not null && thisVariable.IsMethod;
                    }
                    if (!hasOverLoad)
                    {
                        var indexFirst = convertedCode.IndexOf('!');
                        var part2 = convertedCode.Substring(indexFirst + 1).TrimStart();
                        if (ReverseConditionLogic(ref part2, CSharpToJava))
                        {
                            // Flips the comparison the recursive call appended. For !count with
                            // count an int, part2 is count != 0; it is cut at its last ! and
                            // rebuilt as count == 0. The char, Python None and null tests are
                            // flipped the same way.
                            if (part2.EndsWithOrdinal("!= 0"))
                            {
                                var index2 = part2.LastIndexOf('!');
                                convertedCode = part2.Substring(0, index2) + "== 0";
                            }
                            else if (part2.EndsWithOrdinal("!= '\\0'"))
                            {
                                var index2 = part2.LastIndexOf('!');
                                convertedCode = part2.Substring(0, index2) + "== '\\0'";
                            }
                            else if (Constants.Options.TargetLanguageIsPython && part2.EndsWithOrdinal(" is not None"))
                            {
                                var index2 = part2.LastIndexOfOrdinal(" is not ");
                                convertedCode = part2.Substring(0, index2) + " is None";
                            }
                            else if (part2.EndsWithOrdinal("!= " + Literals.Null))
                            {
                                var index2 = part2.LastIndexOf('!');
                                convertedCode = part2.Substring(0, index2) + "== " + Literals.Null;
                            }
                            else
                            {
                                // Any other rewritten operand, such as a rewritten && chain, keeps
                                // the ! in front.
                                convertedCode = "!" + part2;
                            }
                            if (bool1stCharacter)
                            {
                                convertedCode = "(" + convertedCode + ")";
                            }
                            return true;
                        }
                    }
                }

            }
            else if (!CSharpToJava && primitiveType.IsIntegralType())
            {
                // A leading unary minus is parenthesized so the comparison covers the whole
                // operand: -x becomes (-x) != 0.
                if (convertedCode.FirstCharacterIsUnaryMinus())
                {
                    convertedCode = "(" + convertedCode + ") != 0";
                }
                else
                {
                    convertedCode = convertedCode + " != 0";
                }
                return true;
            }
            else if (primitiveType == PrimitiveTypeId.Char)
            {
                // A char counts as true when nonzero, so it is compared with the null character.
                convertedCode = convertedCode + " != '\\0'";
                return true;
            }
            else if (primitiveType == PrimitiveTypeId.String)
            {
                // Python tests against None; the other targets compare with Literals.Null.
                if (Constants.Options.TargetLanguageIsPython)
                {
                    convertedCode = convertedCode + " is not None";
                }
                else
                {
                    convertedCode = convertedCode + " != " + Literals.Null;
                }
                return true;
            }
            else if (primitiveType == PrimitiveTypeId.None)
            {
                // A known type alias is cast to int in C#, or read through getValue() in Java,
                // before it is compared with zero.
                if (LanguageConversion.LanguageConverter.SectionIsKnownTypeAlias(convertedType))
                {
                    if (Constants.Options.TargetLanguageIsCSharp)
                    {
                        convertedCode = "(int)" + convertedCode + " != 0";
                    }
                    else if (Constants.Options.TargetLanguageIsJava)
                    {
                        if (convertedCode.FirstCharacterIsUnaryMinus())
                        {
                            convertedCode = "(" + convertedCode + ").getValue() != 0";
                        }
                        else
                        {
                            convertedCode = convertedCode + ".getValue() != 0";
                        }
                    }
                    return true;
                }
                else if ((convertedType == "optional" || convertedType == "std::optional") && Types.SectionIsValuelessType(Generic.GetTemplateArgument(typeArguments)))
                {
                    // For an optional of a valueless type, C# tests .HasValue; Java accepts the
                    // text unchanged as a condition.
                    if (Constants.Options.TargetLanguageIsCSharp)
                    {
                        convertedCode = convertedCode + ".HasValue";
                        return true;
                    }
                    else if (Constants.Options.TargetLanguageIsJava)
                    {
                        return true;
                    }
                }
                else
                {
                    // Any other type that is not found as a class gets a null test; a known class
                    // falls through, and the method returns false.
                    var cpp_class = LanguageConversion.LanguageConverter.GetVariableByNameAndClass(convertedType);
                    if (cpp_class is null || cpp_class.IsClass is false)
                    {
                        if (Constants.Options.TargetLanguageIsPython)
                        {
                            convertedCode = convertedCode + " is not None";
                        }
                        else
                        {
                            convertedCode = convertedCode + " != " + Literals.Null;
                        }
                        return true;
                    }
                }
            }
        }

        // Restores the input, undoing any parenthesis stripping, whenever no rewrite applied.
        convertedCode = originalCode;
        return false;
    }

    /// <summary>
    /// Replaces the span from declTypeIdentStart through the closing brace with an assignment
    /// suited to the declared type and the target language. The length replaced is 1 +
    /// initializeEnd - declTypeIdentStart, so with declTypeIdentStart 6 and the closing brace at
    /// 15, the ten characters 6 to 15 are replaced. A declaration that matches no case is left
    /// unchanged.
    /// </summary>
    public static void AddExpressionListConstructor(ref string convertedDeclaration, int declTypeIdentStart, string convertedReferenceType, string args, string arrayDimensions)
    {
        // Variable-length argument modifiers are never rewritten.
        if (Variables.SectionIsVariableLengthArgumentModifier(convertedReferenceType))
            return;

        var initializeStart = convertedDeclaration.IndexOf('{');
        var initializeEnd = StringExt.PositionOfClosingCurly(convertedDeclaration, initializeStart);
        if (initializeEnd > -1)
        {
            // The text between the first { and its matching }, trimmed.
            var initializer = convertedDeclaration.Substring(initializeStart + 1, initializeEnd - initializeStart - 1).Trim();
            if (initializer.Length == 0)
            {
                initializer = "0"; // Default Initialization
            }

            // Non-array case: there is no [ before the identifier and no separate dimensions.
            if (convertedDeclaration.IndexOf('[', 0, declTypeIdentStart) == -1 && arrayDimensions.Length == 0)
            {
                // Types known as classes receive all values as one list argument: Python gets a
                // list literal, and the other targets get a new collection of the constructor's
                // list parameter type.
                if (LanguageConversion.LanguageConverter.IsClassForNamespace(Namespaces.RemoveQualifier(convertedReferenceType, -1))) // add array [] when initializing object
                {
                    if (Constants.Options.TargetLanguageIsPython)
                    {
                        convertedDeclaration = convertedDeclaration.ReplaceRange(declTypeIdentStart, 1 + initializeEnd - declTypeIdentStart, "= " + Literals.New + " " + convertedReferenceType + args + "( [" + initializer + "] )");
                    }
                    else
                    {
                        // C# passes the list as a collection the constructor's parameter type builds.
                        var listType = LanguageConversion.LanguageConverter.GetListConstructorParameterType(Namespaces.RemoveQualifier(convertedReferenceType, -1));
                        convertedDeclaration = convertedDeclaration.ReplaceRange(declTypeIdentStart, 1 + initializeEnd - declTypeIdentStart, "= " + Literals.New + " " + convertedReferenceType + args + "(" + Literals.New + " " + listType + "() {" + initializer + "})");
                    }
                }
                else if (Constants.Options.TargetLanguageIsCSharp && convertedReferenceType == "var" || !Constants.Options.TargetLanguageIsCSharp && convertedReferenceType == "auto")
                {
                    // For var in C#, or auto in the other targets, the initializer is assigned
                    // directly. The condition groups as (C# and var) or (not C# and auto).
                    convertedDeclaration = convertedDeclaration.ReplaceRange(declTypeIdentStart, 1 + initializeEnd - declTypeIdentStart, "= " + initializer);
                }
                else if (initializer.SplitIgnoringSeparatorInStrings(',', false).Count == 1 && Types.SectionIsIntegralTypeOrConvertsToIntegralType(convertedReferenceType) || LanguageConversion.LanguageConverter.SectionIsKnownTypeAlias(convertedReferenceType))
                {
                    // A single value for an integral type is assigned directly. Because && binds
                    // tighter than ||, a known type alias takes this branch with any number of
                    // values.
                    convertedDeclaration = convertedDeclaration.ReplaceRange(declTypeIdentStart, 1 + initializeEnd - declTypeIdentStart, "= " + initializer);
                }
                else if (initializer.SplitIgnoringSeparatorInStrings(',', false).Count == 1 && convertedReferenceType.PrimitiveType() == PrimitiveTypeId.String)
                {
                    // An empty initializer, marked as 0 above, gives a string the empty literal
                    // instead of 0.
                    if (initializer == "0")
                    {
                        convertedDeclaration = convertedDeclaration.ReplaceRange(declTypeIdentStart, 1 + initializeEnd - declTypeIdentStart, "= \"\"");
                    }
                    else
                    {
                        convertedDeclaration = convertedDeclaration.ReplaceRange(declTypeIdentStart, 1 + initializeEnd - declTypeIdentStart, "= " + initializer);
                    }
                }
                else if (initializer == "0")
                {
                    // An empty initializer for any other type becomes a call to the parameterless
                    // constructor.
                    convertedDeclaration = convertedDeclaration.ReplaceRange(declTypeIdentStart, 1 + initializeEnd - declTypeIdentStart, "= " + Literals.New + " " + convertedReferenceType + args + "()");
                }
                else
                {
                    var elements = initializer.SplitIgnoringSeparatorInStrings(',', false);
                    // A first value starting with . marks designated member initializers, which
                    // are written as a C# object initializer; for other targets the declaration
                    // stays unchanged.
                    if (elements.Count > 0 && elements[0].FirstCharacterAtIndex(0, '.', true))
                    {
                        var convertedList = "";
                        for (var element = 0; element < elements.Count; element++)
                        {
                            if (element > 0)
                            {
                                convertedList += ", ";
                            }
                            // Drops the leading dot, so .x = 1 becomes x = 1.
                            var firstElement = elements[element].Trim().TrimStart('.');
                            if (firstElement.EndsWith('}'))
                            {
                                // A member value given as a nested brace list is rebuilt from its
                                // matching {. The text before the brace, stripped of a trailing =,
                                // is joined with ' = ' to the text taken between the braces.
                                var startIndex = firstElement.Length - 1;
                                var index = StringExt.PositionOfOpeningCurly(firstElement, startIndex);
                                if (index > -1)
                                {
                                    var to = StringExt.GetTextBetweenStartAndEnd(firstElement, index, startIndex);
                                    if (firstElement.Substring(0, index).TrimEnd().EndsWith('='))
                                    {
                                        firstElement = firstElement.Substring(0, index).TrimEnd().TrimEnd(['=', ' ']) + " = " + to;
                                    }
                                    else
                                    {
                                        firstElement = firstElement.Substring(0, index).TrimEnd() + " = " + to;
                                    }
                                }
                            }
                            if (Constants.Options.TargetLanguageIsCSharp)
                            {
                                convertedList += firstElement;
                            }
                        }
                        if (Constants.Options.TargetLanguageIsCSharp)
                        {
                            convertedDeclaration = convertedDeclaration.ReplaceRange(declTypeIdentStart, 1 + initializeEnd - declTypeIdentStart, "= " + Literals.New + " " + convertedReferenceType + args + "() { " + convertedList + " }");
                        }
                    }
                    else
                    {
                        // Types whose list is marked as a constructor call with several arguments
                        // receive the values directly as arguments.
                        var classVariable = LanguageConversion.LanguageConverter.GetVariableByNameAndClass(convertedReferenceType, Generic.Int32Parse(args));
                        if (classVariable is not null && classVariable.ExpressionListIsConstructorWithMultipleArguments)
                        {
                            convertedDeclaration = convertedDeclaration.ReplaceRange(declTypeIdentStart, 1 + initializeEnd - declTypeIdentStart, "= " + Literals.New + " " + convertedReferenceType + args + "(" + initializer + ")");
                        }
                        else if (TryGetEnumVariableByClaimedType(convertedReferenceType, initializer, args, out var enumVariables, out var arraySize))
                        {
                            // Written only when the values fit one instance; if there are more
                            // values than member slots, the declaration is left unchanged.
                            if (elements.Count <= arraySize)
                            {
                                var index = -1;
                                // index starts at -1 because the writer advances it before each
                                // read.
                                var convertedList = WriteExpressionListInExpressionListConstructor(convertedReferenceType, enumVariables, elements, ref index);
                                convertedDeclaration = convertedDeclaration.ReplaceRange(declTypeIdentStart, 1 + initializeEnd - declTypeIdentStart, "= " + convertedList);
                            }
                        }
                        else
                        {
                            // Fallback: the values become constructor arguments.
                            convertedDeclaration = convertedDeclaration.ReplaceRange(declTypeIdentStart, 1 + initializeEnd - declTypeIdentStart, "= " + Literals.New + " " + convertedReferenceType + args + "(" + initializer + ")");
                        }
                    }
                }
            }
            else
            {
                // Array case: only struct-like types with a member list are rewritten, by grouping
                // the flat values into one construction per element.
                if (TryGetEnumVariableByClaimedType(convertedReferenceType, initializer, args, out var enumVariables, out var arraySize))
                {
                    // An initializer that already opens with {{ has its own nested braces for each
                    // element and is left as it is.
                    if (initializer.FirstCharacterAtIndex(0, '{', true) && initializer.FirstCharacterAtIndex(0, "{{", true, true))
                    {
                        return;
                    }
                    var cpp = initializer.SplitIgnoringSeparatorInStrings(',', false);
                    // arraySize is the value count of one instance. At least one full instance is
                    // required, and the check against zero keeps DivRem from dividing by zero.
                    if (cpp.Count >= arraySize && arraySize != 0)
                    {
                        ((double quotient, int remainder) division, int cppCount) initializationViabilityCheck = ((Math.DivRem(cpp.Count, arraySize, out int remainder), remainder), cpp.Count);
                        // The values must divide evenly into instances. Six values with arraySize
                        // 2 give quotient 3 and remainder 0, so three constructions are written;
                        // five values leave remainder 1, and nothing changes.
                        if (initializationViabilityCheck.division.quotient >= 1 && initializationViabilityCheck.division.remainder == 0)
                        {
                            var convertedList = "";
                            var index = -1;
                            // The shared index carries over between calls, so each construction
                            // takes the next arraySize values.
                            for (var element = 1; element <= initializationViabilityCheck.division.quotient; element++)
                            {
                                if (element > 1)
                                {
                                    convertedList += ", ";
                                }

                                convertedList += WriteExpressionListInExpressionListConstructor(convertedReferenceType, enumVariables, cpp, ref index);
                            }
                            // Python gets a list literal; the other targets get a brace array
                            // initializer.
                            if (Constants.Options.TargetLanguageIsPython)
                            {
                                convertedDeclaration = convertedDeclaration.ReplaceRange(declTypeIdentStart, 1 + initializeEnd - declTypeIdentStart, "= [ " + convertedList + " ]");
                            }
                            else
                            {
                                convertedDeclaration = convertedDeclaration.ReplaceRange(declTypeIdentStart, 1 + initializeEnd - declTypeIdentStart, "= { " + convertedList + " }");
                            }
                        }
                    }
                }
            }
        }
    }

    /// <summary>
    /// Succeeds for a type that is not built in, that the converter finds with a member list other
    /// than an enum, and whose initializer does not contain the type name enclosed in parentheses.
    /// On success, enumVariables holds the members and arraySize the number of values one instance
    /// takes; otherwise they are null and 0.
    /// </summary>
    private static bool TryGetEnumVariableByClaimedType(string claimedType, string initializer, string arguments, out IReadOnlyList<EnumVariable> enumVariables, out int arraySize)
    {
        arraySize = 0;
        if (Types.SectionIsBuiltInType(claimedType) is false &&
            LanguageConversion.LanguageConverter.TryGetEnumVariableByType(claimedType, Generic.Int32Parse(arguments), out var enumVariable) is true &&
            enumVariable.IsExpressionList != TypeKind.EnumType &&
            initializer.IndexOfEnclosedInParenthesis(claimedType, 0, true) == -1)
        {
            enumVariables = LanguageConversion.LanguageConverter.GetEnumVariablesFromExpressionList(enumVariable.ExpressionList);
            if (enumVariables is not null && enumVariables.Count > 0)
            {
                arraySize = GetNonIgnoredCount(enumVariables);
                return true;
            }
        }
        enumVariables = null;
        return false;
    }

    /// <summary>
    /// Counts the values one instance consumes and skips members named KeyWords.Unused. An array
    /// member adds its ArraySizeValue and any other member adds one, so members a, b[3] and one
    /// unused member give 1 + 3 = 4.
    /// </summary>
    private static int GetNonIgnoredCount(IReadOnlyList<EnumVariable> enumVariables)
    {
        int count = 0;
        for (var index = 0; index < enumVariables.Count; index++)
        {
            if (enumVariables[index].MemberName != KeyWords.Unused)
            {
                if (enumVariables[index].ArraySizeValue > 0)
                {
                    count = count + enumVariables[index].ArraySizeValue;
                }
                else
                {
                    count++;
                }
            }
        }
        return count;
    }

    /// <summary>
    /// Writes one construction of convertedReferenceType from cpp, starting after index and leaving
    /// index on the last value used, so the next call continues from there. Java and Python get
    /// positional constructor arguments, C# gets an object initializer with member names, and other
    /// targets get an empty string.
    /// </summary>
    static private string WriteExpressionListInExpressionListConstructor(string convertedReferenceType, IReadOnlyList<EnumVariable> enumVariables, List<string> cpp, ref int index)
    {
        var convertedList = "";
        if (Constants.Options.TargetLanguageIsJava || Constants.Options.TargetLanguageIsPython)
        {
            // Positional form: Literals.New, the type, then the values in member order.
            convertedList = Literals.New + " " + convertedReferenceType + "(";
            var nonIgnoredCount = 0;
            for (var element = 0; element < enumVariables.Count; element++)
            {
                if (enumVariables[element].MemberName != KeyWords.Unused)
                {
                    // Counts written members, so a separator goes before every member except the
                    // first.
                    nonIgnoredCount++;
                    if (enumVariables[element].ArraySizeValue > 0)
                    {
                        // As for scalar members, the members left when the values run out are
                        // left out, and an array stops at the last value.
                        if (index + 1 == cpp.Count)
                        {
                            break;
                        }
                        if (nonIgnoredCount > 1)
                        {
                            convertedList += ", ";
                        }
                        // An array member becomes an inline array sized by its
                        // ArrayTypeId.PositionSizeString, holding as many of the remaining values
                        // as fit its size.
                        convertedList = convertedList + "new[" + enumVariables[element].ArrayTypeId.PositionSizeString + "] { ";
                        for (var arrayIndex = 0; arrayIndex < enumVariables[element].ArraySizeValue && index + 1 < cpp.Count; arrayIndex++)
                        {
                            if (arrayIndex > 0)
                            {
                                convertedList += ", ";
                            }
                            index++;
                            convertedList += cpp[index].Trim();
                        }
                        convertedList += " }";
                    }
                    else
                    {
                        // A scalar member advances the index first; reaching the end of cpp stops
                        // the construction, so trailing members get no argument.
                        index++;
                        if (index == cpp.Count)
                        {
                            break;
                        }
                        if (nonIgnoredCount > 1)
                        {
                            convertedList += ", ";
                        }
                        convertedList += cpp[index].Trim();
                    }
                }
            }
            convertedList += ")";
        }
        else if (Constants.Options.TargetLanguageIsCSharp)
        {
            // C# form: a parameterless construction followed by an object initializer.
            convertedList = Literals.New + " " + convertedReferenceType + "() { ";
            var nonIgnoredCount = 0;
            for (var element = 0; element < enumVariables.Count; element++)
            {
                if (enumVariables[element].MemberName != KeyWords.Unused)
                {
                    nonIgnoredCount++;
                    if (enumVariables[element].ArraySizeValue > 0)
                    {
                        // The members left when the values run out keep their defaults; an array
                        // begun with the last values is filled up with default, as C zeroes it.
                        if (index + 1 == cpp.Count)
                        {
                            break;
                        }
                        if (nonIgnoredCount > 1)
                        {
                            convertedList += ", ";
                        }
                        convertedList = convertedList + enumVariables[element].MemberName + " = new[] { ";
                        for (var arrayIndex = 0; arrayIndex < enumVariables[element].ArraySizeValue; arrayIndex++)
                        {
                            if (arrayIndex > 0)
                            {
                                convertedList += ", ";
                            }
                            // Trace for members x, y and arr[2] with values 1, 2, 3 from index -1:
                            // x = 1, y = 2, then arr = new[] { 3, default }, which leaves index at
                            // 2.
                            convertedList += index + 1 < cpp.Count ? cpp[++index].Trim() : "default";
                        }
                        convertedList += " }";
                    }
                    else
                    {
                        index++;
                        if (index == cpp.Count)
                        {
                            break;
                        }
                        if (nonIgnoredCount > 1)
                        {
                            convertedList += ", ";
                        }
                        convertedList = convertedList + enumVariables[element].MemberName + " = " + cpp[index].Trim();
                    }
                }
            }
            convertedList += " }";
        }
        return convertedList;
    }

    /// <summary>
    /// The two operators ReverseConditionLogic splits a boolean expression on.
    /// </summary>
    readonly static IReadOnlyList<string> _boolOperators = new List<string> { "&&", "||" };
}
