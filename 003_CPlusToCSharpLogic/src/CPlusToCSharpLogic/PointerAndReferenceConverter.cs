using System.Collections.Generic;

namespace CPlusToCSharpLogic;

/// <summary>
/// Rewrites C++ pointer and reference declarations into their C# forms.
/// </summary>
internal static class PointerAndReferenceConverter
{
    /// <summary>
    /// The '&amp;' marks between type and name go. A local reference to a value-type variable
    /// then becomes a ref local ("ref int r = ref x;"), so that writes through it still reach the
    /// referenced variable. References to class objects already share the object and stay plain
    /// declarations, as do references without an initializer (members).
    /// </summary>
    public static void ConvertReference(ref string statement, string variableName, string typeName, string initializer)
    {
        RemoveReferenceMarks(ref statement, variableName, typeName);
        string target = initializer.Trim();
        if (target.Length == 0 || !IsValueType(typeName) || !IsAssignableReference(target))
        {
            return;
        }

        int typeIndex = SourceScan.IndexOfWord(statement, typeName, 0);
        int nameIndex = SourceScan.IndexOfWord(statement, variableName, typeIndex < 0 ? 0 : typeIndex + typeName.Length);
        int equals = nameIndex < 0 ? -1 : statement.IndexOf('=', nameIndex);
        if (typeIndex < 0 || equals < 0 || SourceScan.IndexOfWord(statement, "ref", 0) > -1)
        {
            return;
        }

        int valueIndex = statement.IndexOf(target, equals, System.StringComparison.Ordinal);
        if (valueIndex < 0)
        {
            return;
        }

        statement = statement.Insert(valueIndex, "ref ").Insert(typeIndex, "ref ");
    }

    private static void RemoveReferenceMarks(ref string statement, string variableName, string typeName)
    {
        int typeIndex = SourceScan.IndexOfWord(statement, typeName, 0);
        if (typeIndex < 0)
            return;
        int typeEnd = typeIndex + typeName.Length;
        int nameIndex = SourceScan.IndexOfWord(statement, variableName, typeEnd);
        if (nameIndex < 0)
            return;
        string between = statement.Substring(typeEnd, nameIndex - typeEnd);
        if (between.IndexOf('&') < 0 || between.Replace("&", "").Trim().Length > 0)
            return;
        statement = statement.Substring(0, typeEnd) + " " + statement.Substring(nameIndex);
    }

    /// <summary>
    /// Rewrites a pointer declaration: the '*' marks go (a pointer used as an array or an array
    /// of strings keeps its array rank), an address-of initializer loses its '&amp;', null
    /// pointer constants become null, and a local without an initializer is initialised to null
    /// where default values are requested, so that C# sees it definitely assigned. Value-type
    /// pointers that are neither strings nor arrays are left as written, since C# has no safe
    /// equivalent.
    /// </summary>
    public static void ConvertPointer(ref string statement, string variableName, string typeName, bool isString, bool isStringArray, bool isArray, string arrayRank, List<string> lines, int lineIndex, bool noDefaultValue)
    {
        int nameIndex = SourceScan.IndexOfWord(statement, variableName, 0);
        if (nameIndex < 0)
        {
            return;
        }

        bool keepsPointer = IsValueType(typeName) && !isString && !isStringArray && !isArray && arrayRank.Length == 0;
        if (keepsPointer)
        {
            return;
        }

        // The stars between the type and the name.
        string declaration = statement.Substring(0, nameIndex);
        int lastStar = declaration.LastIndexOf('*');
        if (lastStar > -1)
        {
            string rank = (isArray || isStringArray) && arrayRank.Length > 0 && statement.IndexOf(arrayRank, System.StringComparison.Ordinal) < 0 ? arrayRank : "";
            string withoutStars = declaration.Replace("*", "").TrimEnd() + rank + " ";
            // A pointer to void holds any object.
            if (typeName.Trim() == "void")
                withoutStars = SourceScan.ReplaceWord(withoutStars, "void", "object");
            statement = withoutStars + statement.Substring(nameIndex);
            nameIndex = withoutStars.Length;
        }

        int equals = FindInitializer(statement, nameIndex + variableName.Length);
        if (equals > -1)
        {
            int valueStart = SourceScan.SkipSpaces(statement, equals + 1);
            string value = statement.Substring(valueStart).TrimEnd().TrimEnd(';').TrimEnd();
            string converted = value;
            if (value == "NULL" || value == "nullptr" || value == "0")
            {
                converted = "null";
            }
            else if (value.StartsWith('&') && !value.StartsWith("&&"))
            {
                converted = value.Substring(1).TrimStart();
            }

            if (converted != value)
            {
                statement = statement.Substring(0, valueStart) + converted + statement.Substring(valueStart + value.Length);
            }
        }
        else if (!noDefaultValue)
        {
            bool endsWithSemicolon = statement.TrimEnd().EndsWith(';');
            statement = statement.TrimEnd().TrimEnd(';').TrimEnd() + " = null" + (endsWithSemicolon ? ";" : "");
        }
    }

    internal static bool IsValueType(string typeName)
    {
        string name = typeName.Trim();
        return STLHelpers.IsPrimitiveTypeName(name) && STLHelpers.GetPrimitiveKind(name) is not PrimitiveType.String and not PrimitiveType.Object || MemberConverter.IsStructType(name);
    }

    /// <summary>
    /// A variable, member or element that "ref" can refer to, not a call or other expression.
    /// </summary>
    private static bool IsAssignableReference(string target)
    {
        int i = 0;
        while (i < target.Length)
        {
            char c = target[i];
            if (c == '[')
            {
                int close = SourceScan.FindClosing(target, i);
                if (close < 0)
                {
                    return false;
                }

                i = close + 1;
            }
            else if (SourceScan.IsIdentifierChar(c) || c == '.')
            {
                i++;
            }
            else
            {
                return false;
            }
        }

        return target.Length > 0 && !char.IsDigit(target[0]);
    }

    private static int FindInitializer(string statement, int start)
    {
        int depth = 0;
        for (int i = start; i < statement.Length; i++)
        {
            char c = statement[i];
            if (c == '(' || c == '[' || c == '{')
            {
                depth++;
            }
            else if (c == ')' || c == ']' || c == '}')
            {
                depth--;
            }
            else if (c == '=' && depth == 0 && (i + 1 >= statement.Length || statement[i + 1] != '='))
            {
                return i;
            }
        }

        return -1;
    }
}
