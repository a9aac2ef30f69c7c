/*
 * Holds C++ method implementations that have no matching declaration in their class, keyed by
 * class name with an optional namespace, and later writes them back into the output.
 * StoreOrphanedMethod reads the orphan marker on a line, strips the class qualifier from the
 * header, extracts the body and files it under its key. SpliceAccessors takes a stored get or set
 * accessor back out when a not-found marker in the output names it. GetMethodMismatches writes the
 * entries of one key as commented blocks. AddBackOrphanedCode emits every remaining entry inside
 * regenerated namespace and class blocks and then empties the store. The store is static, so
 * entries persist across calls until AddBackOrphanedCode or ClearState empties it.
 */
using static CPlusToCSharpLogic.Language.CodeFix.ConvertExpressions;

namespace CPlusToCSharpLogic.Language.CodeFix;

public static class CodeFixMethods
{
    /// <summary>
    /// Text looked for in a line to find where orphan information begins; the text after it is the
    /// method name, optionally followed by ':' and a namespace.
    /// </summary>
    internal const string ORPHANED_CODE_MARKER = "Dorbevo Orphaned Method Implementation";
    /// <summary>
    /// Text looked for in a comment line; SpliceAccessors reads what follows it, past leading
    /// whitespace, as key, '-', accessor name.
    /// </summary>
    internal const string METHOD_NOT_FOUND_MARKER = "Dorbevo Method Implementation Not Found";

    public static void ClearState()
    {
        _methodImplementationNotFound.Clear();
    }

    /// <summary>
    /// True while any stored orphan still waits to be written back; HasPending below reports the
    /// same value.
    /// </summary>
    internal static bool HasMethodNotFoundError => _methodImplementationNotFound.Count > 0;

    /// <summary>
    /// These internal members are aliases that forward to ClearState, SpliceAccessors,
    /// StoreOrphanedMethod and AddBackOrphanedCode with their arguments unchanged.
    /// </summary>
    internal static void Reset() => ClearState();
    internal static bool HasPending => HasMethodNotFoundError;
    internal static bool TryMoveImplementation(ref string content, List<string> orphanSetContent, ref int lineNum, out bool replaceAccessorOrphan) => SpliceAccessors(ref content, orphanSetContent, ref lineNum, out replaceAccessorOrphan);
    internal static bool MoveImplementation(ref string content, ref string line, List<string> lines, int lineNum) => StoreOrphanedMethod(ref content, ref line, lines, lineNum);
    internal static void AppendPending(List<string> sb, ref int lineNum, HashSet<string> handledClassKeys) => AddBackOrphanedCode(sb, ref lineNum, handledClassKeys);

    public static IReadOnlyList<string> MethodImplementationNotFoundKeys
    {
        get
        {
            // Copies the keys into a new list, so the result stays as it was when read even after
            // entries are removed or the store is cleared.
            var results = new List<string>();

            foreach (var key in _methodImplementationNotFound.Keys)
            {
                results.Add(key);
            }

            return results;
        }
    }

    /// <summary>
    /// Appends every orphan stored under key to content. Each one is preceded by a line break and
    /// the comment markers for the not-found message, and consecutive orphans are separated by a
    /// blank line. Key must be present, because the dictionary indexer is used directly. Nothing is
    /// removed from the store.
    /// </summary>
    public static void GetMethodMismatches(ref string content, string key, string indent)
    {
        var firstOne = true;

        foreach (var item in _methodImplementationNotFound[key])
        {
            if (!firstOne)
                content += "\r\n";

            var markers = "";
            GetCommentMarkers(ref markers, CodeFixLogMessages.MethodDeclarationNotFound);
            content += "\r\n" + markers;

            item.AddBackMismatchedMethod(ref content, indent);

            firstOne = false;
        }
    }

    /// <summary>
    /// A property, standard method or constructor header counts as orphaned only when it has no
    /// code outside its braces and no method references outside braces for the current class name;
    /// any other header kind gives false.
    /// </summary>
    internal static bool IsOrphanedMethodHeader(LineKind headerType, string line)
    {
        if (line.ContainsCodeOutOfBraces())
            return false;

        switch (headerType)
        {
            case LineKind.DeclspecProperty:
            case LineKind.StandardMethodHeader:
            case LineKind.ConstructorMethodHeader:
                if (line.HasNoMethodReferencesOutsideBraces(CustomScope.Instance.CurrentClassName))
                {
                    if (ProgramOptions.DisplayCommentForOutdentMismatches)
                        GetCommentMarkers(CodeFixLogMessages.MethodDeclarationNotFound);

                    return true;
                }
                else
                {
                    return false;
                }
            default:
                break;
        }

        return false;
    }

    /// <summary>
    /// When the text after the marker splits at '-' into a stored key and the name of a stored
    /// orphan, that orphan's lines are inserted into orphanSetContent after lineNum. The orphan is
    /// then dropped from the store, its key too once the list is empty, and true is returned.
    /// Otherwise replaceAccessorOrphan is set and false returned. A line that doesn't start with a
    /// comment or lacks the marker returns false with nothing changed.
    /// </summary>
    internal static bool SpliceAccessors(ref string content, List<string> orphanSetContent, ref int lineNum, out bool replaceAccessorOrphan)
    {
        replaceAccessorOrphan = false;

        if (StringUtilities.StartsWithAt(content, 0, CommentUtilities.CommentStart, true, true) && content.Contains(METHOD_NOT_FOUND_MARKER))
        {
            // if the accessor is in the orphan dictionary, delete the dictionary entry and splice that method back in...
            var j = Token.IndexOf(content, METHOD_NOT_FOUND_MARKER);
            var indent2Name = content[(j + METHOD_NOT_FOUND_MARKER.Length)..];
            // whitespace2 receives the leading whitespace, which is written back after a comment
            // start below when no orphan is spliced.
            CommentUtilities.GetLeadingWhitespace(ref indent2Name, out var whitespace2);
            var separator = indent2Name.IndexOf('-');

            if (separator > -1)
            {
                var indent1 = indent2Name[..separator];
                var name1 = indent2Name[(separator + 1)..];

                // Once a separator is found, the marker and everything after it are cut from
                // content before the lookup, so they are gone whether or not a match follows.
                content = content[..j];

                if (_methodImplementationNotFound.ContainsKey(indent1))
                {
                    for (int i = 0; i < _methodImplementationNotFound[indent1].Count; i++)
                    {
                        if (_methodImplementationNotFound[indent1][i].MatchesAccessor(name1, orphanSetContent, ref lineNum))
                        {
                            // Removing inside the index loop is fine because the method returns
                            // right after.
                            _methodImplementationNotFound[indent1].RemoveAt(i);
                            if (_methodImplementationNotFound[indent1].Count == 0)
                                _methodImplementationNotFound.Remove(indent1);

                            return true;
                        }
                    }
                }
            }

            // Reached when the marker text has no '-', the key is unknown, or no stored orphan has
            // the accessor's name.
            replaceAccessorOrphan = true;

            if (whitespace2.Length > 0)
                content += " " + CommentUtilities.CommentStart + whitespace2;
        }

        return false;
    }

    /// <summary>
    /// Stores the body of the method whose header is in content and returns true. It returns false,
    /// storing nothing, when '.'+name is not in the header or no class name precedes it. The marker
    /// and the text after it are cut from line in both cases.
    /// </summary>
    internal static bool StoreOrphanedMethod(ref string content, ref string line, List<string> lines, int lineNum)
    {
        string methodName;
        string namespaceString;

        var markerIndex = Token.IndexOf(line, ORPHANED_CODE_MARKER);
        var markerText = line[(markerIndex + ORPHANED_CODE_MARKER.Length)..];
        var colonIndex = markerText.IndexOf(':');

        // Marker text "Run:N.M" gives method Run and namespace N.M; without a colon the whole
        // untrimmed text is the name and the namespace is empty.
        if (colonIndex > -1)
        {
            methodName = markerText[..colonIndex].Trim();
            namespaceString = markerText[(colonIndex + 1)..];
        }
        else
        {
            methodName = markerText;
            namespaceString = "";
        }

        if (markerIndex == 0)
            line = "";
        else
            line = line[..markerIndex];

        // The first pass leaves the C++ scope operator in the header ("N::Widget::Run"), so the
        // qualifier before the name is written with '.' here, as the search below reads it.
        var scopeIndex = Token.IndexOf(content, "::" + methodName);
        // scopeIndex > 0 keeps the backward read in range; a header that starts with "::name" gets
        // no qualifier rewrite.
        var qualifier = scopeIndex > 0 ? Identifiers.GetBackwardString(content, scopeIndex - 1) : "";
        if (qualifier.Length > 0)
            content = content[..(scopeIndex - qualifier.Length)] + qualifier.Replace("::", ".") + "." + content[(scopeIndex + 2)..];

        var dotIndex = Token.IndexOf(content, "." + methodName);
        if (dotIndex > -1)
        {
            var className = Identifiers.GetBackwardString(content, dotIndex - 1);
            if (className.Length > 0)
            {
                // For an accessor the header reads Class.Property.get. Stepping back one dot makes
                // the property the method name and the text before it the class. The orphan is
                // then filed under the class and found by SpliceAccessors through the property
                // name.
                if (className.IndexOf('.') > -1)
                {
                    if (methodName == "get" || methodName == "set")
                    {
                        dotIndex = content.LastIndexOf('.', dotIndex - 1);
                        className = Identifiers.GetBackwardString(content, dotIndex - 1);
                        methodName = Identifiers.GetForwardString(content, dotIndex + 1);
                    }
                }

                // The key joins the marker's namespace and the class with '.', so N and Widget
                // give "N.Widget"; AddBackOrphanedCode splits it again at the last dot.
                var key = (namespaceString.Length > 0 ? namespaceString + "." : "") + className;
                // Only the first Class.method occurrence loses its class prefix, leaving a plain
                // member header.
                content = StringUtilities.ReplaceFirst(content, className + "." + methodName, methodName, false, true);

                // A destructor header (name starting with '~') is replaced outright, keeping only
                // its indentation. It becomes "public void close()" or, if it began with virtual,
                // "public virtual void Dispose()". With neither option set it is kept.
                if (methodName.StartsWith('~'))
                {
                    if (DestructorOptions.ConvertToClose)
                    {
                        content = StringUtilities.GetIndentation(content) + Keywords.@public + " " + Keywords.@void + " close()";
                    }
                    else if (DestructorOptions.ConvertToDispose)
                    {
                        var isVirtual = StringUtilities.StartsWithAt(content, 0, Keywords.@virtual, true, true);
                        content = StringUtilities.GetIndentation(content) + Keywords.@public + " " + (isVirtual ? Keywords.@virtual + " " : "") + Keywords.@void + " Dispose()";
                    }
                }

                var methodContent = new List<string>();
                // ExtractMethodBody fills methodContent from content and the lines starting at
                // lineNum; that list becomes the orphan's content.
                MethodExtraction.ExtractMethodBody(ref content, lines, lineNum, methodContent);

                // TryAdd creates the list only for a new key, so several orphans of one class
                // share it in the order stored.
                _methodImplementationNotFound.TryAdd(key, new List<OrphanMethod>());
                _methodImplementationNotFound[key].Add(new OrphanMethod(methodName, methodContent));
                return true;
            }
        }

        return false;
    }

    /// <summary>
    /// Inserts every stored orphan after sb[lineNum], each key as a class wrapped in its
    /// namespaces, then clears the store. lineNum ends on the last inserted line so insertion can
    /// continue after it. For key "A.B.Widget" it inserts a blank line, "namespace A" and "{" at
    /// column 0, "namespace B" and "{" at GetTabs(1), then "public class Widget" and "{" one Tab
    /// deeper. The methods follow, then closing braces at the class indent, GetTabs(1) and column
    /// 0.
    /// </summary>
    internal static void AddBackOrphanedCode(List<string> sb, ref int lineNum, HashSet<string> handledClassKeys)
    {
        foreach (var classIndent in _methodImplementationNotFound.Keys)
        {
            string namespaceIndent;
            string className;
            var lastDot = classIndent.LastIndexOf('.');
            if (lastDot > -1)
            {
                namespaceIndent = classIndent[..lastDot].Trim();
                className = classIndent[(lastDot + 1)..];
            }
            else
            {
                namespaceIndent = "";
                className = classIndent;
            }

            // handledClassKeys receives the bare class name, not the namespace-qualified key.
            if (!handledClassKeys.Contains(className))
                handledClassKeys.Add(className);

            lineNum += 1;
            sb.Insert(lineNum, "");

            // namespaceIndents collects each level's closing brace as it opens; namespaceString
            // ends as the deepest namespace indent, on which the class indent is built.
            string[] namespaceIndents = null;
            var namespaceString = "";
            if (namespaceIndent.Length > 0)
            {
                var namespaces = namespaceIndent.Split('.', StringSplitOptions.None);
                namespaceIndents = new string[namespaces.Length];
                for (int i = 0; i < namespaces.Length; i++)
                {
                    string nsIndent;
                    if (i > 0)
                    {
                        nsIndent = StringUtilities.GetTabs(i);
                    }
                    else
                    {
                        nsIndent = "";
                    }
                    lineNum += 1;
                    sb.Insert(lineNum, nsIndent + "namespace " + namespaces[i].Trim());
                    lineNum += 1;
                    sb.Insert(lineNum, nsIndent + "{");
                    namespaceIndents[i] = nsIndent + "}";
                    namespaceString = nsIndent;
                }
            }

            var classNameIndentString = namespaceIndents != null ? namespaceString + Indentation.Tab : "";

            lineNum += 1;
            sb.Insert(lineNum, classNameIndentString + Keywords.@public + " " + Keywords.@class + " " + className);

            lineNum += 1;
            sb.Insert(lineNum, classNameIndentString + "{");
            foreach (var method in _methodImplementationNotFound[classIndent])
            {
                method.AddBackOrphanedCode(classNameIndentString, sb, ref lineNum);
            }
            lineNum += 1;
            sb.Insert(lineNum, classNameIndentString + "}");

            if (namespaceIndents != null)
            {
                // unwind namespace Indents in reverse order
                for (int j = namespaceIndents.Length - 1; j >= 0; j--)
                {
                    lineNum += 1;
                    sb.Insert(lineNum, namespaceIndents[j]);
                }
            }
        }

        // Clearing after the loop, not inside it, avoids changing the dictionary while its keys
        // are enumerated.
        _methodImplementationNotFound.Clear();
    }

    /// <summary>
    /// One stored method body: _name is the method, or the property name for an accessor, and
    /// _content holds its lines as extracted.
    /// </summary>
    private sealed class OrphanMethod
    {
        private readonly string _name;
        private readonly List<string> _content = new List<string>();

        public OrphanMethod(string accessorName, List<string> content)
        {
            _name = accessorName;
            _content = content;
        }

        public bool MatchesAccessor(string accessorName, List<string> orphanSetContent, ref int lineNum)
        {
            if (_name == accessorName)
            {
                // A body whose first line does not start with a space is shifted by one Tab;
                // _content[0] is read, so the body needs at least one line.
                var outdentMethod = !_content[0].StartsWith(' ');

                foreach (var line in _content)
                {
                    lineNum++;
                    orphanSetContent.Insert(lineNum, (outdentMethod ? Indentation.Tab : "") + line);
                }
                return true;
            }

            return false;
        }

        public void AddBackOrphanedCode(string indent, List<string> sb2, ref int lineNum)
        {
            var outdentMethod = !_content[0].StartsWith(' ');

            foreach (var line in _content)
            {
                lineNum++;
                sb2.Insert(lineNum, indent + (outdentMethod ? Indentation.Tab : "") + line);
            }
        }

        /// <summary>
        /// Every line gets indent plus one Tab, with no check of the body's own indentation.
        /// </summary>
        public void AddBackMismatchedMethod(ref string content, string indent)
        {
            foreach (var line in _content)
                content += "\r\n" + indent + Indentation.Tab + line;
        }
    }

    /// <summary>
    /// Key is "namespace.class" or just the class; each value keeps its orphans in the order
    /// stored.
    /// </summary>
    private static readonly Dictionary<string, List<OrphanMethod>> _methodImplementationNotFound = new Dictionary<string, List<OrphanMethod>>();
}
