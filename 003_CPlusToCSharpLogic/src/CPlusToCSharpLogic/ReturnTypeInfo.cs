namespace CPlusToCSharpLogic;

/// <summary>
/// A method's return type split into its name, template clause and array clause.
/// </summary>
internal sealed class ReturnTypeInfo
{
    public ReturnTypeInfo(string typeName, string templateClause, string arrayClause)
    {
        TypeName = typeName;
        TemplateClause = templateClause;
        ArrayClause = arrayClause;
    }

    public string TypeName { get; }
    public string TemplateClause { get; }
    public string ArrayClause { get; }

}
