
namespace CPlusToCSharpLogic.Custom;

/// <summary>
/// A declared variable with its resolved type and a qualifier built from that type; the qualifier
/// is rebuilt whenever the type changes.
/// </summary>
internal sealed class ObjectDeclaration
{
    public bool IsStatic { get; }
    public bool IsConst { get; }
    public bool IsPointer { get; }
    public bool IsReference { get; }
    public string Name { get; }
    public GenericTypeInfo GenericInfo { get; private set; }
    public string TypeName { get; private set; }
    public string GenericArguments { get; private set; }
    public string ArrayDesignation { get; private set; }
    public ValueQualifier Qualifier { get; private set; }

    public ObjectDeclaration(string typeName, string genericArguments, string arrayDesignation, bool isStatic, bool isConst, bool isPointer, bool isReference, string name)
    {
        int argumentCount = genericArguments.Length > 0 ? GenericArgumentHelpers.CountArguments(genericArguments) : 0;

        // A known alias is resolved to its actual type, but GenericInfo still uses the name as
        // written.
        if (ConversionScope.Current.TryGetTypeAlias(typeName, argumentCount, out TypeAlias alias))
        {
            TypeName = alias.ActualType;
        }
        else
        {
            TypeName = typeName;
        }

        ArrayDesignation = arrayDesignation;
        GenericArguments = genericArguments;
        GenericInfo = new GenericTypeInfo(typeName, genericArguments);
        IsStatic = isStatic;
        IsConst = isConst;
        IsPointer = isPointer;
        IsReference = isReference;
        Name = name;

        CreateQualifier();
    }

    public ObjectDeclaration Clone
    {
        get
        {
            // The shallow copy shares the qualifier, so the assigned kinds set and generic info
            // are copied to keep edits to the clone separate.
            ObjectDeclaration copy = (ObjectDeclaration)MemberwiseClone();

            if (AssignedKinds != null)
            {
                copy.AssignedKinds = CollectionHelpers.Clone<PrimitiveKind>(AssignedKinds, null);
            }

            if (GenericInfo != null)
            {
                copy.GenericInfo = GenericInfo.Clone;
            }

            return copy;
        }
    }

    public void ReplaceTemplateTypes(IReadOnlyList<string> templateNames, IReadOnlyList<string> replacements)
    {
        for (int index = 0; index < templateNames.Count; index++)
        {
            // Only the first matching template name is replaced.
            if (TypeName == templateNames[index])
            {
                GenericInfo.Reset();
                OperatorHelpers.SplitType(replacements[index], out string typeName,
                    out string genericArguments, out string arrayDesignation);

                TypeName = typeName;
                GenericArguments = genericArguments;
                ArrayDesignation = arrayDesignation;

                CreateQualifier();
                return;
            }
        }
    }

    public HashSet<PrimitiveKind> AssignedKinds { get; private set; } = new();

    /// <summary>
    /// A method parameter registered by the header conversion (as ParameterDescriptor) carries in
    /// its first flag (IsStatic) whether it is passed by reference; the parameter list then writes
    /// it with the by-reference prefix (Keywords.Params).
    /// </summary>
    public bool IsParams => IsStatic;

    // Names the parameter-conversion code uses for a parameter entry: the parameter's type as
    // written, its pointer and reference marks, and the qualifier its arguments go through.
    public string FromType => TypeName;
    public string AsteriskS => IsPointer ? "*" : "";
    public string ReferenceOperator => IsReference ? "&" : "";
    public string OriginalType => TypeName + GenericArguments + ArrayDesignation;
    public string ConversionTargetType => TypeName;
    public ValueQualifier TypeExpansion => Qualifier;

    /// <summary>
    /// True for an array or pointer parameter, whose brace-list arguments become collections.
    /// </summary>
    public bool HasArrayOrPointerExpansion => ArrayDesignation.Length > 0 || IsPointer;

    /// <summary>
    /// True for a parameter passed by reference: its argument loses a leading '&amp;' and gets the
    /// by-reference prefix.
    /// </summary>
    public bool IsNull => IsReference;

    /// <summary>
    /// True when the parameter's own type already takes the argument as it is (a primitive or a
    /// pointer), so no converting constructor is wrapped around it.
    /// </summary>
    public bool HasConstructorConversion => Qualifier.Kind != PrimitiveKind.None || IsPointer;


    private void CreateQualifier()
    {
        Qualifier = new ValueQualifier(TypeName, GenericArguments, ArrayDesignation, IsPointer);
    }
}
