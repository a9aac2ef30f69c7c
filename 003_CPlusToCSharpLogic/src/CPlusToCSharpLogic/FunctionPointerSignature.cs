namespace CPlusToCSharpLogic;

/// <summary>
/// The parameter list and return type of a function pointer declaration, kept so that the
/// delegate written for it can be matched by later uses.
/// </summary>
internal sealed class FunctionPointerSignature
{
    public FunctionPointerSignature(string parameterList, string returnTypeName)
    {
        Parameters = parameterList;
        ReturnType = returnTypeName;
    }

    /// <summary>
    /// The parameter list text, without its parentheses.
    /// </summary>
    public string Parameters { get; }
    public string ReturnType { get; }

    public FunctionPointerSignature Clone => (FunctionPointerSignature)MemberwiseClone();

}
