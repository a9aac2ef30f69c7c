namespace CPlusToCSharpLogic.Custom;

/// <summary>
/// Recognises numeric literals by their form.
/// </summary>
internal static class ValueHelpers
{
    /// <summary>
    /// True for an unsuffixed real literal such as 1.5, .5, 2. or 1e3 (a C# double).
    /// </summary>
    public static bool IsFloatingLiteral(string value)
    {
        string text = value.Trim();
        if (text.StartsWith('-') || text.StartsWith('+'))
        {
            text = text.Substring(1);
        }

        if (text.Length == 0 || !(char.IsDigit(text[0]) || (text[0] == '.' && text.Length > 1 && char.IsDigit(text[1]))))
        {
            return false;
        }

        if (text.StartsWith("0x", System.StringComparison.OrdinalIgnoreCase))
        {
            return false;
        }

        bool hasPoint = false;
        bool hasExponent = false;
        for (int i = 0; i < text.Length; i++)
        {
            char c = text[i];
            if (char.IsDigit(c) || c == '\'' || c == '_')
            {
                continue;
            }

            if (c == '.' && !hasPoint && !hasExponent)
            {
                hasPoint = true;
            }
            else if ((c == 'e' || c == 'E') && !hasExponent && i + 1 < text.Length)
            {
                hasExponent = true;
                if (text[i + 1] == '+' || text[i + 1] == '-')
                {
                    i++;
                }
            }
            else
            {
                // Any suffix letter makes it a typed literal.
                return false;
            }
        }

        return hasPoint || hasExponent;
    }

    /// <summary>
    /// True for an unsigned, unsuffixed decimal or hexadecimal integer literal.
    /// </summary>
    public static bool IsIntegerLiteral(string value)
    {
        string text = value.Trim();
        if (text.Length == 0)
        {
            return false;
        }

        if (text.Length > 2 && text.StartsWith("0x", System.StringComparison.OrdinalIgnoreCase))
        {
            return System.Linq.Enumerable.All(text.Substring(2), c => System.Uri.IsHexDigit(c) || c == '\'');
        }

        return char.IsDigit(text[0]) && System.Linq.Enumerable.All(text, c => char.IsDigit(c) || c == '\'');
    }

    /// <summary>
    /// True for a numeric literal with a type suffix (5u, 2L, 3UL, 1.0f, 2.5m, 1d); kind is the
    /// type the suffix gives and isUnsigned tells an unsigned suffix.
    /// </summary>
    public static bool IsTypedLiteral(string value, out PrimitiveType kind, out bool isUnsigned)
    {
        kind = PrimitiveType.None;
        isUnsigned = false;
        string text = value.Trim().TrimStart('-', '+');
        if (text.Length < 2 || !(char.IsDigit(text[0]) || text[0] == '.'))
        {
            return false;
        }

        bool isHex = text.StartsWith("0x", System.StringComparison.OrdinalIgnoreCase);
        int end = text.Length;
        while (end > 0 && char.IsLetter(text[end - 1]) && !(isHex && System.Uri.IsHexDigit(text[end - 1])))
        {
            end--;
        }

        string suffix = text.Substring(end).ToLowerInvariant();
        if (suffix.Length == 0)
        {
            return false;
        }

        isUnsigned = suffix.Contains('u');
        bool isLong = suffix.Contains('l');
        switch (suffix.Replace("u", "").Replace("l", ""))
        {
            case "":
                kind = isUnsigned ? (isLong ? PrimitiveType.UnsignedLong : PrimitiveType.UnsignedInt) : PrimitiveType.Long;
                return true;
            case "f":
                kind = PrimitiveType.Float;
                return !isUnsigned && !isLong;
            case "d":
                kind = PrimitiveType.Double;
                return !isUnsigned && !isLong;
            case "m":
                kind = PrimitiveType.Decimal;
                return !isUnsigned && !isLong;
            default:
                return false;
        }
    }
}
