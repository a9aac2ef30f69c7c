namespace CPlusToCSharpLogic.Custom;

/// <summary>
/// Finds operators and the operands around them in a line of code, outside brackets and
/// literals.
/// </summary>
internal static class OperatorHelpers
{
    private static readonly string[] AssignmentOperators = { "<<=", ">>=", "+=", "-=", "*=", "/=", "%=", "&=", "|=", "^=", "=" };

    private static readonly string[] ComparisonOperators = { "==", "!=", "<=", ">=", "<", ">" };

    private static readonly string[] ExcludedOperands = { "null", "nullptr", "NULL", "default", "this" };

    /// <summary>
    /// True when value has a binary or ternary operator at top level (outside brackets and
    /// literals), so that a cast put in front of it would bind only to its first operand. A
    /// leading sign or a member access does not count.
    /// </summary>
    public static bool HasOperator(string value)
    {
        string text = value.Trim();
        bool afterOperand = false;
        int i = 0;
        while (i < text.Length)
        {
            int next = SourceScan.SkipLiteral(text, i);
            if (next != i)
            {
                afterOperand = true;
                i = next;
                continue;
            }

            char c = text[i];
            if (c == '(' || c == '[' || c == '{')
            {
                int close = SourceScan.FindClosing(text, i);
                if (close < 0)
                {
                    return false;
                }

                afterOperand = true;
                i = close + 1;
                continue;
            }

            if (SourceScan.IsIdentifierChar(c))
            {
                int end = i;
                while (end < text.Length && (SourceScan.IsIdentifierChar(text[end]) || (text[end] == '.' && end + 1 < text.Length && char.IsDigit(text[end + 1]))))
                {
                    end++;
                }

                // Template arguments of a cast or call ("static_cast<int>(x)") are not operators.
                if (end < text.Length && text[end] == '<')
                {
                    int close = SourceScan.FindClosing(text, end);
                    if (close > -1 && close + 1 < text.Length && text[close + 1] == '(')
                    {
                        end = close + 1;
                    }
                }

                afterOperand = true;
                i = end;
                continue;
            }

            if (c == '.' || (c == ':' && i + 1 < text.Length && text[i + 1] == ':'))
            {
                i += c == '.' ? 1 : 2;
                afterOperand = false;
                continue;
            }

            if (c == '-' && i + 1 < text.Length && text[i + 1] == '>')
            {
                i += 2;
                afterOperand = false;
                continue;
            }

            if (char.IsWhiteSpace(c))
            {
                i++;
                continue;
            }

            if ("+-*/%&|^<>=!?:,".IndexOf(c) > -1)
            {
                // After an operand this is a binary operator; before one it is a prefix.
                if (afterOperand && !(c == '!' && !(i + 1 < text.Length && text[i + 1] == '=')))
                {
                    if ((c == '+' || c == '-') && i + 1 < text.Length && text[i + 1] == c)
                    {
                        i += 2;
                        continue;
                    }

                    return true;
                }

                i++;
                continue;
            }

            i++;
        }

        return false;
    }

    /// <summary>
    /// Splits a top-level conditional "c ? a : b". trueIndex and falseIndex are the indexes in
    /// value where the trimmed branches start.
    /// </summary>
    public static bool TryParseConditional(string value, out int trueIndex, out string trueValue, out int falseIndex, out string falseValue)
    {
        trueIndex = -1;
        falseIndex = -1;
        trueValue = "";
        falseValue = "";
        int question = FindTopLevel(value, 0, '?');
        if (question < 0)
        {
            return false;
        }

        // The matching ':' skips nested conditionals and "::" qualifiers.
        int nested = 0;
        int colon = -1;
        int i = question + 1;
        while (i < value.Length)
        {
            int next = SkipNested(value, i);
            if (next != i)
            {
                i = next;
                continue;
            }

            char c = value[i];
            if (c == ':' && i + 1 < value.Length && value[i + 1] == ':')
            {
                i += 2;
                continue;
            }

            if (c == '?')
            {
                nested++;
            }
            else if (c == ':')
            {
                if (nested == 0)
                {
                    colon = i;
                    break;
                }

                nested--;
            }

            i++;
        }

        if (colon < 0)
        {
            return false;
        }

        trueIndex = SourceScan.SkipSpaces(value, question + 1);
        trueValue = value.Substring(trueIndex, colon - trueIndex).TrimEnd();
        falseIndex = SourceScan.SkipSpaces(value, colon + 1);
        falseValue = value.Substring(falseIndex).TrimEnd();
        return trueValue.Length > 0 && falseValue.Length > 0;
    }

    /// <summary>
    /// Operands that are never qualified: null pointers, default, this and throw expressions.
    /// </summary>
    public static bool IsExcludedOperand(string operand)
    {
        string text = operand.Trim();
        return text.Length == 0 || System.Array.IndexOf(ExcludedOperands, text) > -1 || text.StartsWith("throw ") || text == "throw";
    }

    /// <summary>
    /// The assignment or comparison operator that follows the name ending at endIndex, or "" when
    /// none does. inExpression is true for every operator but a plain "=".
    /// </summary>
    public static string GetExtremeOperator(string code, int endIndex, out bool inExpression)
    {
        inExpression = false;
        int i = SourceScan.SkipSpaces(code, endIndex);
        foreach (string op in ComparisonOperators)
        {
            if (StartsAt(code, i, op) && (op.Length == 2 || !IsPartOfLongerOperator(code, i)))
            {
                // "<=" and ">=" are comparisons, but "<<=" and ">>=" are assignments.
                if ((op == "<" || op == ">") && i + 1 < code.Length && code[i + 1] == op[0])
                {
                    break;
                }

                inExpression = true;
                return op;
            }
        }

        foreach (string op in AssignmentOperators)
        {
            if (StartsAt(code, i, op) && !(op == "=" && StartsAt(code, i, "==")))
            {
                inExpression = op != "=";
                return op;
            }
        }

        return "";
    }

    /// <summary>
    /// The comparison operator that stands just before startIndex ("5 == x"), or "" when none.
    /// </summary>
    public static string GetReverseExtremeOperator(string code, int startIndex)
    {
        int end = startIndex;
        while (end > 0 && char.IsWhiteSpace(code[end - 1]))
        {
            end--;
        }

        foreach (string op in ComparisonOperators)
        {
            int start = end - op.Length;
            if (start >= 0 && StartsAt(code, start, op))
            {
                // "<" and ">" must not be half of "<<", "->" or a longer operator.
                if (op.Length == 1 && start > 0 && "<>-=!".IndexOf(code[start - 1]) > -1)
                {
                    continue;
                }

                return op;
            }
        }

        return "";
    }

    /// <summary>
    /// The operand that starts after index: the text up to a top-level ';', ',', "&amp;&amp;",
    /// "||", or a closing bracket that was not opened inside it. After a comparison it also ends
    /// at a top-level '?', since "a == b ? x : y" compares only b. Returned untrimmed.
    /// </summary>
    public static string GetOperandAfter(string code, int index, LastChar stop)
    {
        int start = index + 1;
        bool afterComparison = GetReverseExtremeOperator(code, start).Length > 0;
        int i = start;
        while (i < code.Length)
        {
            int next = SkipNested(code, i);
            if (next != i)
            {
                i = next;
                continue;
            }

            char c = code[i];
            if (c == ';' || c == ',' || c == ')' || c == ']' || c == '}' || StartsAt(code, i, "&&") || StartsAt(code, i, "||") || (c == '?' && afterComparison))
            {
                break;
            }

            i++;
        }

        return start <= code.Length ? code.Substring(start, i - start) : "";
    }

    /// <summary>
    /// The operand that ends just before index: the text back to a top-level ';', ',', '=',
    /// "&amp;&amp;", "||", a return keyword, or an opening bracket not closed inside it. Returned
    /// untrimmed.
    /// </summary>
    public static string GetOperandBefore(string code, int index, LastChar stop)
    {
        int end = System.Math.Min(index, code.Length);
        int depth = 0;
        int i = end - 1;
        while (i >= 0)
        {
            char c = code[i];
            if (c == ')' || c == ']' || c == '}')
            {
                depth++;
            }
            else if (c == '(' || c == '[' || c == '{')
            {
                if (depth == 0)
                {
                    break;
                }

                depth--;
            }
            else if (depth == 0)
            {
                if (c == ';' || c == ',' || (c == '=' && !(i > 0 && "=!<>".IndexOf(code[i - 1]) > -1)) || (i > 0 && (StartsAt(code, i - 1, "&&") || StartsAt(code, i - 1, "||"))))
                {
                    break;
                }

                if (c == 'n' && i >= 5 && string.CompareOrdinal(code, i - 5, "return", 0, 6) == 0 && SourceScan.IsWordAt(code, i - 5, 6))
                {
                    break;
                }
            }

            i--;
        }

        return code.Substring(i + 1, end - i - 1);
    }

    /// <summary>
    /// Index of the '(' that opens the argument list after token at index (for "this(",
    /// "base(" or "new T&lt;A&gt;(") ; castType is any text between the token and the '(' (such
    /// as template arguments), "" when none. -1 when no argument list follows.
    /// </summary>
    public static int FindArgumentsStart(string code, int index, string token, out string castType)
    {
        castType = "";
        if (index < 0 || index >= code.Length)
        {
            return -1;
        }

        int i = SourceScan.SkipSpaces(code, index + token.Length);
        int typeStart = i;
        if (i < code.Length && code[i] == '<')
        {
            int close = SourceScan.FindClosing(code, i);
            if (close < 0)
            {
                return -1;
            }

            i = SourceScan.SkipSpaces(code, close + 1);
        }

        if (i >= code.Length || code[i] != '(')
        {
            return -1;
        }

        castType = code.Substring(typeStart, i - typeStart).Trim();
        return i;
    }

    /// <summary>
    /// Splits "vector&lt;int&gt;[]" into "vector", "&lt;int&gt;" and "[]".
    /// </summary>
    public static void SplitType(string type, out string typeName, out string genericArguments, out string arrayDesignation)
    {
        string text = type.Trim();
        arrayDesignation = "";
        int arrayStart = text.Length;
        while (arrayStart > 0 && text[arrayStart - 1] == ']')
        {
            int open = SourceScan.FindOpening(text, arrayStart - 1);
            if (open < 0)
            {
                break;
            }

            arrayStart = open;
        }

        arrayDesignation = text.Substring(arrayStart);
        text = text.Substring(0, arrayStart).TrimEnd();
        genericArguments = "";
        if (text.EndsWith('>'))
        {
            int open = SourceScan.FindOpening(text, text.Length - 1);
            if (open > 0)
            {
                genericArguments = text.Substring(open);
                text = text.Substring(0, open).TrimEnd();
            }
        }

        typeName = text;
    }

    private static int FindTopLevel(string text, int start, char target)
    {
        int i = start;
        while (i < text.Length)
        {
            int next = SkipNested(text, i);
            if (next != i)
            {
                i = next;
                continue;
            }

            if (text[i] == target)
            {
                return i;
            }

            i++;
        }

        return -1;
    }

    /// <summary>
    /// Skips a literal or a bracketed group that starts at index; returns index when neither does.
    /// </summary>
    private static int SkipNested(string text, int index)
    {
        int next = SourceScan.SkipLiteral(text, index);
        if (next != index)
        {
            return next;
        }

        char c = text[index];
        if (c == '(' || c == '[' || c == '{')
        {
            int close = SourceScan.FindClosing(text, index);
            return close < 0 ? text.Length : close + 1;
        }

        return index;
    }

    private static bool StartsAt(string text, int index, string value) => index >= 0 && index + value.Length <= text.Length && string.CompareOrdinal(text, index, value, 0, value.Length) == 0;

    private static bool IsPartOfLongerOperator(string code, int index) => index + 1 < code.Length && "=<>".IndexOf(code[index + 1]) > -1;
}
