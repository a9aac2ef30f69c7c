using System.Collections.Generic;
using CPlusToCSharpLogic.Custom;

namespace CPlusToCSharpLogic.Conversion.Scope.Qualifying;

/// <summary>
/// Matches a call in code against a constructor's declared parameters.
/// </summary>
internal static class SpecialQualifyingHelpers
{
    /// <summary>
    /// True when token stands at index as a whole word and is followed by an argument list whose
    /// argument count the parameters in objects can take. objectName is the called name,
    /// objectIndex its index and endIndex the index of the closing parenthesis. With
    /// hasMultipleDeclarations, only an exact count matches, since another declaration may take
    /// fewer arguments.
    /// </summary>
    public static bool TryFindObject(string code, string token, int index, out string objectName, out int objectIndex, out int endIndex, bool inExpression, CodeLine line, IReadOnlyList<ObjectDeclaration> objects, bool hasMultipleDeclarations)
    {
        objectName = "";
        objectIndex = -1;
        endIndex = -1;
        if (index < 0 || string.IsNullOrEmpty(token) || objects == null || index + token.Length > code.Length)
        {
            return false;
        }

        if (string.CompareOrdinal(code, index, token, 0, token.Length) != 0 || !SourceScan.IsWordAt(code, index, token.Length))
        {
            return false;
        }

        int openIndex = OperatorHelpers.FindArgumentsStart(code, index, token, out _);
        if (openIndex < 0)
        {
            return false;
        }

        int closeIndex = SourceScan.FindClosing(code, openIndex);
        if (closeIndex < 0)
        {
            return false;
        }

        int argumentCount = SourceScan.SplitTopLevel(code.Substring(openIndex + 1, closeIndex - openIndex - 1), ',', true).Count;
        if (argumentCount == 0 || argumentCount > objects.Count || (hasMultipleDeclarations && argumentCount != objects.Count))
        {
            return false;
        }

        objectName = token;
        objectIndex = index;
        endIndex = closeIndex;
        return true;
    }
}
