namespace CPlusToCSharpLogic;

/// <summary>
/// One base type named in a type header, as the header parser found it.
/// </summary>
internal sealed class BaseTypeInfo
{
    public BaseTypeInfo(string name, string fullName, string qualifiedName, string templateArguments, int templateArity, bool isUserType)
    {
        Name = name;
        FullName = fullName;
        QualifiedName = qualifiedName;
        TemplateArguments = templateArguments;
        TemplateArity = templateArity;
        _isUserType = isUserType;
    }

    /// <summary>
    /// A base as the header wrote it: the simple name is the last part of qualifiedName, and
    /// whether it is a user type is asked of the registry when needed.
    /// </summary>
    public BaseTypeInfo(string qualifiedName, string fullName, string templateArguments, int templateArity)
    {
        string written = qualifiedName.Replace("::", ".");
        Name = written.Substring(written.LastIndexOf('.') + 1).Trim();
        FullName = fullName;
        QualifiedName = qualifiedName;
        TemplateArguments = templateArguments;
        TemplateArity = templateArity;
    }

    private readonly bool? _isUserType;

    /// <summary>
    /// The simple name, without qualifier or template arguments.
    /// </summary>
    public string Name { get; }

    /// <summary>
    /// The converted name that the C# header writes after " : ", fully qualified. It is also the
    /// key of the constructor registry.
    /// </summary>
    public string FullName { get; }

    /// <summary>
    /// The name as written in the header; with TemplateArity it is the registry lookup key.
    /// </summary>
    public string QualifiedName { get; }

    /// <summary>
    /// The template argument list with its angle brackets, for example "&lt;int&gt;", or "".
    /// </summary>
    public string TemplateArguments { get; }

    public int TemplateArity { get; }

    /// <summary>
    /// The base is a type of the converted code, so the registry knows its members.
    /// </summary>
    public bool IsUserType => _isUserType ?? AppData.Instance.IsKnownType(QualifiedName, TemplateArity);

    public string FullyQualifiedClassName => FullName;

}
