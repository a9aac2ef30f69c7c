namespace CPlusToCSharpLogic.Custom;

/// <summary>
/// Which character ends an operand read by OperatorHelpers besides the usual terminators; None
/// adds no extra stop.
/// </summary>
internal enum LastChar
{
    None
}
