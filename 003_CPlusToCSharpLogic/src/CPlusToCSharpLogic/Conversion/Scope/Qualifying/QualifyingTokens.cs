namespace CPlusToCSharpLogic.Conversion.Scope.Qualifying;

/// <summary>
/// The words whose argument lists a constructor entry qualifies: a call of another constructor
/// of the same class ("this(...)") and a base-class constructor call ("base(...)").
/// </summary>
internal static class QualifyingTokens
{
    public const string Assignment = "this";
    public const string Initializer = "base";
}
