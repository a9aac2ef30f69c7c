/*
 * Answers type questions for code that decides whether a value fits a target type.
 * GetPrimitiveKind maps a type name to a PrimitiveType through an exact-name table.
 * GetExpressionKind classifies a value's text by its literal form or a leading cast. The two kinds
 * are then compared with IsImplicitConversion, or with IsConstantConvertible when an integer
 * literal's value may fit a narrower type. The tables are only read, so the class keeps no state
 * between calls.
 */
using System.Collections.Generic;

namespace CPlusToCSharpLogic;

/// <summary>
/// Type facts used when values are qualified for a target type: the primitive kind of a type
/// name or a literal, and C#'s implicit numeric conversions.
/// </summary>
internal static class STLHelpers
{
    /// <summary>
    /// Keys are matched exactly and with case. GetPrimitiveKind strips const and collapses spaces
    /// first, so only spelling and word order must agree: "int64_t" gives Long and "long double"
    /// gives Double, while a name not listed gives None.
    /// </summary>
    private static readonly Dictionary<string, PrimitiveType> PrimitiveNames = new()
    {
        ["int"] = PrimitiveType.Int, ["System.Int32"] = PrimitiveType.Int, ["Int32"] = PrimitiveType.Int, ["signed"] = PrimitiveType.Int, ["signed int"] = PrimitiveType.Int,
        ["long"] = PrimitiveType.Long, ["long long"] = PrimitiveType.Long, ["System.Int64"] = PrimitiveType.Long, ["Int64"] = PrimitiveType.Long, ["__int64"] = PrimitiveType.Long, ["int64_t"] = PrimitiveType.Long,
        ["short"] = PrimitiveType.Short, ["System.Int16"] = PrimitiveType.Short, ["Int16"] = PrimitiveType.Short, ["int16_t"] = PrimitiveType.Short,
        ["byte"] = PrimitiveType.Byte, ["System.Byte"] = PrimitiveType.Byte, ["unsigned char"] = PrimitiveType.Byte, ["uint8_t"] = PrimitiveType.Byte, ["BYTE"] = PrimitiveType.Byte,
        ["sbyte"] = PrimitiveType.SByte, ["System.SByte"] = PrimitiveType.SByte, ["signed char"] = PrimitiveType.SByte, ["int8_t"] = PrimitiveType.SByte,
        ["double"] = PrimitiveType.Double, ["System.Double"] = PrimitiveType.Double, ["long double"] = PrimitiveType.Double,
        ["float"] = PrimitiveType.Float, ["System.Single"] = PrimitiveType.Float, ["Single"] = PrimitiveType.Float,
        ["decimal"] = PrimitiveType.Decimal, ["System.Decimal"] = PrimitiveType.Decimal,
        ["char"] = PrimitiveType.Char, ["System.Char"] = PrimitiveType.Char, ["wchar_t"] = PrimitiveType.Char, ["char16_t"] = PrimitiveType.Char,
        ["string"] = PrimitiveType.String, ["System.String"] = PrimitiveType.String, ["std::string"] = PrimitiveType.String, ["std::wstring"] = PrimitiveType.String,
        ["bool"] = PrimitiveType.Boolean, ["System.Boolean"] = PrimitiveType.Boolean,
        ["uint"] = PrimitiveType.UnsignedInt, ["System.UInt32"] = PrimitiveType.UnsignedInt, ["unsigned"] = PrimitiveType.UnsignedInt, ["unsigned int"] = PrimitiveType.UnsignedInt, ["uint32_t"] = PrimitiveType.UnsignedInt, ["size_t"] = PrimitiveType.UnsignedInt,
        ["ulong"] = PrimitiveType.UnsignedLong, ["System.UInt64"] = PrimitiveType.UnsignedLong, ["unsigned long long"] = PrimitiveType.UnsignedLong, ["uint64_t"] = PrimitiveType.UnsignedLong,
        ["ushort"] = PrimitiveType.UnsignedShort, ["System.UInt16"] = PrimitiveType.UnsignedShort, ["unsigned short"] = PrimitiveType.UnsignedShort, ["uint16_t"] = PrimitiveType.UnsignedShort,
        ["nint"] = PrimitiveType.IntPtr, ["System.IntPtr"] = PrimitiveType.IntPtr, ["IntPtr"] = PrimitiveType.IntPtr, ["intptr_t"] = PrimitiveType.IntPtr,
        ["nuint"] = PrimitiveType.UIntPtr, ["System.UIntPtr"] = PrimitiveType.UIntPtr, ["UIntPtr"] = PrimitiveType.UIntPtr, ["uintptr_t"] = PrimitiveType.UIntPtr,
        ["System.DateTime"] = PrimitiveType.Date, ["DateTime"] = PrimitiveType.Date,
        ["object"] = PrimitiveType.Object, ["System.Object"] = PrimitiveType.Object,
    };

    // C# implicit numeric conversions: for each source kind, the kinds it widens to.
    private static readonly Dictionary<PrimitiveType, PrimitiveType[]> ImplicitConversions = new()
    {
        [PrimitiveType.SByte] = new[] { PrimitiveType.Short, PrimitiveType.Int, PrimitiveType.Long, PrimitiveType.Float, PrimitiveType.Double, PrimitiveType.Decimal, PrimitiveType.IntPtr },
        [PrimitiveType.Byte] = new[] { PrimitiveType.Short, PrimitiveType.UnsignedShort, PrimitiveType.Int, PrimitiveType.UnsignedInt, PrimitiveType.Long, PrimitiveType.UnsignedLong, PrimitiveType.Float, PrimitiveType.Double, PrimitiveType.Decimal, PrimitiveType.IntPtr, PrimitiveType.UIntPtr },
        [PrimitiveType.Short] = new[] { PrimitiveType.Int, PrimitiveType.Long, PrimitiveType.Float, PrimitiveType.Double, PrimitiveType.Decimal, PrimitiveType.IntPtr },
        [PrimitiveType.UnsignedShort] = new[] { PrimitiveType.Int, PrimitiveType.UnsignedInt, PrimitiveType.Long, PrimitiveType.UnsignedLong, PrimitiveType.Float, PrimitiveType.Double, PrimitiveType.Decimal, PrimitiveType.IntPtr, PrimitiveType.UIntPtr },
        [PrimitiveType.Int] = new[] { PrimitiveType.Long, PrimitiveType.Float, PrimitiveType.Double, PrimitiveType.Decimal, PrimitiveType.IntPtr },
        [PrimitiveType.UnsignedInt] = new[] { PrimitiveType.Long, PrimitiveType.UnsignedLong, PrimitiveType.Float, PrimitiveType.Double, PrimitiveType.Decimal, PrimitiveType.UIntPtr },
        [PrimitiveType.Long] = new[] { PrimitiveType.Float, PrimitiveType.Double, PrimitiveType.Decimal },
        [PrimitiveType.UnsignedLong] = new[] { PrimitiveType.Float, PrimitiveType.Double, PrimitiveType.Decimal },
        [PrimitiveType.Char] = new[] { PrimitiveType.UnsignedShort, PrimitiveType.Int, PrimitiveType.UnsignedInt, PrimitiveType.Long, PrimitiveType.UnsignedLong, PrimitiveType.Float, PrimitiveType.Double, PrimitiveType.Decimal, PrimitiveType.IntPtr, PrimitiveType.UIntPtr },
        [PrimitiveType.Float] = new[] { PrimitiveType.Double },
        [PrimitiveType.IntPtr] = new[] { PrimitiveType.Long, PrimitiveType.Float, PrimitiveType.Double, PrimitiveType.Decimal },
        [PrimitiveType.UIntPtr] = new[] { PrimitiveType.UnsignedLong, PrimitiveType.Float, PrimitiveType.Double, PrimitiveType.Decimal },
    };

    /// <summary>
    /// The primitive kind a C++ or C# type name stands for (const words ignored); None for any
    /// other type.
    /// </summary>
    public static PrimitiveType GetPrimitiveKind(string typeName)
    {
        // Null becomes empty and yields None. "const unsigned  int" loses the const and its extra
        // space, becoming "unsigned int", which gives UnsignedInt.
        string name = SourceScan.NormalizeSpaces(SourceScan.ReplaceWord(typeName ?? "", "const", ""));
        return PrimitiveNames.TryGetValue(name, out PrimitiveType kind) ? kind : PrimitiveType.None;
    }

    public static bool IsPrimitiveTypeName(string typeName) => GetPrimitiveKind(typeName) != PrimitiveType.None;

    /// <summary>
    /// Char, IntPtr, UIntPtr and Boolean are not counted as integer kinds here.
    /// </summary>
    public static bool IsIntegerKind(PrimitiveType kind) => kind is PrimitiveType.Int or PrimitiveType.Long or PrimitiveType.Short or PrimitiveType.Byte or PrimitiveType.SByte or PrimitiveType.UnsignedInt or PrimitiveType.UnsignedLong or PrimitiveType.UnsignedShort;

    /// <summary>
    /// The kind of a value as far as its form shows it: a literal (integers by size and
    /// suffix, reals by suffix, char, string, bool) or a cast "(T)x" to a primitive type. None
    /// when the form does not tell.
    /// </summary>
    public static PrimitiveType GetExpressionKind(string value)
    {
        string text = value.Trim();
        // Parentheses that wrap the whole text are peeled off repeatedly, so "((5))" becomes "5".
        // "(int)x" is left alone because its first parenthesis closes before the end.
        while (text.StartsWith('(') && SourceScan.FindClosing(text, 0) == text.Length - 1)
        {
            text = text.Substring(1, text.Length - 2).Trim();
        }

        if (text.Length == 0)
        {
            // Also reached for "()" or blank input.
            return PrimitiveType.None;
        }

        if (text == "true" || text == "false")
        {
            return PrimitiveType.Boolean;
        }

        // The literal must run to the end, so "'a' + 1" is not taken as a Char.
        if (text[0] == '\'' && SourceScan.SkipLiteral(text, 0) == text.Length)
        {
            return PrimitiveType.Char;
        }

        if (text[0] == '"' && SourceScan.SkipLiteral(text, 0) == text.Length)
        {
            return PrimitiveType.String;
        }

        if (text[0] == '(')
        {
            int close = SourceScan.FindClosing(text, 0);
            // Something must follow the closing parenthesis, and only casts to listed primitive
            // names count: "(long)x" gives Long, while "(Foo)x" goes on to the literal checks.
            if (close > 0 && close < text.Length - 1)
            {
                PrimitiveType castKind = GetPrimitiveKind(text.Substring(1, close - 1));
                if (castKind != PrimitiveType.None)
                {
                    return castKind;
                }
            }
        }

        // A leading minus is dropped, with any space after it, so "-5" and "- 5" are both
        // classified as 5.
        string number = text.StartsWith('-') ? text.Substring(1).TrimStart() : text;
        // Suffixed literals are tried before the plain real and integer forms, so their own kind
        // wins.
        if (CPlusToCSharpLogic.Custom.ValueHelpers.IsTypedLiteral(number, out PrimitiveType typedKind, out _))
        {
            return typedKind;
        }

        if (CPlusToCSharpLogic.Custom.ValueHelpers.IsFloatingLiteral(number))
        {
            // A real literal without a kind of its own defaults to Double, as in C#.
            return PrimitiveType.Double;
        }

        if (CPlusToCSharpLogic.Custom.ValueHelpers.IsIntegerLiteral(number))
        {
            // C++ digit separators are removed first: "1'000'000" becomes "1000000".
            string digits = number.Replace("'", "");
            bool isHex = digits.StartsWith("0x", System.StringComparison.OrdinalIgnoreCase);
            // Only values above int.MaxValue become Long: "3000000000" and "0x80000000" give Long,
            // while "0x7FFFFFFF" gives Int. The sign was dropped earlier, so the check uses the
            // magnitude, and text that does not parse stays Int.
            if (isHex ? ulong.TryParse(digits.Substring(2), System.Globalization.NumberStyles.HexNumber, null, out ulong hexValue) && hexValue > int.MaxValue : long.TryParse(digits, out long decimalValue) && decimalValue > int.MaxValue)
            {
                return PrimitiveType.Long;
            }

            return PrimitiveType.Int;
        }

        return PrimitiveType.None;
    }

    /// <summary>
    /// True when C# converts a value of kind from to kind to without a cast.
    /// </summary>
    public static bool IsImplicitConversion(PrimitiveType from, PrimitiveType to)
    {
        // Equal kinds always convert, non-numeric ones such as String included.
        if (from == to)
        {
            return true;
        }

        // Kinds with no table entry, such as Double, Decimal, Boolean and String, convert only to
        // themselves. For example, Int to Long is true and Long to Int is false.
        return ImplicitConversions.TryGetValue(from, out PrimitiveType[] targets) && System.Array.IndexOf(targets, to) > -1;
    }

    /// <summary>
    /// True when value is an integer literal whose value fits the integral kind to, so that C#
    /// converts it as a constant without a cast ("uint x = 0;", "byte b = 255;").
    /// </summary>
    public static bool IsConstantConvertible(string value, PrimitiveType to)
    {
        string text = value.Trim();
        bool negative = text.StartsWith('-');
        // The sign is split off and separators are removed before parsing: "-1'000" gives negative
        // true and digits "1000".
        string digits = (negative ? text.Substring(1).TrimStart() : text).Replace("'", "");
        if (!CPlusToCSharpLogic.Custom.ValueHelpers.IsIntegerLiteral(digits))
            return false;
        bool isHex = digits.StartsWith("0x", System.StringComparison.OrdinalIgnoreCase);
        // The magnitude is parsed as ulong, so a value beyond ulong.MaxValue returns false.
        if (!(isHex ? ulong.TryParse(digits.Substring(2), System.Globalization.NumberStyles.HexNumber, null, out ulong magnitude) : ulong.TryParse(digits, out magnitude)))
            return false;
        if (negative)
        {
            // The largest accepted magnitude is 9223372036854775808, the size of long.MinValue. It
            // gets its own branch because negating it as a long would overflow.
            if (magnitude > (ulong)long.MaxValue + 1)
                return false;
            long signedValue = magnitude == (ulong)long.MaxValue + 1 ? long.MinValue : -(long)magnitude;
            // Negative values fit only signed kinds: "-128" fits SByte and "-129" does not. Any
            // unsigned or non-integer target gives false.
            return to switch
            {
                PrimitiveType.SByte => signedValue >= sbyte.MinValue,
                PrimitiveType.Short => signedValue >= short.MinValue,
                PrimitiveType.Int => signedValue >= int.MinValue,
                PrimitiveType.Long => true,
                _ => false
            };
        }
        // "255" fits Byte and "256" does not. UnsignedLong always fits, since the magnitude
        // already parsed as ulong. Char and the pointer-sized kinds give false.
        return to switch
        {
            PrimitiveType.SByte => magnitude <= (ulong)sbyte.MaxValue,
            PrimitiveType.Byte => magnitude <= byte.MaxValue,
            PrimitiveType.Short => magnitude <= (ulong)short.MaxValue,
            PrimitiveType.UnsignedShort => magnitude <= ushort.MaxValue,
            PrimitiveType.Int => magnitude <= int.MaxValue,
            PrimitiveType.UnsignedInt => magnitude <= uint.MaxValue,
            PrimitiveType.Long => magnitude <= long.MaxValue,
            PrimitiveType.UnsignedLong => true,
            _ => false
        };
    }

    /// <summary>
    /// True when converted and original name the same type, one possibly more qualified than the
    /// other ("Outer.Inner" and "Inner").
    /// </summary>
    public static bool IsSameQualifiedType(string converted, string original)
    {
        // "::" is turned into "." so C++ and C# spellings compare alike: "Outer::Inner" and
        // "Inner" match because "Outer.Inner" ends with ".Inner". The required dot keeps "MyInner"
        // from matching "Inner".
        string a = converted.Replace("::", ".").Trim();
        string b = original.Replace("::", ".").Trim();
        return a == b || a.EndsWith("." + b) || b.EndsWith("." + a);
    }

    public static bool IsStructType(string typeName) => MemberConverter.IsStructType(typeName);
}
