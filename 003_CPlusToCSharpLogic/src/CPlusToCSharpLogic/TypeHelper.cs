namespace CPlusToCSharpLogic;

/// <summary>
/// Reading the declared type and name of a local declaration statement.
/// </summary>
internal static class TypeHelper
{
    public const string CharTypeName = "char";

    /// <summary>
    /// The type at the start of the statement ("" when there is none). isConverted is set when the
    /// type is already C#: "var" (from auto) or a C# keyword type C++ does not have. Pointer and
    /// reference marks are not part of the type: the declarator that follows starts with them.
    /// </summary>
    public static string ExtractTypeName(string statement, out bool isConverted)
    {
        string typeName = DeclarationScanner.GetTypeAt(statement, -1, ScanOptions.None).Trim();
        string baseName = typeName.TrimEnd('*', '&', ' ');
        isConverted = baseName == "var" || baseName == "string" || baseName == "object" || baseName == "byte" || baseName == "sbyte" || baseName == "decimal" || baseName == "uint" || baseName == "ulong" || baseName == "ushort";
        return baseName;
    }

    /// <summary>
    /// The name declared after typeName; remainder receives what follows the name (array
    /// dimensions, initializer, ';').
    /// </summary>
    public static string ExtractVariableName(string statement, string typeName, out string remainder)
    {
        string name = LineClassifier.GetDeclaredVariableName(statement, typeName, out string qualifier);
        remainder = "";
        if (name.Length == 0)
            return "";
        int typeIndex = typeName.Length > 0 ? statement.IndexOf(typeName, System.StringComparison.Ordinal) : -1;
        int nameIndex = statement.IndexOf(qualifier + name, typeIndex > -1 ? typeIndex + typeName.Length : 0, System.StringComparison.Ordinal);
        if (nameIndex > -1)
            remainder = statement.Substring(nameIndex + qualifier.Length + name.Length);
        return name;
    }

    public static string ConvertTypeName(string typeName) => TypeConversionHelpers.ConvertType(typeName, -1);

    /// <summary>
    /// The statement with the type text at its start (after the indentation) replaced by
    /// convertedType, so that what follows the type is read after the converted name. Spacing
    /// inside the type text may differ from the statement's ("std::vector< int >"). An initializer
    /// that constructs the same type is converted too. The statement is returned unchanged when it
    /// does not start with that type.
    /// </summary>
    public static string ReplaceLeadingType(string statement, string typeText, string convertedType)
    {
        int start = statement.Length - statement.TrimStart().Length;
        int position = start;
        foreach (char c in typeText)
        {
            if (char.IsWhiteSpace(c))
                continue;
            while (position < statement.Length && char.IsWhiteSpace(statement[position]))
                position++;
            if (position == statement.Length || statement[position] != c)
                return statement;
            position++;
        }
        string rest = statement.Substring(position);
        // A same-type initializer ("T<int> x = T<int>(...)") names the type once more.
        int equals = rest.IndexOf('=');
        if (equals > -1 && equals + 1 < rest.Length && rest[equals + 1] != '=')
        {
            string initializer = rest.Substring(equals + 1);
            string replaced = ReplaceLeadingType(initializer, typeText, convertedType);
            if (!ReferenceEquals(replaced, initializer) && replaced.Length > initializer.Length - initializer.TrimStart().Length + convertedType.Length)
            {
                char next = replaced[initializer.Length - initializer.TrimStart().Length + convertedType.Length];
                if (next == '(' || next == '{' || char.IsWhiteSpace(next) || next == ';')
                    rest = rest.Substring(0, equals + 1) + replaced;
            }
        }
        return statement.Substring(0, start) + convertedType + rest;
    }

    /// <summary>
    /// The type name without its template argument list: "List" for "List&lt;int&gt;".
    /// </summary>
    public static string WithoutTemplateArguments(string typeName)
    {
        int angle = typeName.IndexOf('<');
        return angle > 0 && typeName.EndsWith('>') ? typeName.Substring(0, angle).TrimEnd() : typeName;
    }

    public static bool IsCharType(string typeName) => DeclarationParser.IsCharType(typeName);

    /// <summary>
    /// The element type of an array that C# holds as a string: a char type, with or without its
    /// array brackets ("char", "char[]", "wchar_t [10]").
    /// </summary>
    public static bool IsCharArrayType(string typeName)
    {
        int bracket = typeName.IndexOf('[');
        return IsCharType(bracket > 0 ? typeName.Substring(0, bracket) : typeName);
    }

    /// <summary>
    /// The initializer a declaration without one gets, as C++ would construct it: a class or
    /// struct is default-constructed ("new T()"). Primitives, enums and pointers get their zero
    /// value only when includeValueTypes is set, since C# fields start at zero and C++ leaves such
    /// locals uninitialized. Arrays, references, strings, type aliases, delegate types and
    /// template parameters get none.
    /// </summary>
    public static bool TryGetDefaultValue(string typeName, string typeArguments, bool isArray, bool isReference, bool isPointer, bool includeValueTypes, out string value)
    {
        value = "";
        if (isArray || isReference || typeName.Length == 0)
            return false;
        if (isPointer)
        {
            value = Keywords.Null;
            return includeValueTypes;
        }
        PrimitiveType primitiveType = TypeInference.ParseTypeName(typeName);
        if (primitiveType == PrimitiveType.None)
            primitiveType = TypeInference.ParseTypeName(ConvertTypeName(typeName));
        if (primitiveType == PrimitiveType.String)
            return false;
        if (primitiveType != PrimitiveType.None)
        {
            value = CodeHelpers.GetDefaultValue(primitiveType);
            return includeValueTypes && value.Length > 0;
        }
        if (AppData.Instance.IsKnownEnumType(typeName))
        {
            value = "0";
            return includeValueTypes;
        }
        if (typeName == "var" || !IsDefaultConstructible(typeName))
            return false;
        value = Keywords.New + " " + typeName + typeArguments + "()";
        return true;
    }

    // A named class type: no alias (its target is unknown here), no delegate (function pointer)
    // type, no template parameter of the current class or method, nothing but a possibly
    // qualified, possibly generic name.
    private static bool IsDefaultConstructible(string typeName)
    {
        string baseName = typeName;
        int angle = baseName.IndexOf('<');
        if (angle > -1)
            baseName = baseName.Substring(0, angle);
        baseName = baseName.Trim();
        if (baseName.Length == 0 || !(char.IsLetter(baseName[0]) || baseName[0] == '_'))
            return false;
        foreach (char c in baseName)
        {
            if (!(char.IsLetterOrDigit(c) || c == '_' || c == ':' || c == '.'))
                return false;
        }
        if (AppData.Current.IsTypeAlias(typeName) || AppData.Current.FindClass(typeName)?.Category == TypeCategory.FunctionPointerType)
            return false;
        Custom.Scope.CustomScope scope = Custom.Scope.CustomScope.Current;
        if (scope != null && (scope.CurrentTemplateParameters != null && scope.CurrentTemplateParameters.Contains(baseName) || scope.MethodTemplateParameters != null && scope.MethodTemplateParameters.Contains(baseName)))
            return false;
        return true;
    }
}
