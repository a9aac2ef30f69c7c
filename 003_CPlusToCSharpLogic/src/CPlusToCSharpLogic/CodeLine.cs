namespace CPlusToCSharpLogic;

/// <summary>
/// The signature line of a registered member: its name, the range of argument counts it accepts
/// and the flags that decide how its uses are rewritten.
/// </summary>
internal sealed class CodeLine
{
    public CodeLine(string name, bool bfixProc, bool p3, bool bobjRef, int minArgumentCount, int maxArgumentCount, bool bfixObj, bool bfixProcVerbose, bool bfixObjVerbose)
    {
        Name = name;
        FixProcedure = bfixProc;
        IsExcluded = p3;
        FixObjectReference = bobjRef;
        MinArgumentCount = minArgumentCount;
        MaxArgumentCount = maxArgumentCount;
        FixObject = bfixObj;
        IsStatic = bfixProcVerbose;
        FixObjectVerbose = bfixObjVerbose;
    }

    public string Name { get; }

    /// <summary>
    /// Uses of the member are matched against the member list when keywords must be found.
    /// </summary>
    public bool FixProcedure { get; }

    /// <summary>
    /// An excluded member (deleted, or only declared) is skipped by every conversion and is not
    /// inherited.
    /// </summary>
    public bool IsExcluded { get; }

    /// <summary>
    /// The member's uses go through an accessor, so the pointer-use rewrite is not done for it.
    /// </summary>
    public bool FixObjectReference { get; }

    public bool FixObject { get; }
    public bool IsStatic { get; }
    public bool FixObjectVerbose { get; }

    /// <summary>
    /// Both ends are inclusive.
    /// </summary>
    public int MinArgumentCount { get; }
    public int MaxArgumentCount { get; }

}
