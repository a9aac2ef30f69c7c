namespace CPlusToCSharpLogic;

/// <summary>
/// One operator[] of a user type: the type text of the element it returns.
/// </summary>
internal sealed class IndexerInfo
{
    public IndexerInfo(string elementType)
    {
        ElementType = elementType;
    }

    public string ElementType { get; }
}
