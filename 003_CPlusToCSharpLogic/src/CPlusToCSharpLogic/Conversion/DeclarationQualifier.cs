/*
 * Rewrites the argument list that follows an assignment, an initializer or a given token in
 * converted code, so each argument suits the declared objects held in Objs. Each public entry
 * point first asks SpecialQualifyingHelpers.TryFindObject to locate the target object for the
 * token. It then hands the object's name to QualifyCastArguments, which finds the parenthesized
 * arguments, passes them through CastHelpers.QualifyCastArguments and splices the result back into
 * the caller's code string. The flag set by SetMultipleDeclarations is passed on every lookup, so
 * it should be set before the qualify calls that depend on it.
 */
using CPlusToCSharpLogic.Conversion.Helpers;
using CPlusToCSharpLogic.Conversion.Scope.Qualifying;
using CPlusToCSharpLogic.Custom;
using static CPlusToCSharpLogic.Constants;

namespace CPlusToCSharpLogic.Conversion;

internal sealed class DeclarationQualifier
{
    public IReadOnlyList<ObjectDeclaration> Objs { get; }
    private readonly string _declaredTypeName;
    private bool _hasMultipleDeclarations;
    public bool IsMember { get; }
    public CodeLine Line { get; }

    /// <summary>
    /// The source line is wrapped in a CodeLine spanning startIndex to endIndex, and that CodeLine
    /// goes to every object lookup together with Objs.
    /// </summary>
    public DeclarationQualifier(string line, string declaredTypeName, bool isMember, int startIndex, int endIndex, IReadOnlyList<ObjectDeclaration> objs)
    {
        Objs = objs;
        Line = new CodeLine(line, bfixProc: false, true, bobjRef: false, startIndex, endIndex, bfixObj: false, bfixProcVerbose: false, bfixObjVerbose: false);
        IsMember = isMember;
        _declaredTypeName = declaredTypeName;
    }

    public void SetMultipleDeclarations()//Indicate that there is more than one declaration indicated in Objs.
    {
        _hasMultipleDeclarations = true;
    }

    public bool QualifyAssignment(ref string code, int index, bool inExpression)
    {
        if (SpecialQualifyingHelpers.TryFindObject(code, QualifyingTokens.Assignment, index, out string objectName,
            out int objectIndex, out int endIndex, inExpression, Line, Objs,
            _hasMultipleDeclarations))
        {
            return QualifyCastArguments(ref code, QualifyingTokens.Assignment, objectName, index, ref endIndex);
        }

        return false;
    }

    public bool QualifyInitializer(ref string code, int index, string typeName, bool inExpression)
    {
        // Initializers are qualified only when the caller's type name equals the declared type
        // name exactly; any other type returns false and leaves code untouched.
        if (_declaredTypeName == typeName)
        {
            if (SpecialQualifyingHelpers.TryFindObject(code, QualifyingTokens.Initializer, index, out string objectName,
            out int objectIndex, out int endIndex, inExpression, Line, Objs,
            _hasMultipleDeclarations))
            {
                return QualifyCastArguments(ref code, QualifyingTokens.Initializer, objectName, index, ref endIndex);
            }
        }

        return false;
    }

    public bool QualifyToken(ref string code, string token, int startIndex, bool inExpression)
    {
        // The search for the token starts at startIndex, and the index found is both the lookup
        // position and the anchor for finding the arguments.
        int tokenIndex = TextHelpers.IndexOfText(code, token, startIndex);

        if (SpecialQualifyingHelpers.TryFindObject(code, token, tokenIndex, out string objectName,
            out int objectIndex, out int endIndex, inExpression, Line, Objs,
            _hasMultipleDeclarations))
        {
            return QualifyCastArguments(ref code, token, objectName, tokenIndex,
                ref endIndex);
        }

        return false;
    }

    /// <summary>
    /// Returns false and leaves code unchanged when no argument start or no matching closing
    /// parenthesis is found; empty parentheses return true with nothing rewritten.
    /// </summary>
    private bool QualifyCastArguments(ref string code, string token, string objectName, int index, ref int endIndex)
    {
        int openIndex = OperatorHelpers.FindArgumentsStart(code, index, token, out string castType);

        if (openIndex == -1)
        {
            return false;
        }

        int closeIndex = ParenthesisHelpers.FindClosingParenthesis(code, openIndex);

        if (closeIndex == -1)
        {
            return false;
        }

        string arguments = ParenthesisHelpers.GetContentBetween(code, openIndex, closeIndex);

        if (arguments.Length > 0)
        {
            string qualifiedArguments = CastHelpers.QualifyCastArguments(arguments, Objs, objectName, castType);

            code = TextHelpers.ReplaceAt(code, openIndex + 1, closeIndex - openIndex - 1,
                qualifiedArguments);

            // The closing parenthesis is found again after the splice so endIndex can shift by the
            // change in length; for example, arguments "a, b" (4 characters) becoming "(int)a, b"
            // (9 characters) move the close, and endIndex, up by 5.
            int previousCloseIndex = closeIndex;
            closeIndex = ParenthesisHelpers.FindClosingParenthesis(code, openIndex);

            if (closeIndex < previousCloseIndex)
            {
                endIndex -= previousCloseIndex - closeIndex;
            }
            else if (closeIndex > previousCloseIndex)
            {
                endIndex += closeIndex - previousCloseIndex;
            }
        }

        return true;
    }

    // Names the type registry uses for a constructor entry.
    public CodeLine Declaration => Line;
    public bool IsPrivate => IsMember;
    public bool TryUpdateThisCall(ref string code, int index, bool inExpression) => QualifyAssignment(ref code, index, inExpression);
    public bool TryUpdateBaseCall(ref string code, int index, string typeName, bool inExpression) => QualifyInitializer(ref code, index, typeName, inExpression);
    public bool TryUpdateCreation(ref string code, string token, int startIndex, bool inExpression) => QualifyToken(ref code, token, startIndex, inExpression);
}

