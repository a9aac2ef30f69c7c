/*
 * Records which operator overloads a user-defined type declares and which replacement variables it
 * collects. CheckOperator sorts each operator declaration by its method name and sets the matching
 * flag, reporting arrow and unary dereference operators through isArrowCall. The collected
 * variable lines are written into a generated private initialization method by InsertResetMethod.
 */
namespace CPlusToCSharpLogic;

#nullable enable

internal sealed class UserCode : UserTypeInfo
{
    /// <summary>
    /// Adding a name twice keeps one copy; lookups trim the queried name, but
    /// AddReplacementVariable stores names untrimmed.
    /// </summary>
    private readonly HashSet<string> replacementVariables = [];
    internal bool HasNotOperator { get; private set; }
    internal bool HasDereferenceOperator { get; private set; }
    internal bool HasArrowOperator { get; private set; }
    internal bool HasCallOperator { get; private set; }
    internal bool HasAssignmentOperator { get; private set; }

    internal UserCode(string keyword, string name, TypeKind kind, TypeCategory info, List<BaseTypeInfo> templateArguments, IReadOnlyList<string> templates) :
        base(keyword, name, kind, templates, info, templateArguments)
    {
    }

    internal bool HasReplacementVariables =>
        replacementVariables.Count > 0;


    internal override void AddOperator(string declaration, out bool isArrowCall) => CheckOperator(declaration, out isArrowCall);

    internal bool IsReplacementVariable(string variableName) =>
        replacementVariables.Contains(variableName.Trim());

    internal void AddReplacementVariable(string variableName) =>
        replacementVariables.Add(variableName);

    /// <summary>
    /// Inserts, right after leftParenthesesIndex and in order, the method header, "{", one
    /// extra-indented line per variable in set enumeration order, "}" and a blank line; an empty
    /// set still yields an empty method.
    /// </summary>
    internal void InsertResetMethod(List<string> body, int leftParenthesesIndex, string indent)
    {
        int index = leftParenthesesIndex;
        index++;
        body.Insert(index, indent + "private void " + OutputConstants.InitializeMethodName + "()");
        index++;
        body.Insert(index, indent + "{");

        foreach (string replacementVariableName in replacementVariables)
        {
            index++;
            body.Insert(index, indent + OutputConstants.Indent + replacementVariableName);
        }

        index++;
        body.Insert(index, indent + "}");
        index++;
        body.Insert(index, "");
    }

    internal void CheckOperator(string declaration, out bool isArrowCall)
    {
        isArrowCall = false;

        string methodName = LineClassifier.GetMethodName(declaration);

        if (methodName == "operator ()")
        {
            HasCallOperator = true;
        }
        else if (methodName == "operator =")
        {
            HasAssignmentOperator = true;
        }
        else if (methodName == "operator !")
        {
            HasNotOperator = true;
        }
        else if (methodName == "operator ->")
        {
            HasArrowOperator = true;
            isArrowCall = true;
        }
        else if (methodName == "operator *")
        {
            // Only an empty parameter list counts as dereference, which tells unary operator*
            // apart from binary multiplication.
            int operatorIndex = TextEdit.IndexOfText(declaration, "operator *");
            int leftParenthesesIndex = declaration.IndexOf('(', operatorIndex);
            if (leftParenthesesIndex > -1 && Brackets.Inner(declaration, leftParenthesesIndex).Length == 0)
            {
                HasDereferenceOperator = true;
                isArrowCall = true;
            }
        }
    }
}
