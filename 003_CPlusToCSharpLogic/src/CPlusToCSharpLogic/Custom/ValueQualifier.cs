/*
 * Rewrites a single value written for a variable of one declared type so it reads as valid C# for
 * that type. It strips reference and dereference marks, turns 0 into null, adds casts and literal
 * suffixes, turns string literals into char arrays, reverses boolean logic, converts collection
 * and brace initializers and unwraps optional values. The constructor classifies the type once
 * into a primitive kind and a few flags, and QualifyValue tries the matching rewrites in a fixed
 * order, returning true at the first one that changes the value. QualifyAssignment finds the value
 * beside a variable in a code line, through an operator after or before it, and splices the
 * rewritten value back in. QualifyConditionalBranches and QualifyNumericValue handle ternary
 * branches and numeric casts for QualifyValue.
 */
using CPlusToCSharpLogic.Conversion;
using static CPlusToCSharpLogic.Constants;
using static CPlusToCSharpLogic.STL.Constants;
using static CPlusToCSharpLogic.Tokens;

namespace CPlusToCSharpLogic.Custom;

internal sealed class ValueQualifier
{
    private readonly string _typeName;
    private readonly bool _isPointer;
    private readonly string _arrayDesignation;
    private readonly string _genericArguments;
    public PrimitiveKind Kind { get; }
    private readonly bool _isContainer;
    private readonly bool _isCharArray;
    private readonly bool _isEnum;
    private readonly bool _isByteType;
    private readonly bool _isIntegerType;
    private readonly bool _isOptional;

    public ValueQualifier(string typeName, string genericArguments, string arrayDesignation, bool isPointer)
    {
        _typeName = typeName;
        _genericArguments = genericArguments;
        _arrayDesignation = arrayDesignation;

        // Arrays, generic types and names ending in '>' or ']' get no primitive kind, so only the
        // flag-driven rewrites can apply to them.
        if (_arrayDesignation.Length > 0 || _genericArguments.Length > 0 || _typeName.EndsWith('>') ||
         _typeName.EndsWith(']'))
        {
            Kind = PrimitiveKind.None;
        }
        else
        {
            Kind = STLHelpers.GetPrimitiveKind(_typeName);
        }

        // Could be wrapped in STL nullable type, which may be indicated with std::nullopt.
        if (_arrayDesignation.Length == 0 && Kind == PrimitiveKind.None && _genericArguments.Length > 0)
        {
            // A generic type that the settings name as optional, and whose first generic argument
            // is a primitive type name, is treated as a nullable of that argument.
            _isOptional = ConversionSettings.IsOptionalType(_typeName) &&
                STLHelpers.IsPrimitiveTypeName(GenericArgumentHelpers.GetFirstArgument(_genericArguments));
        }

        // When that argument maps to a primitive kind, the qualifier adopts it as its own type and
        // drops the generic arguments, so an optional of int is then qualified as an int and the
        // container check below no longer matches.
        if (_isOptional)
        {
            string nullableType = GenericArgumentHelpers.GetFirstArgument(_genericArguments);//Get nullable type.

            Kind = STLHelpers.GetPrimitiveKind(nullableType);

            if (Kind != PrimitiveKind.None)
            {
                _typeName = nullableType;
                _genericArguments = "";//clear
            }
        }

        _isPointer = isPointer;

        // At most one group of flags is set here: the char-array flag when there is an array
        // designation, the container or enum flag when there is no primitive kind, and the integer
        // flags for integer kinds.
        if (_arrayDesignation.Length > 0)
        {
            if (STLHelpers.GetPrimitiveKind(_typeName) == PrimitiveKind.Char)
            {
                _isCharArray = true;
            }
        }
        else if (Kind == PrimitiveKind.None)
        {
            if (_genericArguments.Length > 0)
            {
                // Only vector, map and unordered_map types with generic arguments count as
                // containers whose initializers are converted.
                if (_typeName == STLTypeNames.GetTypeName(STLType.STLVector) ||
                    _typeName == STLTypeNames.GetTypeName(STLType.STLMap) ||
                    _typeName == STLTypeNames.GetTypeName(STLType.STLUnorderedMap))
                {
                    _isContainer = true;
                }
            }
            else if (ConversionScope.Current.IsEnumType(_typeName))
            {
                _isEnum = true;
            }
        }
        else if (STLHelpers.IsIntegerKind(Kind))
        {
            _isByteType = Kind is PrimitiveKind.SByte or PrimitiveKind.Byte;
            _isIntegerType = true;
        }
    }

    public bool QualifyValue(ref string value, bool inExpression)
    {
        // Ternaries are handled first; when either branch changes, the whole value counts as
        // qualified and no other rewrite runs on it.
        if (QualifyConditionalBranches(ref value))
        {
            return true;
        }

        // A pointer target drops a leading '&' from the value, while any other target drops a
        // leading '*', so "&x" becomes "x" for a pointer and "*p" becomes "p" otherwise.
        if (_isPointer)
        {
            if (value.StartsWith('&'))
            {
                value = value.Remove(0, 1);
                return true;
            }
        }
        else if (value.StartsWith('*'))
        {
            value = value.Remove(0, 1);
            return true;
        }

        // Pointer and string targets take the literal zero as null, and a leading cast directly
        // followed by '&' loses that '&'.
        if (_isPointer || Kind == PrimitiveKind.String)
        {
            //Could be a null pointer.
            if (value == Literal_Zero)
            {
                value = Modifier_NullLower;
                return true;
            }

            //Could be cast to string.
            if (value.StartsWith('('))
            {
                // The value is placed in a dummy statement so the parenthesis-block helper can run
                // on it; the block opened by the first '(' must be followed directly by '&'.
                string statement = "x = " + value + ";";
                int openIndex = statement.IndexOf('(');

                if (CodeBlockHelpers.TryGetParenthesisBlock(ref statement, openIndex, out int closeIndex, out string blockContent, out string blockSuffix) &&
                    closeIndex + 1 < statement.Length && StringHelpers.GetCharAtIndex(statement, closeIndex + 1) == '&')
                {
                    // The first '&' after the cast is removed unless it starts "&&", so "(T*)&x"
                    // becomes "(T*)x".
                    int castEnd = ParenthesisHelpers.FindClosingParenthesis(value, 0);

                    int ampersandIndex = value.IndexOf('&', castEnd + 1);

                    //Remove leftmost reference operator.
                    if (StringHelpers.GetCharAtIndex(value, ampersandIndex + 1) != '&')
                    {
                        value = value.Remove(ampersandIndex, 1);
                        return true;
                    }
                }
            }
        }

        // A character literal assigned to a byte or sbyte target is cast to the type name, since
        // C# has no implicit conversion from char to those types; "'a'" becomes "(T)'a'" for type
        // name T.
        if (_isByteType && value.StartsWith('\''))
        {
            value = "(" + _typeName + ")" + value;
            return true;
        }

        if (_isIntegerType)
        {
            if (QualifyNumericValue(ref value, _typeName, Kind, inExpression))
            {
                return true;
            }
        }
        else if (Kind == PrimitiveKind.Float)
        {
            // Floating literals get the "F" suffix, so "1.5" becomes "1.5F"; enum values assigned
            // to a float are cast, with parentheses around the whole value when it contains an
            // operator.
            if (ValueHelpers.IsFloatingLiteral(value))
            {
                value = value + "F";
                return true;
            }

            if (ConversionScope.Current.IsEnumValue(value))
            {
                if (OperatorHelpers.HasOperator(value))
                {
                    value = "(" + _typeName + ")(" + value + ")";
                }
                else
                {
                    value = "(" + _typeName + ")" + value;
                }

                return true;
            }
        }
        //Could be a string.
        else if (_isCharArray)
        {
            // A string literal assigned to a char array gets ".ToCharArray()" appended.
            if (StringHelpers.IsStringLiteral(value))
            {
                value = value + ".ToCharArray()";
                return true;
            }
        }
        else if (Kind == PrimitiveKind.Boolean)
        {
            if (ExpressionLogic.ReverseConditionLogic(ref value, inExpression))
            {
                return true;
            }
        }
        else if (_isContainer)
        {
            if (StandardLibraryConversion.ConvertCollectionInitializer(ref value, _genericArguments, _typeName))
            {
                return true;
            }
        }
        // Could be an enum.
        else if (_isEnum && value != Literal_Zero && ValueHelpers.IsIntegerLiteral(value))
        {
            // A nonzero integer literal assigned to an enum is cast to the enum type, so "2"
            // becomes "(Color)2" for type Color; zero is skipped because C# converts a literal 0
            // to any enum without a cast.
            value = "(" + _typeName + ")" + value;
            return true;
        }

        if (_isOptional)
        {
            // For optional targets, "std::nullopt", or a bare "nullopt" when the namespace named
            // by Cpp_Namespace_Keyword is in use, becomes null; a make_optional call is replaced
            // by its argument, parenthesized when it contains an operator, so
            // "std::make_optional(a + b)" becomes "(a + b)".
            if (value == "std::nullopt" || ConversionSettings.IsUsingNamespace(Cpp_Namespace_Keyword) && value == "nullopt")
            {
                value = Modifier_NullLower;
                return true;
            }

            //Could be "std::make_optional("
            if (TextHelpers.StartsWithText(value, "std::make_optional(") || ConversionSettings.IsUsingNamespace(Cpp_Namespace_Keyword) && TextHelpers.StartsWithText(value, "make_optional"))
            {
                int openIndex = value.IndexOf(Open_Parenthesis[0]);

                int closeIndex = ParenthesisHelpers.FindClosingParenthesis(value, openIndex);

                // Without a matching closing parenthesis the value falls through unchanged to the
                // checks below.
                if (closeIndex > -1)//Should be.
                {
                    //Content of parenthesis.
                    string content = ParenthesisHelpers.GetContentBetween(value, openIndex, closeIndex);

                    if (OperatorHelpers.HasOperator(content))
                    {
                        value = Open_Parenthesis + content + Close_Parenthesis;
                    }
                    else
                    {
                        value = content;
                    }

                    return true;
                }
            }
        }

        string compactValue = TextHelpers.RemoveWhitespace(value);
        string convertedType = TypeConversionHelpers.ConvertType(_typeName, -1);

        // A value ending in '}' and starting with '{', or with a cast to the declared or converted
        // type, is treated as a brace initializer. It is wrapped as "= value" and passed to
        // AddExpressionListConstructor, and the text after the first '=' is taken back, counting
        // as a change only when it differs.
        if (value.EndsWith(Close_Brace))//Could be array initializer.
        {
            //ex: new[]{ 1, 2, 3 }; or new int[4] { 1, 2, 3, 4 }; or variable = { 1, 2, 3, 4 };
            if (value.StartsWith(Open_Brace) || TextHelpers.StartsWithText(compactValue, Open_Parenthesis + _typeName + Close_Parenthesis + Open_Brace) ||
                TextHelpers.StartsWithText(compactValue, Open_Parenthesis + convertedType + Close_Parenthesis + Open_Brace))
            {
                string assignment = Equals_Symbol + " " + value;

                // For dotted type names, the converted type is used when STLHelpers reports it as
                // the same qualified type as the declared one.
                if (_typeName.IndexOf('.') > -1)
                {
                    if (STLHelpers.IsSameQualifiedType(convertedType, _typeName))
                    {
                        ExpressionLogic.AddExpressionListConstructor(ref assignment, 0, convertedType, _genericArguments, _arrayDesignation);
                    }
                    else
                    {
                        ExpressionLogic.AddExpressionListConstructor(ref assignment, 0, _typeName, _genericArguments, _arrayDesignation);
                    }
                }
                else
                {
                    ExpressionLogic.AddExpressionListConstructor(ref assignment, 0, _typeName, _genericArguments, _arrayDesignation);
                }

                string convertedValue = assignment.Substring(assignment.IndexOf(Equals_Symbol[0]) + 1).TrimStart();

                if (convertedValue != value)
                {
                    value = convertedValue;
                    return true;
                }
            }
        }
        //array
        if (_arrayDesignation.Length > 0 && !inExpression && value.EndsWith(']') && TextHelpers.StartsWithText(value, CSharpKeywords.New + " " + _typeName +
            "*"))//Could already be converted to an array.
        {
            // Outside expressions, an array target whose value starts with "new", the type name
            // and '*' and ends in ']' gets one "[]" per consecutive '*' counted from the first
            // '*', so "new int*[n]" becomes "new int*[n][]".
            int pointerIndex = value.IndexOf('*');

            int pointerCount = StringHelpers.CountConsecutive(value.Substring(pointerIndex), '*', 0);

            value = value + StringHelpers.Repeat(pointerCount, "[]");

            return true;
        }

        return false;
    }

    private bool QualifyConditionalBranches(ref string value)
    {
        // Branches not excluded are qualified without expression context, and the false branch is
        // rewritten first: it lies after the true branch, so changing its length leaves trueIndex
        // pointing at the right text.
        if (OperatorHelpers.TryParseConditional(value, out int trueIndex, out string trueValue,
            out int falseIndex, out string falseValue))
        {
            bool falseQualified = false;

            if (!OperatorHelpers.IsExcludedOperand(falseValue))
            {
                int originalFalseLength = falseValue.Length;

                if (QualifyValue(ref falseValue, false))
                {
                    falseQualified = true;
                    value = TextHelpers.ReplaceAt(value, falseIndex, originalFalseLength,
                        falseValue);
                }
            }

            bool trueQualified = false;

            if (!OperatorHelpers.IsExcludedOperand(trueValue))
            {
                int originalTrueLength = trueValue.Length;

                if (QualifyValue(ref trueValue, false))
                {
                    trueQualified = true;
                    value = TextHelpers.ReplaceAt(value, trueIndex, originalTrueLength,
                        trueValue);
                }
            }

            if (trueQualified || falseQualified)
            {
                return true;
            }
        }

        return false;
    }

    public void QualifyAssignment(ref string code, ref int startIndex, ref int endIndex)
    {
        //Could have already fixed in arguments or index within an array designation, or have an invalid index access pattern.
        if (startIndex > 0 && StringHelpers.GetNonSpaceCharAtOrBefore(code, startIndex - 1) == Close_Parenthesis[0])
        {
            // A ')' just before the variable means the variable sits after arguments or an index,
            // or was already handled, so nothing is rewritten.
            return;
        }

        if (endIndex < code.Length)
        {
            // Identify extremes first.
            string extremeOperator = OperatorHelpers.GetExtremeOperator(code, endIndex, out bool inExpression);

            if (extremeOperator.Length > 0)
            {
                // Extreme operator is already recognised.
                int operatorEnd = TextHelpers.IndexOfText(code, extremeOperator, endIndex) +
                    extremeOperator.Length;

                string operand = OperatorHelpers.GetOperandAfter(code, operatorEnd - 1, LastChar.None).Trim();

                int operandLength = operand.Length;

                if (operandLength == 0)//Not yet initialized.
                {
                    return;
                }

                int operandIndex = TextHelpers.IndexOfText(code, operand, operatorEnd);

                if (QualifyValue(ref operand, inExpression))
                {
                    code = TextHelpers.ReplaceAt(code, operandIndex, operandLength,
                        operand);
                }

                return;
            }
        }

        if (startIndex > 0)
        {
            // A '.' right after the variable marks a member access, so no operator before it is
            // considered.
            if (endIndex < code.Length && StringHelpers.GetCharAtIndex(code, endIndex) == Dot_Symbol[0])
            {
                return;
            }

            // Check for reverse extreme operator.
            string reverseOperator = OperatorHelpers.GetReverseExtremeOperator(code, startIndex);

            // Otherwise an operator before the variable qualifies its left operand, always as
            // inside an expression. Both indexes then move by the length change so they still mark
            // the variable; a 1-character operand growing to 7 shifts both by 6.
            if (reverseOperator.Length > 0)
            {
                int operatorIndex = TextHelpers.LastIndexOfText(code, reverseOperator, startIndex - 1);

                string operand = OperatorHelpers.GetOperandBefore(code, operatorIndex, LastChar.None).Trim();

                int operandLength = operand.Length;

                if (operandLength == 0)//Not yet initialized.
                {
                    return;
                }

                int operandIndex = TextHelpers.LastIndexOfText(code, operand, operatorIndex);

                if (QualifyValue(ref operand, true))
                {
                    code = TextHelpers.ReplaceAt(code, operandIndex, operandLength,
                        operand);

                    startIndex += operand.Length - operandLength;
                    endIndex += operand.Length - operandLength;
                }
            }
        }
    }

    private static bool QualifyNumericValue(ref string value, string typeName, PrimitiveKind targetKind, bool inExpression)
    {
        // Literals that already carry a type suffix are left as written.
        if (ValueHelpers.IsTypedLiteral(value, out PrimitiveKind literalKind, out bool isUnsigned))
        {
            return false;
        }

        PrimitiveKind valueKind = STLHelpers.GetExpressionKind(value);

        // Floating values assigned to an integer are cast only outside expressions, with
        // parentheses around the whole value when it contains an operator, so "x * 2.5" becomes
        // "(int)(x * 2.5)" for type int.
        if (valueKind is PrimitiveKind.Double or PrimitiveKind.Float)
        {
            if (!inExpression)
            {
                if (OperatorHelpers.HasOperator(value))
                {
                    value = "(" + typeName + ")(" + value + ")";
                }
                else
                {
                    value = "(" + typeName + ")" + value;
                }

                return true;
            }
        }
        else if (STLHelpers.IsIntegerKind(valueKind))
        {
            if (targetKind == PrimitiveKind.None)
            {
                return false;
            }

            bool needsCast = false;

            // Inside expressions, only a mix of unsigned long on one side with sbyte, short or int
            // on the other forces a cast. Outside them, a cast is added unless STLHelpers reports
            // an implicit conversion or the literal fits the target as a constant.
            if (inExpression)
            {
                if (targetKind == PrimitiveKind.UnsignedLong && valueKind is PrimitiveKind.SByte or PrimitiveKind.Short or PrimitiveKind.Int)
                {
                    needsCast = true;
                }
                else if (valueKind == PrimitiveKind.UnsignedLong && targetKind is PrimitiveKind.SByte or PrimitiveKind.Short or PrimitiveKind.Int)
                {
                    needsCast = true;
                }
            }
            else
            {
                needsCast = !STLHelpers.IsImplicitConversion(valueKind, targetKind);
                // A literal that fits the target converts as a constant.
                if (needsCast && STLHelpers.IsConstantConvertible(value, targetKind))
                    needsCast = false;
            }

            if (needsCast)
            {
                if (OperatorHelpers.HasOperator(value))
                {
                    value = "(" + typeName + ")(" + value + ")";
                }
                else
                {
                    value = "(" + typeName + ")" + value;
                }

                return true;
            }
        }
        else if (valueKind == PrimitiveKind.Boolean)
        {
            // Boolean values become 1 or 0 through a conditional, parenthesized inside
            // expressions, so "b" becomes "(b ? 1 : 0)" there and "b ? 1 : 0" elsewhere.
            if (inExpression)
            {
                value = "(" + value + " ? 1 : 0)";
            }
            else
            {
                value = value + " ? 1 : 0";
            }

            return true;
        }
        // Could be enum.
        else if (ConversionScope.Current.IsEnumValue(value))
        {
            if (OperatorHelpers.HasOperator(value))
            {
                value = "(" + typeName + ")(" + value + ")";
            }
            else
            {
                value = "(" + typeName + ")" + value;
            }

            return true;
        }
        else if (value.StartsWith('-') && ConversionScope.Current.IsEnumValue(value.Substring(1)))
        {
            // A negated enum value keeps its sign outside the cast, so "-Red" becomes "-(int)Red"
            // for type int.
            if (OperatorHelpers.HasOperator(value))
            {
                value = "-(" + typeName + ")(" + value.Substring(1) + ")";
            }
            else
            {
                value = "-(" + typeName + ")" + value.Substring(1);
            }

            return true;
        }
        // Might be mathematical - such as (enum + 1).
        else
        {
            // Otherwise the value is split on each math operator from the settings in turn, and
            // enum parts are cast. The rebuilt text, with single spaces around the operator, is
            // kept only if some part was an enum, so "Red + 1" split on '+' becomes "(int)Red +
            // 1". The first operator that yields a cast ends the search.
            foreach (char mathOperator in ConversionSettings.MathOperators)
            {
                if (value.IndexOf(mathOperator) > -1)
                {
                    List<string> parts = StringHelpers.Split(value, mathOperator);

                    string result = "";
                    bool needsCast = false;

                    for (int partIndex = 0; partIndex < parts.Count; partIndex++)
                    {
                        if (partIndex > 0)
                        {
                            result = result + " " + mathOperator + " ";
                        }

                        string part = parts[partIndex].Trim();

                        if (ConversionScope.Current.IsEnumValue(part))
                        {
                            needsCast = true;

                            if (OperatorHelpers.HasOperator(part))
                            {
                                result += "(" + typeName + ")(" + part + ")";
                            }
                            else
                            {
                                result += "(" + typeName + ")" + part;
                            }
                        }
                        else
                        {
                            result += part;
                        }
                    }

                    if (needsCast)
                    {
                        value = result;
                        return true;
                    }
                }
            }
        }

        return false;
    }
}

