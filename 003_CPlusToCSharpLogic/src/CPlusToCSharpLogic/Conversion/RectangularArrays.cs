/*
 * Collects the rectangular-array factory methods the converted code needs and emits them as one
 * static helper class. Register records one method per distinct element type, generic flag and
 * rank, and marks the helper class as required through HelperClassRegistry; Reset clears the
 * records between runs. ClassCode writes a header comment, the class declaration and each recorded
 * method's code. That code comes from the nested ArrayMethod, which builds a method taking one
 * size per dimension and allocates each level of a jagged array in nested loops. For element types
 * not known to be structs, it also fills the innermost level with newly constructed objects.
 * Method names come from GetMethodName, so call sites and the emitted class agree as long as both
 * use it.
 */
using CPlusToCSharpLogic.Custom;
using static CPlusToCSharpLogic.Constants;

namespace CPlusToCSharpLogic.Conversion;

internal static class RectangularArrays
{
    public static void Reset()
    {
        _methods.Clear();
    }

    public static void Register(string typeName, string genericParameters, IReadOnlyList<string> dimensions)
    {
        HelperClassRegistry.Require(HelperClass.RectangularArrays);

        // The key joins the type name, "Generic" when generic parameters are present, and the
        // rank, so "Point" with three dimensions gives "Point3". TryAdd keeps the first entry for
        // a key, so repeated registrations add nothing, and only the number of dimensions is used,
        // not their contents.
        string key = typeName + (genericParameters.Length > 0 ? "Generic" : "") + dimensions.Count.ToString();

        _methods.TryAdd(key, new ArrayMethod(typeName, genericParameters, dimensions.Count));
    }

    public static string ClassName { get { return "RectangularArrays"; } }//No T.

    public static string FileName { get { return "HelperRectangularArrays" + FileSettings.SourceExtension; } }

    /// <summary>
    /// Scope separators become dots, the name is split on dots and each part is capitalized between
    /// the fixed "Rectangular" prefix and "Array" suffix, so "ns::Point" yields "Rectangular"
    /// followed by the capitalized "ns" and "Point" and then "Array".
    /// </summary>
    public static string GetMethodName(string typeName)
    {
        typeName = typeName.Replace("::", ".");

        List<string> parts = StringHelpers.Split(typeName, '.');

        string methodName = "Rectangular";

        for (int index = 0; index < parts.Count; index++)
        {
            methodName += StringHelpers.Capitalize(parts[index]);
        }

        methodName += "Array";

        return methodName;
    }

    private static string Header
    {
        get
        {
            return CommentSyntax.LineComment + " ----------------------------------------------------------------------------------------" + "\r\n" +
                CommentSyntax.LineComment + " Copyright © " + CopyrightInfo.CopyrightYearRange(AppCore._currentProductEnum) + " LorriVik Inc." + "\r\n" +
                CommentSyntax.LineComment + " This class can be used by anyone provided that the copyright notice remains intact." + "\r\n" +
                CommentSyntax.LineComment + "" + "\r\n" +
                CommentSyntax.LineComment + " This class includes methods to convert C++ rectangular arrays (jagged arrays" + "\r\n" +
                CommentSyntax.LineComment + " with inner arrays of the same length)." + "\r\n" +
                CommentSyntax.LineComment + " ----------------------------------------------------------------------------------------";
        }
    }

    public static string ClassCode
    {
        get
        {
            // With nothing registered the property returns an empty string, so no helper class
            // text is produced.
            if (_methods.Count > 0)
            {
                string code = "";

                code += Header;

                code += "\r\n" + "internal static class " + ClassName + "\r\n" + Open_Brace;

                bool hasPrevious = false;

                foreach (string key in _methods.Keys)
                {
                    // A blank line separates consecutive methods, but none is put before the
                    // first.
                    if (hasPrevious)
                    {
                        code += "\r\n";
                    }
                    else
                    {
                        hasPrevious = true;
                    }

                    code += "\r\n" + _methods[key].GetCode();
                }

                code += "\r\n" + Close_Brace;

                return code;
            }

            return "";//Control how much is added.
        }
    }

    /// <summary>
    /// Shared by every caller and keyed as built in Register; entries stay until Reset clears them.
    /// </summary>
    private static readonly Dictionary<string, ArrayMethod> _methods = new();
    private sealed class ArrayMethod
    {
        private readonly string _typeName;
        private readonly string _genericParameters;
        private readonly int _rank;
        private readonly bool _isValueType;

        public ArrayMethod(string typeName, string genericParameters, int rank)
        {
            _typeName = typeName;
            _genericParameters = genericParameters;
            _rank = rank;

            // If there is STL indicated, then don't yet know if the type is a struct or class - reassigned upon
            // conversion.
            _isValueType = genericParameters.Length == 0 && STLHelpers.IsStructType(typeName);
        }

        public string GetCode()
        {
            // A generic element type gets a fixed "<T>" suffix on both the element type and the
            // method name, whatever generic parameters were recorded.
            string genericSuffix = _genericParameters.Length > 0 ? "<T>" : "";
            string elementType = _typeName.Replace("::", ".") + genericSuffix;
            string arrayType = elementType + StringHelpers.Repeat(_rank, "[]");

            // The signature is the element type plus one "[]" per rank, the GetMethodName name and
            // parameters size1 through sizeN; for rank 2 of Point the return type is Point[][] and
            // the parameters are (int size1, int size2).
            string code = "\tpublic static " + arrayType;
            code += " " + RectangularArrays.GetMethodName(_typeName) + genericSuffix + Open_Parenthesis;

            for (int dimension = 1; dimension <= _rank; dimension++)
            {
                if (dimension > 1)
                {
                    code += ", ";
                }

                code += "int size" + dimension.ToString();
            }

            code += Close_Parenthesis;

            code += "\r\n\t" + Open_Brace;

            string arrayName = "newArray";
            string indent = "";

            // Each level adds one tab of indentation for the first two dimensions and two tabs
            // after that, because from the third level on each loop sits inside an extra if block.
            for (int dimension = 1; dimension <= _rank; dimension++)
            {
                if (dimension == 1 || dimension == 2)
                {
                    indent += "\t";
                }
                else
                {
                    indent += StringHelpers.Repeat(2, "\t");
                }

                string indexName = "array" + dimension.ToString();
                string sizeName = "size" + dimension.ToString();

                if (dimension == 1)
                {
                    code += "\r\n\t\t" + arrayType + " " + arrayName;
                }
                else
                {
                    string indexers = "";

                    for (int outer = 1; outer < dimension; outer++)
                    {
                        indexers += "[" + "array" + outer.ToString() + "]";
                    }

                    code += "\r\n" + indent + "\t" + arrayName + indexers;
                }

                // Each level is allocated with its own size and as many trailing "[]" as levels
                // remain below it; for rank 3 the lines read "new T[size1][][]", then "new
                // T[size2][]", then "new T[size3]".
                code += " = new " + elementType + "[" + sizeName + "]" + StringHelpers.Repeat(_rank - dimension, "[]") + Statement_Terminator;

                if (dimension < _rank)
                {
                    string innerIndent;

                    if (dimension + 1 > 2)
                    {
                        innerIndent = indent + "\t" + "\t";
                    }
                    else
                    {
                        innerIndent = indent + "\t";
                    }

                    string nextSizeName = "size" + (dimension + 1).ToString();

                    // From the second level on, the loop over the current level is wrapped in a
                    // test that the next size is greater than -1, which adds the extra brace level
                    // the indent steps account for.
                    if (dimension + 1 > 2)
                    {
                        code += "\r\n" + indent + "\t" + "if (" + nextSizeName + " > -1)";
                        code += "\r\n" + indent + "\t" + Open_Brace;
                    }

                    code += "\r\n" + innerIndent + "for (int " + indexName + " = 0; " + indexName + " < " + sizeName + "; " + indexName + Increment_Operator + ")";
                    code += "\r\n" + innerIndent + Open_Brace;
                }
                else if (!_isValueType)
                {
                    // At the innermost level, elements of a type not known to be a struct each get
                    // a constructed instance in one more loop; value-type elements keep the
                    // defaults C# arrays already hold.
                    string loopIndent = indent + "\t";

                    code += "\r\n" + loopIndent + "for (int " + indexName + " = 0; " + indexName + " < " + sizeName + "; " + indexName + Increment_Operator + ")";
                    code += "\r\n" + loopIndent + Open_Brace;

                    string elementIndexers = "";

                    for (int level = 1; level <= dimension; level++)
                    {
                        elementIndexers += "[" + "array" + level.ToString() + "]";
                    }

                    code += "\r\n" + loopIndent + "\t" + arrayName + elementIndexers;

                    code += " = new " + elementType + "()" + Statement_Terminator;

                    code += "\r\n" + loopIndent + Close_Brace;
                }
            }

            // Closing braces are written from the deepest level outward, undoing the indent steps
            // in reverse so each brace lines up with the loop or if block it closes; for rank 2
            // this leaves a single brace closing the loop over array1.
            for (int dimension = _rank; dimension > 1; dimension--)
            {
                if (dimension == 2)
                {
                    if (indent.Length >= "\t".Length)
                    {
                        indent = indent.Substring("\t".Length);
                    }
                }
                else if (indent.Length >= "\t".Length * 2)
                {
                    indent = indent.Substring("\t".Length * 2);
                }

                string innerIndent;

                if (dimension > 2)
                {
                    innerIndent = indent + "\t" + "\t";
                }
                else
                {
                    innerIndent = indent + "\t";
                }

                code += "\r\n" + innerIndent + Close_Brace;

                if (dimension > 2)
                {
                    code += "\r\n" + indent + "\t" + Close_Brace;
                }
            }

            code += "\r\n";

            // The return statement goes at method-body indentation after a blank line, below all
            // the closed loops.
            code += "\r\n" + "\t" + "\t" + Statement_Keyword_Return + " " + arrayName + Statement_Terminator;

            code += "\r\n\t" + Close_Brace;

            return code;
        }
    }
}
