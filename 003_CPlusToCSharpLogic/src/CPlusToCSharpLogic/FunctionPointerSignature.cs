namespace CPlusToCSharpLogic;

/// <summary>
/// The parameter list and return type of a function pointer declaration, kept so that the
/// delegate written for it can be matched by later uses.
/// </summary>
internal sealed class FunctionPointerSignature
{
    public FunctionPointerSignature(string parameterList, string returnTypeName)
    {
        ParameterList = parameterList;
        ReturnTypeName = returnTypeName;
    }

    public string ParameterList { get; }
    public string ReturnTypeName { get; }

    public FunctionPointerSignature Clone => (FunctionPointerSignature)MemberwiseClone();

    public FunctionPointerSignature _g164 => Clone;
}
