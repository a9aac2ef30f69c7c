using System.Collections.Generic;
using CPlusToCSharpLogic.Custom;

namespace CPlusToCSharpLogic.Conversion.Helpers;

/// <summary>
/// Qualifies the arguments of a constructor call for the types of the parameters they are
/// passed to.
/// </summary>
internal static class CastHelpers
{
    /// <summary>
    /// Each argument is qualified by the ValueQualifier of the parameter at its position (0
    /// becomes null for a pointer, a double literal gets F for a float, ...). Arguments beyond the
    /// parameters, the called name itself and, for a generic construction (castType not empty),
    /// parameters of no primitive kind (possibly type parameters) are left as written.
    /// </summary>
    public static string QualifyCastArguments(string arguments, IReadOnlyList<ObjectDeclaration> objects, string objectName, string castType)
    {
        List<string> parts = SourceScan.SplitTopLevel(arguments, ',', true);
        bool changed = false;
        for (int i = 0; i < parts.Count && i < objects.Count; i++)
        {
            ObjectDeclaration parameter = objects[i];
            if (castType.Length > 0 && parameter.Qualifier.Kind == PrimitiveType.None && parameter.ArrayDesignation.Length == 0)
            {
                continue;
            }

            string argument = parts[i].Trim();
            if (argument.Length == 0 || argument == objectName || OperatorHelpers.IsExcludedOperand(argument))
            {
                continue;
            }

            if (parameter.Qualifier.QualifyValue(ref argument, false))
            {
                // The argument keeps the spacing that surrounded it.
                string leading = parts[i].Substring(0, parts[i].Length - parts[i].TrimStart().Length);
                string trailing = parts[i].Substring(parts[i].TrimEnd().Length);
                parts[i] = leading + argument + trailing;
                changed = true;
            }
        }

        return changed ? string.Join(",", parts) : arguments;
    }
}
