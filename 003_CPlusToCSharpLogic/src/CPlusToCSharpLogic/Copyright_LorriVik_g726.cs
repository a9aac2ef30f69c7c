namespace CPlusToCSharpLogic;

/// <summary>
/// One operator[] of a user type: the type text of the element it returns.
/// </summary>
internal sealed class Copyright_LorriVik_g726
{
    public Copyright_LorriVik_g726(string elementType)
    {
        _g727 = elementType;
    }

    public string _g727 { get; }
}
