/*
 * Tracks C++ members declared outside any class and turns them into C# Globals classes. The
 * source-info pass registers each free function or variable through Register, with its namespace
 * and argument range. QualifyGlobalMemberReferences then rewrites uses of those names to
 * Globals.name or Namespace.Globals.name. Member text is collected per namespace in builders
 * handed out by GetClassString and indented through IndentMemberLine. GetClasslessGlobalClass
 * wraps one builder, and AddClasslessGlobalClassesToCode emits all builders as partial classes and
 * clears them. AddGlobalClassReferences separately trims using lines and places the collected
 * using statements at the top.
 */
using System.Text;

namespace CPlusToCSharpLogic.Language.CodeFix;

public static class GlobalClassConversion
{
    /// <summary>
    /// Class name used for each generated global class and inserted into references by
    /// QualifyReferences.
    /// </summary>
    public const string DefaultGlobalClassName = "Globals";
    public const string DefaultConversionGlobalClassName = "ConversionGlobals";

    /// <summary>
    /// Empties only the member builders; registered free members stay until ClearClasslessClasses.
    /// </summary>
    public static void ClearState()
    {
        _globalClassMembers.Clear();
    }


    /// <summary>
    /// Registers a free member found by the source-info pass; the caller passes the largest
    /// argument count before the smallest.
    /// </summary>
    internal static void Register(string memberName, string namespaceString, bool isMethod, int maxArguments, int minArguments) => SaveClasslessClassNamespace(memberName, namespaceString, isMethod, minArguments, maxArguments);

    internal static void ClearClasslessClasses()
    {
        _classlessClassNamespaces.Clear();
    }

    internal static void SaveClasslessClassNamespace(string memberName, string namespaceString, bool isMethod, int minArguments, int maxArguments)
    {
        _classlessClassNamespaces.Add(new ClasslessClass(memberName, namespaceString, isMethod, minArguments, maxArguments));
    }

    public static IReadOnlyList<string> GlobalClassNamespaceKeys
    {
        get
        {
            var results = new List<string>();

            foreach (var key in _globalClassMembers.Keys)
            {
                results.Add(key);
            }

            return results;
        }
    }

    /// <summary>
    /// Returns each namespace's builder as a "public partial class Globals" block, separated by a
    /// blank line, and then clears the builders. It returns an empty string, leaving the builders
    /// untouched, when output goes to one file or nothing was collected.
    /// </summary>
    public static string AddClasslessGlobalClassesToCode()
    {
        if (Options.OutputOptions.OutputOnlyOneFile)
            return "";

        if (_globalClassMembers.Count > 0)
        {
            string content = "";
            foreach (var key in _globalClassMembers.Keys)
            {
                if (content.Length > 0)
                    content += "\r\n\r\n";

                content += GetClasslessGlobalClass(key, partialNotStatic: true);
            }

            _globalClassMembers.Clear();

            return content;
        }

        return "";
    }

    /// <summary>
    /// Hands out the builder for the current namespace, creating an empty one the first time, so
    /// all members of one namespace append to the same builder.
    /// </summary>
    internal static void GetClassString(ref StringBuilder classString)
    {
        var currentNamespace = CustomScope.Instance.CurrentNamespace;
        _globalClassMembers.TryAdd(currentNamespace, new StringBuilder());
        classString = _globalClassMembers[currentNamespace];
    }

    /// <summary>
    /// StringBuilder does not overload ==, so this compares references. It tells whether this exact
    /// builder is one of the stored Globals builders, not whether one with equal text exists.
    /// </summary>
    internal static bool NamespaceAlreadyExists(StringBuilder classString)
    {
        foreach (var key in _globalClassMembers.Keys)
        {
            if (_globalClassMembers[key] == classString)
                return true;
        }

        return false;
    }

    public static bool ContainsClasslessClassScopeDeclarations => _globalClassMembers.Count > 0;

    /// <summary>
    /// A line written to a Globals builder gets one more indent unit, because its members sit
    /// inside the generated class. Blank lines, and notes and directives at column 0, are kept
    /// as they are; a line for any other output is returned unchanged.
    /// </summary>
    internal static string IndentMemberLine(StringBuilder output, string line)
    {
        if (!NamespaceAlreadyExists(output) || string.IsNullOrWhiteSpace(line) || line.StartsWith("//", StringComparison.Ordinal) || line.StartsWith('#'))
            return line;

        return LineText.ReplaceIndentation(line, "", Layout.OutputLayout.Indent);
    }

    /// <summary>
    /// Applies every registered free member to content in registration order; currentMemberName is
    /// the member being converted, and its own name is never rewritten.
    /// </summary>
    internal static void QualifyGlobalMemberReferences(ref string content, string currentMemberName)
    {
        foreach (var item in _classlessClassNamespaces)
        {
            item.QualifyReferences(ref content, currentMemberName);
        }
    }

    /// <summary>
    /// With partialNotStatic, "public partial class" is used instead of "public static class". For
    /// namespace N the result is "namespace N", "{", the class header and "{" one Tab in, the
    /// members, then the closing braces. An empty namespace gives the bare class, and an unknown
    /// one gives an empty string.
    /// </summary>
    public static string GetClasslessGlobalClass(string namespaceString, bool partialNotStatic)
    {
        if (!_globalClassMembers.ContainsKey(namespaceString))
            return "";

        var accessModifier = (partialNotStatic ? "public partial class " : "public static class ");

        if (namespaceString.Length > 0)
        {
            return "namespace " + namespaceString + "\r\n{\r\n" + Indentation.Tab + accessModifier + DefaultGlobalClassName + "\r\n" + Indentation.Tab + "{\r\n" + _globalClassMembers[namespaceString].ToString() + "\r\n" + Indentation.Tab + "}\r\n}";
        }

        return accessModifier + DefaultGlobalClassName + "\r\n{\r\n" + _globalClassMembers[namespaceString].ToString() + "\r\n}";
    }

    /// <summary>
    /// Runs each non-empty line that doesn't start with a comment through
    /// RemoveUnneededUsingStatements and joins the lines with CRLF. It then puts one "using X;"
    /// line for each unique using the tracker collected, plus a blank line, at the start.
    /// </summary>
    public static StringBuilder AddGlobalClassReferences(string content)
    {
        var inputTracker = new UsingNamespaceTracker();

        var lines = StringUtilities.SplitContentIntoLines(content);
        var sb = new StringBuilder();

        for (int i = 0; i < lines.Count; i++)
        {
            var currentLine = lines[i];

            if (currentLine.Length > 0)
            {
                if (!StringUtilities.StartsWithAt(currentLine, 0, CommentUtilities.CommentStart, true, true))
                    inputTracker.RemoveUnneededUsingStatements(ref currentLine);
            }

            if (i > 0)
                sb.Append("\r\n" + currentLine);
            else
                sb.Append(currentLine);
        }

        var usings = "";
        foreach (var item in inputTracker.UniqueUsings)
        {
            var usingStatement = "using " + item + ";";
            usings += usingStatement + "\r\n";
        }

        if (usings.Length > 0)
            sb.Insert(0, usings + "\r\n");

        return sb;
    }

    /// <summary>
    /// True when name is a free function or variable of the global namespace registered by the
    /// source-info pass, so "::name" refers to a member of the generated Globals class.
    /// </summary>
    internal static bool IsGlobalNamespaceMember(string name)
    {
        foreach (var item in _classlessClassNamespaces)
        {
            if (item.IsGlobalNamespaceMember(name))
                return true;
        }

        return false;
    }

    /// <summary>
    /// True when the source-info pass registered a free function name in namespace ns (dots or
    /// "::" between parts), in "std" or in the global namespace, taking argCount arguments.
    /// </summary>
    internal static bool IsFunctionDefined(string name, string ns, int argCount)
    {
        var wanted = (ns ?? "").Replace("::", ".");
        foreach (var item in _classlessClassNamespaces)
        {
            if (item.IsFunction(name, argCount, out var itemNamespace) && (itemNamespace == wanted || itemNamespace.Length == 0 || itemNamespace == "std"))
                return true;
        }

        return false;
    }

    /// <summary>
    /// Free members in registration order; a plain list, so a name registered twice has two entries
    /// and both are applied.
    /// </summary>
    private static readonly List<ClasslessClass> _classlessClassNamespaces = new List<ClasslessClass>();
    /// <summary>
    /// Maps a namespace, as CurrentNamespace gives it, to the member text of its Globals class.
    /// </summary>
    private static readonly Dictionary<string, StringBuilder> _globalClassMembers = new Dictionary<string, StringBuilder>();

    private sealed class ClasslessClass
    {
        private readonly string _name;
        private readonly string _namespaceString;
        private readonly bool _isMethod;
        private readonly int _minArguments;
        private readonly int _maxArguments;

        public bool IsGlobalNamespaceMember(string name) => _name == name && _namespaceString.Length == 0;

        public bool IsFunction(string name, int argCount, out string namespaceString)
        {
            // The namespace is returned in dot form even when the name does not match.
            namespaceString = _namespaceString.Replace("::", ".");
            return _isMethod && _name == name && argCount >= _minArguments && argCount <= _maxArguments;
        }

        public ClasslessClass(string name, string namespaceString, bool isMethod, int minArguments, int maxArguments)
        {
            _name = name;
            _namespaceString = namespaceString;
            _isMethod = isMethod;
            _minArguments = minArguments;
            _maxArguments = maxArguments;
        }

        /// <summary>
        /// Rewrites each whole-word occurrence of this member's name so it points at the generated
        /// class. A qualified use must name this member's namespace or a trailing part of it, and
        /// its "qualifier::" is replaced with "Namespace.Globals.". An unqualified use gets
        /// "Globals." or "Namespace.Globals." prepended, except when the code is outside any class
        /// in the member's own namespace.
        /// </summary>
        public void QualifyReferences(ref string content, string currentMemberName)
        {
            if (_name == currentMemberName)
                return;

            // A variable whose name is also a registered reference type is left alone.
            if (!_isMethod && TypeRegistry.Instance.ContainsReferenceType(_name))
                return;

            var inGlobalScope = CustomScope.Instance.GetEnclosingClassName().Length == 0 && _namespaceString == CustomScope.Instance.CurrentNamespace;
            var index = -1;

            while ((index = StringUtilities.IndexOfWholeWord(content, _name, index + 1, true)) > -1)
            {
                if (AppCore.conversionCanceled)
                    return;

                var qualified = Identifiers.IsScopeQualified(content, index);
                var qualifierStart = -1;

                if (qualified)
                {
                    // A scope-qualified use of a global-namespace member is not rewritten here.
                    if (_namespaceString.Length == 0)
                        continue;

                    var qualifier = ScopeResolution.GetQualifier(content, index);
                    var cppNamespace = _namespaceString.Replace(".", "::");
                    // With namespace A.B, the qualifier "A::B" or one that ends it, such as "B",
                    // is accepted; any other qualifier is skipped.
                    if (qualifier != cppNamespace && !StringUtilities.EndsWithAt(cppNamespace, cppNamespace.Length - 1, qualifier, false, true))
                        continue;

                    qualifierStart = Token.LastIndexOf(content, qualifier, index - 1);
                    // If the qualifier can't be found before the name, the rest of content is left
                    // unprocessed.
                    if (qualifierStart == -1)
                        return;

                    // A qualifier that directly follows "namespace " is a namespace declaration
                    // and is skipped.
                    if (StringUtilities.EndsWithAt(content, qualifierStart - 1, CppKeywords.Namespace + " ", false, true))
                        continue;
                }
                else if (StringUtilities.EndsWithAt(content, index - 1, CppKeywords.Namespace + " ", false, true)
                    || (!_isMethod && currentMemberName.Length > 0 && (index == 0 || string.IsNullOrWhiteSpace(content.Substring(0, index)))))
                {
                    // Skips a name right after "namespace ", and, for a variable while a member is
                    // being converted, an occurrence preceded only by whitespace.
                    continue;
                }

                var matches = false;
                if (_isMethod)
                {
                    // For a call the argument count must fall within the registered range. "f()"
                    // matches only when the minimum is 0, and "f(a, g(b, c))" counts two arguments
                    // because the split ignores commas inside brackets. A name not followed by '('
                    // always matches.
                    if (StringUtilities.GetNextNonWhitespaceChar(content, index + _name.Length) == '(')
                    {
                        var openParen = content.IndexOf('(', index + _name.Length);
                        var arguments = Parentheses.GetContents(content, openParen);
                        if (arguments.Length == 0)
                        {
                            if (_minArguments == 0)
                                matches = true;
                        }
                        else
                        {
                            var argumentList = StringUtilities.SplitOutsideBrackets(arguments, ',', false);
                            if (argumentList.Count <= _maxArguments && argumentList.Count >= _minArguments)
                                matches = true;
                        }
                    }
                    else
                    {
                        matches = true;
                    }
                }
                else
                {
                    matches = true;
                }

                if (!matches)
                    continue;

                if (qualified)
                {
                    // With namespace N, "N::f(1)" becomes "N.Globals.f(1)". index then moves 1 + 7
                    // + 2 = 10 past qualifierStart onto 'f', so the next search starts after it.
                    content = Token.ReplaceKeyword(content, qualifierStart, index - qualifierStart, _namespaceString + "." + DefaultGlobalClassName + ".");
                    index = qualifierStart + _namespaceString.Length + DefaultGlobalClassName.Length + 2;
                }
                else if (!inGlobalScope)
                {
                    if (_namespaceString.Length == 0)
                    {
                        // In the global namespace "f(1)" becomes "Globals.f(1)", and index moves 8
                        // characters so it stays on the name.
                        content = content.Insert(index, DefaultGlobalClassName + ".");
                        index += DefaultGlobalClassName.Length + 1;
                    }
                    else
                    {
                        content = content.Insert(index, _namespaceString + "." + DefaultGlobalClassName + ".");
                        index += _namespaceString.Length + DefaultGlobalClassName.Length + 2;
                    }
                }
            }
        }
    }
}
