namespace CPlusToCSharpLogic;

/// <summary>
/// What a type's text says about it beyond its name: pointer levels, a reference marker and
/// template arguments. Positions and levels are -1 when absent.
/// </summary>
internal sealed class GenericTypeInfo
{
    public GenericTypeInfo(string typeName, string genericArguments)
    {
        TypeName = typeName ?? "";
        GenericArguments = genericArguments ?? "";
        Analyze();
    }

    public string TypeName { get; private set; }
    public string GenericArguments { get; private set; }

    /// <summary>
    /// 0 for "T*", 1 for "T**", -1 when the type is no pointer.
    /// </summary>
    public int pointerIndirectionLevel { get; private set; }

    /// <summary>
    /// Position of the '&amp;' of a reference type, -1 when the type is no reference.
    /// </summary>
    public int ReferencePosition { get; private set; }

    public bool HasGenericArguments { get; private set; }


    public GenericTypeInfo Clone => (GenericTypeInfo)MemberwiseClone();

    /// <summary>
    /// Forgets the type: used when a template parameter is replaced by its argument.
    /// </summary>
    public void Reset()
    {
        TypeName = "";
        GenericArguments = "";
        Analyze();
    }

    private void Analyze()
    {
        int stars = 0;
        int templateDepth = 0;
        ReferencePosition = -1;
        for (int i = 0; i < TypeName.Length; i++)
        {
            char c = TypeName[i];
            if (c == '<')
                templateDepth++;
            else if (c == '>')
                templateDepth--;
            else if (templateDepth == 0 && c == '*')
                stars++;
            else if (templateDepth == 0 && c == '&' && ReferencePosition == -1)
                ReferencePosition = i;
        }
        pointerIndirectionLevel = stars - 1;
        HasGenericArguments = GenericArguments.Trim().Length > 0 || TypeName.IndexOf('<') > -1;
    }
}
