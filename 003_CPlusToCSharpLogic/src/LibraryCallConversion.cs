
/// <summary>
/// Rewrites single C++ source lines in place for the target language chosen by the Target flags. The
/// list-type and string-conversion tables are static, so they are shared by every caller.
/// </summary>
public static class LibraryCallConversion
{
    /// <summary>
    /// Holds one string-member rewrite: a member name on a class with a fixed argument count, and
    /// the type whose access form replaces each matching call. Apply does the rewriting for one
    /// line. The constructor can also register chained conversions into the static
    /// _stringConversions list. Each of those is built with the same string type.
    /// </summary>
    private sealed class StringMemberConversion
    {
        /// <summary>
        /// Class the member is looked up on. It is used both for declaration matching in Apply and
        /// for the custom-replacement lookup in the constructor. An empty name disables that
        /// lookup.
        /// </summary>
        private readonly string _className;
        /// <summary>
        /// Target string type name. It is passed on unchanged to every chained conversion, so a
        /// whole chain rewrites to the same type.
        /// </summary>
        private readonly string _stringType;
        /// <summary>
        /// Member description searched for in a line. Apply matches against its Name, and the
        /// constructor reads its MaxArgumentCount for the replacement lookup.
        /// </summary>
        private readonly CodeLine _member;
        /// <summary>
        /// Type descriptor handed to MemberTypeObject.ConvertAccess for each matched call. It is
        /// built once here and reused for every match in every line.
        /// </summary>
        private readonly MemberTypeObject _replacementType;

        /// <summary>
        /// memberName, className and argumentCount identify the call to match. followReplacement
        /// decides whether CustomReplacements is asked for a replacement of that member, which can
        /// register more conversions.
        /// </summary>
        public StringMemberConversion(string memberName, string className, bool followReplacement, int argumentCount, string stringType)
        {
            _className = className;
            _stringType = stringType;
            // argumentCount is passed as both the minimum and the maximum, so only calls with
            // exactly that many arguments are described. The lookup below reads it back through
            // MaxArgumentCount.
            _member = new CodeLine(memberName, true, false, false, argumentCount, argumentCount, false, followReplacement, false);

            // The replacement type carries only the string type name. Its category is
            // ClassicUserDefinedType, and the remaining flags are false with empty extra strings.
            _replacementType = new MemberTypeObject(_stringType, false, false, TypeCategory.ClassicUserDefinedType, false, "", "");

            // Registering happens from inside the constructor, straight into the static
            // _stringConversions list. This only runs while AddStringConversions is building the
            // list, never while ConvertStringMembers is iterating over it.
            if (followReplacement && _className.Length > 0)
            {
                MemberReplacement replacement;
                // The lookup is keyed by class, argument count and member name. A null result ends
                // the chain at this conversion, and nothing extra is registered.
                replacement = CustomReplacements.FindMemberReplacement(_className, _member.MaxArgumentCount, _member.Name);
                if (replacement is not null)
                {
                    int replacementArgCount;
                    // The chained conversion's argument count is the number of top-level
                    // comma-separated parts of the replacement arguments. For example, "a, f(b,
                    // c)" gives 2 because the comma inside brackets is not split on. An empty
                    // string gives 0.
                    if (replacement.ReplacementArguments.Length == 0)
                    {
                        replacementArgCount = 0;
                    }
                    else
                    {
                        replacementArgCount = LineText.SplitOutsideBrackets(replacement.ReplacementArguments, ',', false).Count;
                    }

                    // The new object is added to _stringConversions from inside this constructor,
                    // before the conversion being built is itself added by AddStringConversions.
                    // So chained entries appear earlier in the list and run first in
                    // ConvertStringMembers.
                    if (replacement.KeepClass)
                    {
                        // The "VelreRaPostfix" suffix is appended to the replacement member name.
                        // The chained rule therefore matches the renamed member and does not match
                        // the original name again.
                        _stringConversions.Add(new StringMemberConversion(replacement._replacementMember + "VelreRaPostfix", _className, false, replacementArgCount, _stringType));
                    }
                    else
                    {
                        // With KeepClass false, the chained conversion moves to TargetClass with
                        // followReplacement true. Its own constructor repeats the lookup, so a
                        // chain across classes registers one entry per step until a lookup returns
                        // null, a KeepClass replacement is reached, or the class name is empty.
                        _stringConversions.Add(new StringMemberConversion(replacement._replacementMember + "VelreRaPostfix", replacement.TargetClass, true, replacementArgCount, _stringType));
                    }
                }
            }
        }

        /// <summary>
        /// Rewrites every occurrence of the member that DeclarationFinder accepts as a call on this
        /// conversion's class. The line is changed in place, and later searches run on the already
        /// rewritten text. primaryListType and option are passed straight through to
        /// FindSuffixedDeclaration.
        /// </summary>
        public void Apply(ref string line, string primaryListType, bool option)
        {
            // Starting at -1 makes the first search begin at index 0. After each hit the next
            // search begins one past it, so a match is never found twice at the same position.
            int begin = -1;
            while ((begin = LineText.IndexOfCode(line, _member.Name, begin + 1, true)) > -1)
            {
                // CancelRequested is checked on each pass so a long-running conversion can be abandoned
                // part-way. The line keeps any rewrites already made.
                if (AppCore.CancelRequested)
                {
                    return;
                }
                string declaration;
                int start, end;
                string arguments;
                // Only a successful match yields start and end, the span ConvertAccess rewrites.
                // Occurrences that FindSuffixedDeclaration rejects are left unchanged, and the
                // scan moves on.
                if (DeclarationFinder.FindSuffixedDeclaration(line, _member.Name, begin, VariableScope.Global, _className, 0, null, out declaration, out start, out end, out arguments, false, primaryListType, _member, option, CodeOrigin.UserCode, null, false, false, false, false))
                {
                    // start and end are passed by ref, so ConvertAccess sees and may adjust the
                    // exact span found above. The loop then resumes from begin + 1 on the changed
                    // line.
                    MemberTypeObject.ConvertAccess(_replacementType, ref line, ref start, ref end, true, false);
                }
            }
        }
    }

    /// <summary>
    /// Alignment parsed from a std::format spec in ConvertFormatString. '&lt;' and '&gt;' map to
    /// the first two values, and DefaultAligned means no align option. Center alignment ('^') is
    /// rejected rather than given a value here.
    /// </summary>
    private enum Alignment
    {
        LeftAligned,
        RightAligned,
        DefaultAligned
    }

    /// <summary>
    /// Type names that ConvertConstructorCalls scans for as constructor calls. It is filled once in the static
    /// constructor with the STL names from CollectionTypes, the target string type, and target-specific
    /// exception and utility types.
    /// </summary>
    private static readonly System.Collections.Generic.List<string> _listTypes = new System.Collections.Generic.List<string>();
    /// <summary>
    /// Ordered list of string-member rewrites applied by ConvertStringMembers. It is filled by
    /// AddStringConversions and by the StringMemberConversion constructors, and emptied only by
    /// RebuildStringConversions.
    /// </summary>
    private static readonly System.Collections.Generic.List<StringMemberConversion> _stringConversions = new System.Collections.Generic.List<StringMemberConversion>();
    /// <summary>
    /// Memory-management names that ConvertMemoryFunctions reports as having no equivalent when
    /// they are still called on a line. This covers a line that does not start with free or hfree.
    /// Any "std::" prefix is stripped first. malloc and calloc are listed too, so calls left
    /// unconverted are reported.
    /// </summary>
    private static readonly System.Collections.Generic.IReadOnlyList<string> _memoryFunctions = new System.Collections.Generic.List<string>{"alloca", "brk", "calloc", "farcalloc", "farmalloc", "halloc", "heapcheck", "heapcheckfree", "heapchecknode", "heapfillfree", "heapwalk", "malloc", "memccpy", "memchr", "memcmp", "memcpy", "memcpy_s", "memicmp", "memmove", "memset", "peek", "peekb", "poke", "pokeb", "realloc", "swab", "wmemchr", "wmemcmp", "wmemcpy", "wmemmove", "wmemset"};
    /// <summary>
    /// The only two functions that ConvertMemoryFunctions turns into a "new T()" expression, and
    /// only when their argument is a plain sizeof of an identifier.
    /// </summary>
    private static readonly System.Collections.Generic.IReadOnlyList<string> _allocFunctions = new System.Collections.Generic.List<string>{"malloc", "calloc"};

    /// <summary>
    /// The order here matters. AddStringConversions needs the string type from TypeInference, and
    /// _listTypes gets the target string type after the STL names.
    /// </summary>
    static LibraryCallConversion()
    {
        AddStringConversions();
        CollectionTypes.AddCSharpNames(_listTypes);
        // The target string name is scanned like any other constructor type.
        // ConvertConstructorCalls compares against the same name to apply its (count, char)
        // argument swap.
        string value = TypeInference.ToCSharpName(PrimitiveType.String);
        _listTypes.Add(value);
        // The Java and C# branches add the exception and helper types whose C++ constructor-call
        // form still needs a "new" keyword inserted by ConvertConstructorCalls. Python adds none.
        if (Target.TargetLanguageIsJava)
        {
            _listTypes.Add("RuntimeException");
            _listTypes.Add("IllegalArgumentException");
            _listTypes.Add("ArrayIndexOutOfBoundsException");
        }
        else if (Target.TargetLanguageIsCSharp)
        {
            _listTypes.Add("System.Exception");
            _listTypes.Add("System.ArgumentException");
            _listTypes.Add("System.OverflowException");
            _listTypes.Add("System.IndexOutOfRangeException");
            _listTypes.Add("System.Numerics.Complex");
            _listTypes.Add("System.Tuple");
            _listTypes.Add("System.CharEnumerator");
        }
    }

    /// <summary>
    /// Discards every registered string conversion and builds the list again. This re-reads the
    /// current string type name from TypeInference and the current CustomReplacements. The static
    /// constructor read these only once.
    /// </summary>
    public static void RebuildStringConversions()
    {
        _stringConversions.Clear();
        AddStringConversions();
    }

    /// <summary>
    /// Registers the base std::string conversions. All four pass followReplacement false, so their
    /// constructors register no chained entries. substr appears twice, once for the one-argument
    /// form and once for the two-argument form.
    /// </summary>
    private static void AddStringConversions()
    {
        // The string type name is read once and shared by all four entries.
        string argType = TypeInference.ToCSharpName(PrimitiveType.String);
        _stringConversions.Add(new StringMemberConversion("erase", "std::string", false, 2, argType));
        _stringConversions.Add(new StringMemberConversion("insert", "std::string", false, 2, argType));
        _stringConversions.Add(new StringMemberConversion("substr", "std::string", false, 1, argType));
        _stringConversions.Add(new StringMemberConversion("substr", "std::string", false, 2, argType));
    }

    /// <summary>
    /// Reads the current type name once per line, then applies each conversion in list order. Every
    /// Apply call sees the line as changed by the ones before it.
    /// </summary>
    public static void ConvertStringMembers(ref string line, bool option)
    {
        string primaryListType = CustomScope.Current.GetCurrentTypeName();
        foreach (StringMemberConversion item in _stringConversions)
        {
            item.Apply(ref line, primaryListType, option);
        }
    }

    /// <summary>
    /// Expands a scanf-style call at the start of line into helper read calls inserted into lines
    /// after lineIndex. Each conversion gets a read into a temporary, a null check and an
    /// assignment to the destination. line itself is not modified. On success lineIndex points at
    /// the last inserted line and true is returned. Rejected calls return false with any inserted
    /// lines removed.
    /// </summary>
    public static bool ConvertScanf(ref string line, string functionName, System.Collections.Generic.List<string> lines, ref int lineIndex)
    {
        if (!LineText.MatchesAt(line, 0, functionName + "(", true, true))
        {
            return false;
        }
        int nameEnd;
        // The line starts with functionName followed by "(", so the first '(' is the call's own
        // parenthesis.
        nameEnd = line.IndexOf('(');
        // A second call of the same function after the opening parenthesis, as in a nested call,
        // makes the line too complex for this expansion, and it is left unchanged.
        if (LineText.IndexOfWord(line, functionName + "(", nameEnd, true) != -1)
        {
            return false;
        }
        string arguments;
        // The text between the call's parentheses. An empty call such as "scanf()" stops here.
        arguments = Brackets.Inner(line, nameEnd);
        if (arguments.Length == 0)
        {
            return false;
        }

        System.Collections.Generic.List<string> args;
        // Arguments are split only at top-level commas, so a comma inside brackets stays inside
        // its argument.
        args = LineText.SplitOutsideBrackets(arguments, ',', false);
        // A format string with no destination arguments has nothing to assign, so the call is not
        // expanded.
        if (args.Count == 1)
        {
            return false;
        }
        // The format must be a string literal. A variable or macro format cannot be parsed here.
        if (!LineText.MatchesAt(args[0], 0, "\"", true, true))
        {
            return false;
        }
        // Scansets ('['), "%n" and "%p" have no matching helper form, so their presence rejects
        // the whole call before anything is inserted.
        if (args[0].IndexOf('[') != -1 || TextEdit.IndexOfText(args[0], "%n") != -1 || TextEdit.IndexOfText(args[0], "%p") != -1)
        {
            return false;
        }
        string firstArg = args[0].Trim();
        // Strips the surrounding quotes. For example, "\"x=%d\"" becomes x=%d.
        string args0Inner = firstArg.Substring(1, firstArg.Length - 2);

        // Counts the conversions that assign a value. The count also indexes args, so the first
        // assigning specifier reads args[1], the second args[2], and so on. Suppressed ("*")
        // specifiers do not advance it.
        int argument = 0;
        // Remembers the caller's line position. A later rejection can then remove exactly the
        // lines this call inserted and put lineIndex back.
        int firstLineIndex = lineIndex;
        // Every inserted line gets the same leading whitespace as the scanf line.
        string indent = LineText.Indentation(line);
        // A format with no '%' has no conversions, so there is nothing to read.
        if (args0Inner.IndexOf('%') == -1)
        {
            return false;
        }

        // i marks where the literal text before the next '%' begins. After each specifier it is
        // moved just past the conversion letter.
        int i = 0;
        int percentStart;
        while ((percentStart = args0Inner.IndexOf('%', i)) > -1)
        {
            if (AppCore.CancelRequested)
            {
                return false;
            }
            // A "%%" literal is not a conversion, so the scan jumps to the next '%'. If there is
            // none, the call is rejected and the lines inserted for earlier specifiers go again.
            if (args0Inner[percentStart + 1] == '%')
            {
                percentStart = args0Inner.IndexOf('%', percentStart + 2);
                if (percentStart == -1)
                {
                    lines.RemoveRange(firstLineIndex + 1, lineIndex - firstLineIndex);
                    lineIndex = firstLineIndex;
                    return false;
                }
            }
            string prefix;
            // Literal text before the '%' becomes a prefix string the helper must match. With no
            // preceding text, the Null marker stands in.
            if (percentStart == i)
            {
                prefix = Keywords.Null; // first character is '%'
            }
            else
            {
                // The literal text between the previous specifier and this '%' is quoted for the
                // helper. For example, "x=%d" gives the prefix "\"x=\"", and an embedded "%%" is
                // reduced to a single '%'.
                prefix = '"' + args0Inner.Substring(i, percentStart - i) + '"';
                prefix = prefix.Replace("%%", "%");
            }
            // i now sits on the '%' itself. The scanning below moves it forward one character at a
            // time.
            i = percentStart;
            
            string fieldWidth = "";
            int j;
            // Collects the decimal field width that follows '%'. For "%12d" this gives "12", with
            // i left on the last digit.
            for (j = i + 1; j < args0Inner.Length; j++)
            {
                if (char.IsDigit(args0Inner[j]))
                {
                    fieldWidth += args0Inner[j];
                    i = j;
                }
                else
                {
                    break;
                }
            }
            if (fieldWidth.Length == 0)
            {
                fieldWidth = "-1"; // no field-width present
            }

            bool isSuppressed;
            string arg;
            // A '*' right after the width marks a suppressed conversion. The value is read but
            // consumes no destination argument.
            if (args0Inner[i + 1] == '*')
            {
                isSuppressed = true;
                ++i;
                arg = "";
            }
            else
            {
                isSuppressed = false;
                ++argument;
                // The destination is the next argument with any leading '&' removed. For example,
                // "&count" becomes count.
                arg = args[argument].Trim().TrimStart('&', ' ');
            }

            // Skip past the size modifier.
            if (args0Inner[i + 1] == 'h') // "hh" and "h" size modifiers
            {
                ++i;
                if (args0Inner[i + 1] == 'h')
                {
                    ++i;
                }
            }
            else if (args0Inner[i + 1] == 'l') // "ll" and "l" size modifiers
            {
                ++i;
                if (args0Inner[i + 1] == 'l')
                {
                    ++i;
                }
            }
            else if (args0Inner[i + 1] == 'j') // "j" size modifier
            {
                ++i;
            }
            else if (args0Inner[i + 1] == 'z') // "z" size modifier
            {
                ++i;
            }
            else if (args0Inner[i + 1] == 't') // "t" size modifier
            {
                ++i;
            }
            else if (args0Inner[i + 1] == 'L') // "L" size modifier
            {
                ++i;
            }

            // Moves i onto the conversion letter.
            ++i;
            char conversionSpecifier;
            conversionSpecifier = args0Inner[i];
            // Every accepted letter gets the same treatment. The value is read as text, and the
            // destination's inferred type, not the letter, picks the conversion.
            switch (conversionSpecifier)
            {
            case 'c':
            case 'A':
            case 'E':
            case 'F':
            case 'G':
            case 'O':
            case 'X':
            case 'a':
            case 'd':
            case 'e':
            case 'f':
            case 'g':
            case 'i':
            case 'o':
            case 's':
            case 'u':
            case 'x':
                if (conversionSpecifier == 'c' && fieldWidth == "-1") // A character reads exactly one character unless a field-width is given
                {
                    fieldWidth = "1";
                }
                // Helper method name per target. Java gets lower camel case, C# gets Pascal case,
                // and any other target gets an empty name.
                string scanfMethod;
                if (Target.TargetLanguageIsJava)
                {
                    scanfMethod = "scanfRead";
                }
                else if (Target.TargetLanguageIsCSharp)
                {
                    scanfMethod = "ScanfRead";
                }
                else
                {
                    scanfMethod = "";
                }
                if (isSuppressed) // This is "%*" in the format-string that causes the argument not to be assigned.
                {
                    // A suppressed conversion inserts one read call whose result is discarded. The
                    // prefix and width still go to the helper so the input is consumed the same
                    // way.
                    lineIndex = lineIndex + 1;
                    // The width-bearing form is used whenever a width exists, even when the prefix
                    // is the Null marker.
                    if (fieldWidth != "-1")
                    {
                        // Width form. For example, "%*3d" with no preceding text calls the helper
                        // with the Null marker and 3.
                        lines.Insert(lineIndex, indent + HelperClasses.ConsoleInputClassName + "." + scanfMethod + "(" + prefix + ", " + fieldWidth + ");");
                    }
                    else if (prefix != Keywords.Null)
                    {
                        lines.Insert(lineIndex, indent + HelperClasses.ConsoleInputClassName + "." + scanfMethod + "(" + prefix + ");");
                    }
                    else
                    {
                        lines.Insert(lineIndex, indent + HelperClasses.ConsoleInputClassName + "." + scanfMethod + "();");
                    }
                }
                else
                {
                    string value;
                    // The read result goes into a temporary named by
                    // OutputConstants.ParamsVariableName, declared with the target string type.
                    value = OutputConstants.ParamsVariableName;

                    string typeName;
                    typeName = TypeInference.ToCSharpName(PrimitiveType.String);
                    lineIndex = lineIndex + 1;
                    // The three call forms pass the prefix and width, only the prefix, or nothing,
                    // in that order of preference. This matches the suppressed branch.
                    if (fieldWidth != "-1")
                    {
                        lines.Insert(lineIndex, indent + typeName + ' ' + value + " = " + HelperClasses.ConsoleInputClassName + "." + scanfMethod + "(" + prefix + ", " + fieldWidth + ");");
                    }
                    else if (prefix != Keywords.Null)
                    {
                        lines.Insert(lineIndex, indent + typeName + ' ' + value + " = " + HelperClasses.ConsoleInputClassName + "." + scanfMethod + "(" + prefix + ");");
                    }
                    else
                    {
                        lines.Insert(lineIndex, indent + typeName + ' ' + value + " = " + HelperClasses.ConsoleInputClassName + "." + scanfMethod + "();");
                    }

                    lineIndex = lineIndex + 1;
                    // The assignment below is guarded so that a read returning the Null marker
                    // leaves the destination unchanged. That assignment is indented one level
                    // deeper than the check.
                    lines.Insert(lineIndex, indent + "if (" + value + " != " + Keywords.Null + ")");
                    PrimitiveType typeEnum;
                    // The destination's type is inferred from its name alone. This decides between
                    // a character extraction, a parse call and a plain string assignment.
                    typeEnum = TypeInference.InferVariableType(arg);
                    lineIndex = lineIndex + 1;
                    // A char destination takes the first character of the read text: charAt(0) in
                    // Java, an indexer in C#.
                    if (typeEnum == PrimitiveType.Char)
                    {
                        if (Target.TargetLanguageIsJava)
                        {
                            lines.Insert(lineIndex, indent + OutputConstants.Indent + arg + " = " + value + ".charAt(0);");
                        }
                        else if (Target.TargetLanguageIsCSharp)
                        {
                            lines.Insert(lineIndex, indent + OutputConstants.Indent + arg + " = " + value + "[0];");
                        }
                    }
                    else
                    {
                        string convertMethod;
                        convertMethod = "";
                        // None and String assign the text directly. Every other inferred type goes
                        // through the parse method from StatementFinisher. For example, an int
                        // destination gets "n = <parse>(<temp>);".
                        switch (typeEnum)
                        {
                        case PrimitiveType.None:
                        case PrimitiveType.String:
                            break;
                        default:
                            convertMethod = StatementFinisher.GetParseMethod(typeEnum);
                            break;
                        }
                        // An empty parse-method name falls back to direct assignment, the same as
                        // an unknown type.
                        if (convertMethod.Length > 0)
                        {
                            lines.Insert(lineIndex, indent + OutputConstants.Indent + arg + " = " + convertMethod + "(" + value + ");");
                        }
                        else
                        {
                            lines.Insert(lineIndex, indent + OutputConstants.Indent + arg + " = " + value + ";");
                        }
                    }
                }
                // Steps past the conversion letter so the next search for '%' starts after this
                // specifier.
                ++i;
                break;

            default:
                // Any other conversion letter rejects the call. Lines already inserted for earlier
                // specifiers are taken out of the list again.
                lines.RemoveRange(firstLineIndex + 1, lineIndex - firstLineIndex);
                lineIndex = firstLineIndex;
                return false;
            }
        }

        // All specifiers were expanded. The inserted lines remain in lines, and lineIndex points
        // at the last one.
        return true;
    }

    /// <summary>
    /// Rewrites a call at the start of the line with exactly one argument into an assignment of one
    /// console line to that argument. For example, C# gets "buf = Console.ReadLine();", Java reads
    /// through a new Scanner, and Python uses input(). The result is true for any one-argument
    /// call, while the rewrite itself depends on the target flag.
    /// </summary>
    public static bool ConvertGets(ref string line, string functionName)
    {
        bool result = false;
        if (LineText.MatchesAt(line, 0, functionName, true, true))
        {
            // The name's word position is the start of the range replaced below. The '(' search
            // begins there, outside strings and comments.
            int nameStart = LineText.IndexOfWord(line, functionName, 0, true);
            int start = LineText.IndexOfCode(line, '(', nameStart);
            // An unbalanced call yields -1 and leaves the line and result unchanged.
            int end = Brackets.FindClosing(line, start);
            if (end > -1)
            {
                string inner = Brackets.Inner(line, start, end);
                if (inner.Length > 0)
                {
                    System.Collections.Generic.List<string> originalParams = LineText.SplitOutsideBrackets(inner, ',', false);
                    if (originalParams.Count == 1)
                    {
                        if (Target.TargetLanguageIsJava)
                        {
                            // The replaced range runs from the name through the closing ')', so a
                            // trailing ';' and anything after it stay in place.
                            line = TextEdit.ReplaceRange(line, nameStart, 1 + end - nameStart, originalParams[0].Trim() + " = new Scanner(System.in).nextLine()");
                        }
                        else if (Target.TargetLanguageIsCSharp)
                        {
                            line = TextEdit.ReplaceRange(line, nameStart, 1 + end - nameStart, originalParams[0].Trim() + " = Console.ReadLine()");
                        }
                        else if (Target.TargetLanguageIsPython)
                        {
                            line = TextEdit.ReplaceRange(line, nameStart, 1 + end - nameStart, originalParams[0].Trim() + " = input()");
                        }
                        result = true;
                    }
                }
            }
        }
        return result;
    }

    /// <summary>
    /// Same rewrite as ConvertGets, applied to a different function name supplied by the caller.
    /// </summary>
    public static bool ConvertCgets(ref string line, string functionName)
    {
        bool result = false;
        if (LineText.MatchesAt(line, 0, functionName, true, true))
        {
            int nameStart = LineText.IndexOfWord(line, functionName, 0, true);
            int start = LineText.IndexOfCode(line, '(', nameStart);
            int end = Brackets.FindClosing(line, start);
            if (end > -1)
            {
                string inner = Brackets.Inner(line, start, end);
                if (inner.Length > 0)
                {
                    // As in ConvertGets, only a one-argument call is rewritten. Any other arity
                    // leaves the line unchanged and returns false.
                    System.Collections.Generic.List<string> originalParams = LineText.SplitOutsideBrackets(inner, ',', false);
                    if (originalParams.Count == 1)
                    {
                        if (Target.TargetLanguageIsJava)
                        {
                            line = TextEdit.ReplaceRange(line, nameStart, 1 + end - nameStart, originalParams[0].Trim() + " = new Scanner(System.in).nextLine()");
                        }
                        else if (Target.TargetLanguageIsCSharp)
                        {
                            line = TextEdit.ReplaceRange(line, nameStart, 1 + end - nameStart, originalParams[0].Trim() + " = Console.ReadLine()");
                        }
                        else if (Target.TargetLanguageIsPython)
                        {
                            line = TextEdit.ReplaceRange(line, nameStart, 1 + end - nameStart, originalParams[0].Trim() + " = input()");
                        }
                        result = true;
                    }
                }
            }
        }
        return result;
    }

    /// <summary>
    /// For every call of functionName with exactly three top-level arguments, drops the third
    /// argument. For example, "f(a, b, ctx)" becomes "f(a, b)". The kept arguments are trimmed and
    /// rejoined with ", ". Calls with other arities are skipped.
    /// </summary>
    public static void RemoveContextArgument(ref string line, string functionName)
    {
        int begin = -1;
        // After a rewrite the name's position is unchanged, so searching from begin + 1 continues
        // past the same call on the shortened line.
        while ((begin = LineText.IndexOfWord(line, functionName, begin + 1, true)) > -1)
        {
            if (AppCore.CancelRequested)
            {
                return;
            }
            if (LineText.NextNonSpaceChar(line, begin + functionName.Length) == '(')
            {
                // The '(' searched from begin is the one checked above, because NextNonSpaceChar found it
                // right after the name.
                int parenPos = line.IndexOf('(', begin);
                int end = Brackets.FindClosing(line, parenPos);
                if (end > -1)
                {
                    string inner = Brackets.Inner(line, parenPos, end);
                    if (inner.Length > 0)
                    {
                        System.Collections.Generic.List<string> originalParams = LineText.SplitOutsideBrackets(inner, ',', false);
                        // Only the three-argument form is touched. A two-argument call already has
                        // the wanted shape and is left alone.
                        if (originalParams.Count == 3)
                        {
                            string result = "(";

                            int i;
                            for (i = 0; i < 2; i++)
                            {
                                if (i > 0)
                                {
                                    result += ", ";
                                }
                                result += originalParams[i].Trim();
                            }
                            result += ")";

                            // The range covers the parentheses themselves, which are rebuilt in
                            // result.
                            line = TextEdit.ReplaceRange(line, parenPos, 1 + end - parenPos, result);
                        }
                    }
                }
            }
        }
    }

    /// <summary>
    /// Runs the C string-copy and concatenation rewrites on one line in a fixed order: copy,
    /// bounded copy, duplicate, concatenate. It then hands the line to StandardLibraryConversion.
    /// Unqualified names are tried only when IsStdNameImported reports the std names as imported,
    /// while the "std::" forms are always tried.
    /// </summary>
    public static void ConvertCStringFunctions(ref string line)
    {
        // The import check is done once per line and reused for every unqualified name below and
        // by StandardLibraryConversion.
        bool usageDirective = LineClassifier.IsStdNameImported("");

        if (usageDirective)
        {
            ConvertStrcpy(ref line, "strcpy");
            ConvertStrcpy(ref line, "strcpy_s");
            ConvertStrcpy(ref line, "wcscpy");
            ConvertStrcpy(ref line, "wcscpy_s");
            ConvertStrcpy(ref line, "_tcscpy");
            ConvertStrcpy(ref line, "_tcscpy_s");
            ConvertStrcpy(ref line, "_mbscpy");
            ConvertStrcpy(ref line, "_mbscpy_s");
        }
        // The qualified forms run after the unqualified ones. Each ConvertStrcpy call only acts
        // when its own name starts the line, so at most one of these matches.
        ConvertStrcpy(ref line, "std::strcpy");
        ConvertStrcpy(ref line, "std::strcpy_s");
        ConvertStrcpy(ref line, "std::wcscpy");
        ConvertStrcpy(ref line, "std::wcscpy_s");
        ConvertStrcpy(ref line, "std::_tcscpy");
        ConvertStrcpy(ref line, "std::_tcscpy_s");
        ConvertStrcpy(ref line, "std::_mbscpy");
        ConvertStrcpy(ref line, "std::_mbscpy_s");
        // The strncpy and strdup rewrites are skipped when IsFunctionDefined reports that name as already
        // handled for "std" with that argument count.
        if (!UserDefinitions.IsFunctionDefined("strncpy", "std", 3))
        {
            if (usageDirective)
            {
                ConvertStrncpy(ref line, "strncpy");
            }
            ConvertStrncpy(ref line, "std::strncpy");
        }
        if (!UserDefinitions.IsFunctionDefined("strncpy_s", "std", 3))
        {
            if (usageDirective)
            {
                ConvertStrncpy(ref line, "strncpy_s");
            }
            ConvertStrncpy(ref line, "std::strncpy_s");
        }
        if (!UserDefinitions.IsFunctionDefined("strdup", "std", 1))
        {
            if (usageDirective)
            {
                ConvertStrdup(ref line, "strdup");
            }
            ConvertStrdup(ref line, "std::strdup");
        }
        if (usageDirective)
        {
            ConvertStrcat(ref line, "strcat");
            ConvertStrcat(ref line, "wcscat");
            ConvertStrcat(ref line, "strcat_s");
            ConvertStrcat(ref line, "wcsncat_s");
        }
        ConvertStrcat(ref line, "std::strcat");
        ConvertStrcat(ref line, "std::wcscat");
        ConvertStrcat(ref line, "std::strcat_s");
        ConvertStrcat(ref line, "std::wcsncat_s");


        // Further string rewrites for this line happen in StandardLibraryConversion, after the calls above have
        // already become assignments.
        StandardLibraryConversion.ConvertCharacterAndStringFunctions(ref line, usageDirective);
    }

    /// <summary>
    /// Scans the line for every type name in _listTypes that is used as a constructor call, with
    /// '(' or '&lt;...&gt;(' after it. Vector calls with size, iterator-range or fill arguments
    /// become target-specific expressions, and a string (count, char) call has its arguments
    /// swapped. The rest get a "new" keyword inserted before the type. Each rewrite changes the
    /// line in place, and the scan continues on the changed text.
    /// </summary>
    public static void ConvertConstructorCalls(ref string line)
    {
        // Without '(' or '<' no constructor call can appear, so the scan over all types is
        // skipped.
        if (line.IndexOf('(') == -1 && line.IndexOf('<') == -1)
        {
            return;
        }
        // Unqualified begin/end forms in iterator-range arguments are recognised only when std
        // names are imported.
        bool usageDirective = LineClassifier.IsStdNameImported("");

        foreach (string listType in _listTypes)
        {
            int from = -1;
            while ((from = LineText.IndexOfCode(line, listType, from + 1, true)) > -1)
            {
                if (AppCore.CancelRequested)
                {
                    return;
                }
                int typeStart;
                // For a scope-qualified occurrence, typeStart moves back to the word before the
                // qualifier. Later insertions and replacements then start at the qualified name's
                // first word.
                if (Identifiers.IsScopeQualified(line, from, out typeStart))
                {
                    string before;
                    before = Identifiers.WordBefore(line, typeStart - 1);
                    typeStart = TextEdit.LastIndexOfWord(line, before, typeStart);
                }
                else
                {
                    typeStart = from;
                }

                int afterIndex;
                afterIndex = from + listType.Length;
                // The type name ends the line, so neither '(' nor '<' can follow. The rest of this
                // type's search is abandoned, and the next type is tried.
                if (afterIndex == line.Length)
                {
                    break;
                }

                // A type just after '<' is a template argument, such as the inner name in
                // "List<List<int>>". It is not a constructor call.
                if (typeStart > 0 && LineText.PreviousNonSpaceChar(line, typeStart - 1) == '<')
                {
                    continue;
                }

                char charAfter;
                charAfter = LineText.NextNonSpaceChar(line, afterIndex);
                if (charAfter == '(' || charAfter == '<')
                {
                    bool isTemplate;
                    isTemplate = (charAfter == '<');

                    bool wantNewKeyword;
                    // Defaults to inserting "new". Branches that replace the whole call with an
                    // expression that is not a constructor, such as a helper call or a Python
                    // list, clear it.
                    wantNewKeyword = true;

                    if (isTemplate)
                    {
                        int fromTemplIn;
                        fromTemplIn = line.IndexOf('<', afterIndex);
                        int templInEnd;
                        templInEnd = Brackets.FindClosingAngle(line, fromTemplIn);
                        // A template must close and be followed by '(' to be a call. For example,
                        // "List<int> v;" is skipped.
                        if (templInEnd == -1 || templInEnd + 1 == line.Length || LineText.NextNonSpaceChar(line, templInEnd + 1) != '(')
                        {
                            continue;
                        }
                        string afterTemplIn;
                        // The template argument list including its angle brackets, such as
                        // "<int>". GetFirstArgument reads the element type from it.
                        afterTemplIn = line.Substring(fromTemplIn, 1 + templInEnd - fromTemplIn);
                        if (LineText.NextNonSpaceChar(line, templInEnd + 1) == '(')
                        {
                            int fromParen;
                            fromParen = line.IndexOf('(', templInEnd + 1);
                            int end;
                            end = Brackets.FindClosing(line, fromParen);
                            // Only the vector type gets argument rewrites. Other template types
                            // fall through to the new-keyword step unchanged.
                            if (end > -1 && listType == CollectionTypes.CSharpName(StlContainerKind.STLVector))
                            {
                                string inner;
                                inner = Brackets.Inner(line, fromParen, end);
                                if (inner.Length > 0)
                                {
                                    System.Collections.Generic.List<string> originalParams;
                                    originalParams = LineText.SplitOutsideBrackets(inner, ',', false);
                                    if (originalParams.Count == 1)
                                    {
                                        string lhsTypeName;
                                        string prefixData;
                                        string suffixData;
                                        // A single argument that is a plain numeric variable, with
                                        // empty prefix and suffix data, is treated as the vector's
                                        // size.
                                        if (TypeInference.TryGetVariableType(originalParams[0].Trim(), out lhsTypeName, out prefixData, out suffixData, false, false) && prefixData.Length == 0 && suffixData.Length == 0 && TypeInference.IsNumeric(lhsTypeName))
                                        {
                                            string arrayType;
                                            arrayType = GenericArgumentHelpers.GetFirstArgument(afterTemplIn);

                                            string listSize;
                                            listSize = originalParams[0].Trim();
                                            if (Target.TargetLanguageIsCSharp)
                                            {
                                                string result;
                                                // C# example: "List<int>(n)" becomes "List<int>(new
                                                // int[n])", and the step below turns it into "new
                                                // List<int>(new int[n])".
                                                result = "new " + arrayType + "[" + listSize + "]";
                                                line = TextEdit.ReplaceRange(line, fromParen + 1, end - fromParen - 1, result);
                                            }
                                            else if (Target.TargetLanguageIsJava)
                                            {
                                                string result;
                                                // Java wraps a sized array in Arrays.asList, so the
                                                // list starts with n elements.
                                                result = "Arrays.asList(new " + arrayType + "[" + listSize + "])";
                                                line = TextEdit.ReplaceRange(line, fromParen + 1, end - fromParen - 1, result);
                                            }
                                            else if (Target.TargetLanguageIsPython)
                                            {
                                                // Python replaces the whole call, from the type name
                                                // through ')', with a list comprehension. For
                                                // example, an int vector of size n becomes "[0 for _
                                                // in range(n)]". An element type that is itself a
                                                // template fills with None.
                                                wantNewKeyword = false;
                                                PrimitiveType enumVal;
                                                if (arrayType.EndsWith('>'))
                                                {
                                                    enumVal = PrimitiveType.None;
                                                }
                                                else
                                                {
                                                    enumVal = TypeInference.ParseTypeName(arrayType);
                                                }
                                                string initValue;
                                                if (TypeInference.IsNumeric(enumVal))
                                                {
                                                    initValue = "0";
                                                }
                                                else if (enumVal == PrimitiveType.Boolean)
                                                {
                                                    initValue = "False";
                                                }
                                                else if (enumVal == PrimitiveType.Char)
                                                {
                                                    initValue = "'\\0'";
                                                }
                                                else
                                                {
                                                    initValue = "None";
                                                }
                                                string result;
                                                result = '[' + initValue + " for _ in range(" + listSize + ")]";
                                                line = TextEdit.ReplaceRange(line, from, 1 + end - from, result);
                                                // A "new " left before the replaced text, as from
                                                // C++ heap allocation, is removed because the result
                                                // is a plain Python list.
                                                if (LineText.MatchesBefore(line, from - 1, "new ", false, true))
                                                {
                                                    int keywordStart;
                                                    keywordStart = TextEdit.LastIndexOfWord(line, "new ", from);
                                                    line = line.Remove(keywordStart, "new ".Length);
                                                }
                                            }
                                        }
                                    }
                                    else if (originalParams.Count == 2)
                                    {
                                        // Two arguments are read as an iterator pair over one
                                        // container or array. If neither argument matches a known
                                        // begin/end form, they are read as a (count, value) fill.
                                        string firstParam;
                                        firstParam = originalParams[0].Trim();
                                        string secondParam;
                                        secondParam = originalParams[1].Trim();
                                        if (TextEdit.EndsWithCode(firstParam, ".begin()") || TextEdit.EndsWithCode(firstParam, ".cbegin()")) // is list
                                        {
                                            int iDot;
                                            iDot = firstParam.LastIndexOf('.');
                                            string list;
                                            // The container is the text before the last '.'. For
                                            // example, "v.begin()" gives "v".
                                            list = firstParam.Substring(0, iDot);
                                            if (TextEdit.EndsWithCode(secondParam, ".end()") || TextEdit.EndsWithCode(secondParam, ".cend()")) // copy whole list
                                            {
                                                int iDot2;
                                                iDot2 = secondParam.LastIndexOf('.');
                                                string list2;
                                                list2 = secondParam.Substring(0, iDot2);
                                                // The copy is converted only when both iterators
                                                // name the same list. A mismatched pair is left as
                                                // written and still gets "new".
                                                if (list == list2) 
                                                {
                                                    // Python copies the list with a full slice. The
                                                    // other targets pass the list itself to the list
                                                    // constructor. For example, "List<int>(v.begin(),
                                                    // v.end())" becomes "new List<int>(v)".
                                                    if (Target.TargetLanguageIsPython) // copy whole list
                                                    {
                                                        wantNewKeyword = false;
                                                        line = TextEdit.ReplaceRange(line, from, 1 + end - from, list + "[:]");
                                                    }
                                                    else
                                                    {
                                                        line = TextEdit.ReplaceRange(line, fromParen + 1, end - fromParen - 1, list);
                                                    }
                                                }
                                            }
                                            else if (TextEdit.StartsWithCode(secondParam, list + ".begin()") || TextEdit.StartsWithCode(secondParam, list + ".cbegin()")) // iterator-range (partial-list) constructor
                                            {
                                                int dotBraceEnd;
                                                // For a second argument "v.begin() + 3", dotBraceEnd
                                                // is the ')' of "begin()". The count after '+'
                                                // becomes the end position: "v.GetRange(0, 3)" in
                                                // C#, "v.subList(0, 3)" in Java, "v[:3]" in Python.
                                                dotBraceEnd = secondParam.IndexOf(')', list.Length);
                                                if (dotBraceEnd < secondParam.Length - 1)
                                                {
                                                    string afterDot;
                                                    afterDot = secondParam.Substring(dotBraceEnd + 1).TrimStart();
                                                    if (afterDot.StartsWith('+'))
                                                    {
                                                        string endPos;
                                                        endPos = afterDot.TrimStart('+', ' ');
                                                        if (Target.TargetLanguageIsJava)
                                                        {
                                                            line = TextEdit.ReplaceRange(line, fromParen + 1, end - fromParen - 1, list + ".subList(0, " + endPos + ")");
                                                        }
                                                        else if (Target.TargetLanguageIsCSharp)
                                                        {
                                                            line = TextEdit.ReplaceRange(line, fromParen + 1, end - fromParen - 1, list + ".GetRange(0, " + endPos + ")");
                                                        }
                                                        else if (Target.TargetLanguageIsPython)
                                                        {
                                                            wantNewKeyword = false;
                                                            line = TextEdit.ReplaceRange(line, from, 1 + end - from, list + "[:" + endPos + "]");
                                                        }
                                                    }
                                                }
                                            }
                                        }
                                        else if (LineText.IndexOfCode(firstParam, ".begin() + ", 0, true) != -1 || LineText.IndexOfCode(firstParam, ".cbegin() + ", 0, true) != -1)
                                        {
                                            // The first iterator has an offset. For example,
                                            // "v.begin() + 2" gives the list "v" and the start
                                            // position "2".
                                            int iDot = LineText.IndexOfCode(firstParam, ".begin() + ", 0, true);
                                            if (iDot == -1)
                                            {
                                                iDot = LineText.IndexOfCode(firstParam, ".cbegin() + ", 0, true);
                                            }
                                            string list;
                                            list = firstParam.Substring(0, iDot);
                                            int iPlus;
                                            iPlus = firstParam.IndexOf('+', iDot);
                                            string startPos;
                                            startPos = firstParam.Substring(iPlus + 1).TrimStart();

                                            if (secondParam == list + ".end()" || secondParam == list + ".cend()")
                                            {
                                                if (Target.TargetLanguageIsJava)
                                                {
                                                    line = TextEdit.ReplaceRange(line, fromParen + 1, end - fromParen - 1, list + ".subList(" + startPos + ", " + list + ".size())");
                                                }
                                                else if (Target.TargetLanguageIsCSharp)
                                                {
                                                    // C# GetRange takes a count, so a tail copy from
                                                    // start uses Count minus start. For example,
                                                    // "v.GetRange(2, v.Count - 2)".
                                                    line = TextEdit.ReplaceRange(line, fromParen + 1, end - fromParen - 1, list + ".GetRange(" + startPos + ", " + list + ".Count - " + startPos + ")");
                                                }
                                                else if (Target.TargetLanguageIsPython)
                                                {
                                                    wantNewKeyword = false;
                                                    line = TextEdit.ReplaceRange(line, from, 1 + end - from, list + "[" + startPos + ":]");
                                                }
                                            }
                                            else if (TextEdit.StartsWithCode(secondParam, list + ".begin() + ") || TextEdit.StartsWithCode(secondParam, list + ".cbegin() + "))
                                            {
                                                // iDot and iPlus are reused to read the second
                                                // iterator's offset, which becomes the end position.
                                                iDot = LineText.IndexOfCode(secondParam, ".begin() + ", 0, true);
                                                if (iDot == -1)
                                                {
                                                    iDot = LineText.IndexOfCode(secondParam, ".cbegin() + ", 0, true);
                                                }
                                                iPlus = secondParam.IndexOf('+', iDot);
                                                string endPos;
                                                endPos = secondParam.Substring(iPlus + 1).TrimStart();
                                                if (Target.TargetLanguageIsJava)
                                                {
                                                    line = TextEdit.ReplaceRange(line, fromParen + 1, end - fromParen - 1, list + ".subList(" + startPos + ", " + endPos + ")");
                                                }
                                                else if (Target.TargetLanguageIsCSharp)
                                                {
                                                    // With integer literals on both sides the count is
                                                    // folded. For example, begin() + 2 and begin() + 5
                                                    // give "GetRange(2, 3)". Otherwise the subtraction
                                                    // is written out.
                                                    if (NumberHelper.IsInteger(startPos) && NumberHelper.IsInteger(endPos))
                                                    {
                                                        int length;
                                                        length = NumberHelper.ToInteger(endPos) - NumberHelper.ToInteger(startPos);
                                                        line = TextEdit.ReplaceRange(line, fromParen + 1, end - fromParen - 1, list + ".GetRange(" + startPos + ", " + length.ToString() + ")");
                                                    }
                                                    else
                                                    {
                                                        line = TextEdit.ReplaceRange(line, fromParen + 1, end - fromParen - 1, list + ".GetRange(" + startPos + ", " + endPos + " - " + startPos + ")");
                                                    }
                                                }
                                                else if (Target.TargetLanguageIsPython)
                                                {
                                                    wantNewKeyword = false;
                                                    line = TextEdit.ReplaceRange(line, from, 1 + end - from, list + "[" + startPos + ":" + endPos + "]");
                                                }
                                            }
                                        }
                                        else if (TextEdit.StartsWithCode(firstParam, "std::begin(") || TextEdit.StartsWithCode(firstParam, "std::cbegin(") || (usageDirective && TextEdit.StartsWithCode(firstParam, "begin(")) || (usageDirective && TextEdit.StartsWithCode(firstParam, "cbegin(")))
                                        {
                                            // The std::begin(array) forms. The unqualified begin(
                                            // and cbegin( spellings are accepted only when std
                                            // names are imported.
                                            int parenPos;
                                            parenPos = firstParam.IndexOf('(');
                                            int paramEnd;
                                            paramEnd = Brackets.FindClosing(firstParam, parenPos);
                                            if (paramEnd > -1)
                                            {
                                                string param;
                                                param = Brackets.Inner(firstParam, parenPos, paramEnd);
                                                if (TextEdit.StartsWithCode(secondParam, "std::end(") || TextEdit.StartsWithCode(secondParam, "std::cend(") || (usageDirective && TextEdit.StartsWithCode(secondParam, "end(")) || (usageDirective && TextEdit.StartsWithCode(secondParam, "cend(")))
                                                {
                                                    int parenPos2;
                                                    parenPos2 = secondParam.IndexOf('(');
                                                    int end2;
                                                    end2 = Brackets.FindClosing(secondParam, parenPos2);
                                                    // The end iterator must be the whole second
                                                    // argument, with nothing after its closing ')'.
                                                    if (end2 == secondParam.Length - 1)
                                                    {
                                                        string param2;
                                                        param2 = Brackets.Inner(secondParam, parenPos2, end2);
                                                        if (param == param2)
                                                        {
                                                            // When the first argument also ends at its ')',
                                                            // there is no start offset, so the whole array is
                                                            // copied.
                                                            if (paramEnd == firstParam.Length - 1) // copy whole array
                                                            {
                                                                if (Target.TargetLanguageIsPython)
                                                                {
                                                                    wantNewKeyword = false;
                                                                    line = TextEdit.ReplaceRange(line, from, 1 + end - from, param + "[:]");
                                                                }
                                                                else
                                                                {
                                                                    line = TextEdit.ReplaceRange(line, fromParen + 1, end - fromParen - 1, param);
                                                                }
                                                            }
                                                            else
                                                            {
                                                                string afterParen;
                                                                // An offset after the begin call becomes the start.
                                                                // For example, "std::begin(a) + 2" with std::end(a)
                                                                // gives "a.GetRange(2, a.Count - 2)" in C# or
                                                                // "a[2:]" in Python.
                                                                afterParen = firstParam.Substring(paramEnd + 1).TrimStart();
                                                                if (afterParen.StartsWith('+'))
                                                                {
                                                                    string arrayCount;
                                                                    arrayCount = afterParen.TrimStart('+', ' ');
                                                                    if (Target.TargetLanguageIsJava)
                                                                    {
                                                                        line = TextEdit.ReplaceRange(line, fromParen + 1, end - fromParen - 1, param + ".subList(" + arrayCount + ", " + param + ".size())");
                                                                    }
                                                                    else if (Target.TargetLanguageIsCSharp)
                                                                    {
                                                                        line = TextEdit.ReplaceRange(line, fromParen + 1, end - fromParen - 1, param + ".GetRange(" + arrayCount + ", " + param + ".Count - " + arrayCount + ")");
                                                                    }
                                                                    else if (Target.TargetLanguageIsPython)
                                                                    {
                                                                        wantNewKeyword = false;
                                                                        line = TextEdit.ReplaceRange(line, from, 1 + end - from, param + '[' + arrayCount + ":]");
                                                                    }
                                                                }
                                                            }
                                                        }
                                                    }
                                                }
                                                else if (TextEdit.StartsWithCode(secondParam, "std::begin(") || TextEdit.StartsWithCode(secondParam, "std::cbegin(") || (usageDirective && TextEdit.StartsWithCode(secondParam, "begin(")) || (usageDirective && TextEdit.StartsWithCode(secondParam, "cbegin(")))
                                                {
                                                    // The second argument is also a begin call with an
                                                    // offset, so that offset is the end position rather
                                                    // than a count from the end.
                                                    int parenPos2;
                                                    parenPos2 = secondParam.IndexOf('(');
                                                    int end2;
                                                    end2 = Brackets.FindClosing(secondParam, parenPos2);
                                                    if (end2 < secondParam.Length - 1)
                                                    {
                                                        string param2;
                                                        param2 = Brackets.Inner(secondParam, parenPos2, end2);
                                                        if (param == param2)
                                                        {
                                                            string afterParen;
                                                            afterParen = secondParam.Substring(end2 + 1).TrimStart();
                                                            if (afterParen.StartsWith('+'))
                                                            {
                                                                string arrayCount;
                                                                arrayCount = afterParen.TrimStart('+', ' ');

                                                                // The first argument has no offset, so the range
                                                                // starts at 0. For example, begin(a), begin(a) + 4
                                                                // gives "a.GetRange(0, 4)".
                                                                if (paramEnd == firstParam.Length - 1)
                                                                {
                                                                    if (Target.TargetLanguageIsJava)
                                                                    {
                                                                        line = TextEdit.ReplaceRange(line, fromParen + 1, end - fromParen - 1, param + ".subList(0, " + arrayCount + ")");
                                                                    }
                                                                    else if (Target.TargetLanguageIsCSharp)
                                                                    {
                                                                        line = TextEdit.ReplaceRange(line, fromParen + 1, end - fromParen - 1, param + ".GetRange(0, " + arrayCount + ")");
                                                                    }
                                                                    else if (Target.TargetLanguageIsPython)
                                                                    {
                                                                        wantNewKeyword = false;
                                                                        line = TextEdit.ReplaceRange(line, from, 1 + end - from, param + "[:" + arrayCount + "]");
                                                                    }
                                                                }
                                                                else
                                                                {
                                                                    string afterParen3;
                                                                    afterParen3 = firstParam.Substring(paramEnd + 1).TrimStart();
                                                                    if (afterParen3.StartsWith('+'))
                                                                    {
                                                                        string startPos;
                                                                        startPos = afterParen3.TrimStart('+', ' ');
                                                                        if (Target.TargetLanguageIsJava)
                                                                        {
                                                                            line = TextEdit.ReplaceRange(line, fromParen + 1, end - fromParen - 1, param + ".subList(" + startPos + ", " + arrayCount + ")");
                                                                        }
                                                                        else if (Target.TargetLanguageIsCSharp)
                                                                        {
                                                                            // As in the list case, literal bounds are folded.
                                                                            // For example, begin(a) + 1 and begin(a) + 4 give
                                                                            // "GetRange(1, 3)".
                                                                            if (NumberHelper.IsInteger(startPos) && NumberHelper.IsInteger(arrayCount))
                                                                            {
                                                                                int length;
                                                                                length = NumberHelper.ToInteger(arrayCount) - NumberHelper.ToInteger(startPos);
                                                                                line = TextEdit.ReplaceRange(line, fromParen + 1, end - fromParen - 1, param + ".GetRange(" + startPos + ", " + length.ToString() + ")");
                                                                            }
                                                                            else
                                                                            {
                                                                                line = TextEdit.ReplaceRange(line, fromParen + 1, end - fromParen - 1, param + ".GetRange(" + startPos + ", " + arrayCount + " - " + startPos + ")");
                                                                            }
                                                                        }
                                                                        else if (Target.TargetLanguageIsPython)
                                                                        {
                                                                            wantNewKeyword = false;
                                                                            line = TextEdit.ReplaceRange(line, from, 1 + end - from, param + "[" + startPos + ":" + arrayCount + "]");
                                                                        }
                                                                    }
                                                                }
                                                            }
                                                        }
                                                    }
                                                }
                                            }
                                        }
                                        else
                                        {
                                            string typeParam;
                                            typeParam = originalParams[0].Trim();
                                            // Otherwise this is the (count, value) fill
                                            // constructor. The first argument must pass CanBeCount for
                                            // that.
                                            if (TypeInference.CanBeCount(typeParam))
                                            {
                                                string argType;

                                                // The element type, such as "int" from "<int>". An
                                                // empty result leaves the call untouched apart from
                                                // the new keyword.
                                                argType = GenericArgumentHelpers.GetFirstArgument(afterTemplIn);
                                                if (argType.Length > 0)
                                                {
                                                    bool wantColorList;

                                                    string primaryListType;

                                                    wantColorList = false;
                                                    // wantColorList marks a nested vector. The element
                                                    // type must start with the vector name followed
                                                    // directly by '<'.
                                                    primaryListType = CollectionTypes.CSharpName(StlContainerKind.STLVector);
                                                    if (TextEdit.StartsWithCode(argType, primaryListType))
                                                    {
                                                        wantColorList = LineText.MatchesAt(argType, primaryListType.Length, '<', true);
                                                        if (wantColorList)
                                                        {
                                                            int intAppendPos;
                                                            intAppendPos = argType.IndexOf('<');
                                                            int intAppendEnd;
                                                            intAppendEnd = Brackets.FindClosingAngle(argType, intAppendPos);
                                                            // The element type's own template must end the
                                                            // string, so a form such as "List<int>::x" is not
                                                            // treated as nested.
                                                            if (intAppendEnd == argType.Length - 1)
                                                            {
                                                                string setTypeArg;
                                                                // The inner element type. For example, for
                                                                // "List<List<int>>" this gives "int".
                                                                setTypeArg = GenericArgumentHelpers.GetFirstArgument(argType.Substring(intAppendPos, 1 + intAppendEnd - intAppendPos));
                                                                // A deeper nesting leaves wantColorList true, so
                                                                // neither rewrite runs and the call only gets "new".
                                                                if (TextEdit.IndexOfText(setTypeArg, primaryListType) == -1) // if no nested list
                                                                {
                                                                    // The fill value must itself be a constructor call
                                                                    // ending in ')', such as "List<int>(4, 0)". Its
                                                                    // arguments give the inner size and fill.
                                                                    if (secondParam.EndsWith(')'))
                                                                    {
                                                                        int fromCtor;
                                                                        fromCtor = secondParam.Length - 1;
                                                                        int ctorStart;
                                                                        // FindOpening finds the '(' that matches the final
                                                                        // ')', so the inner constructor's own arguments are
                                                                        // isolated.
                                                                        ctorStart = Brackets.FindOpening(secondParam, fromCtor);
                                                                        if (ctorStart > -1)
                                                                        {
                                                                            string ctorInner;
                                                                            ctorInner = Brackets.Inner(secondParam, ctorStart, fromCtor);
                                                                            if (ctorInner.Length > 0)
                                                                            {
                                                                                System.Collections.Generic.List<string> ctorParams;
                                                                                ctorParams = LineText.SplitOutsideBrackets(ctorInner, ',', false);
                                                                                // One inner argument gives just a size. Two give a
                                                                                // size and a fill value, and third stays empty for
                                                                                // the one-argument form.
                                                                                if (ctorParams.Count == 1 || ctorParams.Count == 2)
                                                                                {
                                                                                    string second;
                                                                                    second = ctorParams[0].Trim();
                                                                                    string third;
                                                                                    if (ctorParams.Count == 2)
                                                                                    {
                                                                                        third = ctorParams[1].Trim();
                                                                                    }
                                                                                    else
                                                                                    {
                                                                                        third = "";
                                                                                    }

                                                                                    int insertPoint;
                                                                                    // When "new" already precedes the type, the replaced
                                                                                    // range starts at "new" so that the keyword is not
                                                                                    // left in front of the helper call.
                                                                                    if (Identifiers.WordBefore(line, typeStart - 1) == Keywords.New)
                                                                                    {
                                                                                        insertPoint = TextEdit.LastIndexOfWord(line, Keywords.New, typeStart);
                                                                                    }
                                                                                    else
                                                                                    {
                                                                                        insertPoint = typeStart;
                                                                                    }

                                                                                    // For example, "List<List<int>>(3, List<int>(4, 0))"
                                                                                    // becomes "<VectorHelper>.NestedList(3, 4, 0)".
                                                                                    // Without an inner fill it becomes
                                                                                    // "NestedList<int>(3, 4)", with the element type
                                                                                    // given explicitly.
                                                                                    string replacement = HelperClasses.VectorHelperClassName + ".NestedList" + (third.Length == 0 ? "<" + setTypeArg + ">" : "") + "(" + typeParam + ", " + second + (third.Length > 0 ? ", " + third : "") + ")";
                                                                                    line = TextEdit.ReplaceRange(line, insertPoint, 1 + end - insertPoint, replacement);
                                                                                    // Records that the vector helper class is referenced
                                                                                    // by the converted code.
                                                                                    HelperClassRegistry.MarkNeeded(HelperKind.VectorHelper);
                                                                                    wantNewKeyword = false;
                                                                                }
                                                                            }
                                                                        }
                                                                    }
                                                                }
                                                            }
                                                        }
                                                    }
                                                    // A flat fill constructor. For example,
                                                    // "List<int>(n, 7)" becomes
                                                    // "<VectorHelper>.InitializedList(n, 7)", replacing
                                                    // any preceding "new" as well.
                                                    if (!wantColorList)
                                                    {
                                                        string fillValue;
                                                        fillValue = originalParams[1].Trim();

                                                        int insertPoint;
                                                        if (Identifiers.WordBefore(line, typeStart - 1) == Keywords.New)
                                                        {
                                                            insertPoint = TextEdit.LastIndexOfWord(line, Keywords.New, typeStart);
                                                        }
                                                        else
                                                        {
                                                            insertPoint = typeStart;
                                                        }

                                                        string replacement = HelperClasses.VectorHelperClassName + ".InitializedList(" + typeParam + ", " + fillValue + ")";
                                                        line = TextEdit.ReplaceRange(line, insertPoint, 1 + end - insertPoint, replacement);
                                                        HelperClassRegistry.MarkNeeded(HelperKind.VectorHelper);
                                                        wantNewKeyword = false;
                                                    }
                                                }
                                            }
                                        }
                                    }
                                }
                            }
                        }
                    }
                    else if (listType == TypeInference.ToCSharpName(PrimitiveType.String))
                    {
                        // A string constructor with two arguments whose first is integral has them
                        // swapped. For example, "string(5, 'x')" becomes "string('x', 5)".
                        int startPos = line.IndexOf('(', from);
                        int endPos;
                        endPos = Brackets.FindClosing(line, startPos);
                        if (endPos > -1)
                        {
                            string parameter = Brackets.Inner(line, startPos, endPos);
                            if (parameter.Length > 0)
                            {
                                System.Collections.Generic.List<string> parameters = LineText.SplitOutsideBrackets(parameter, ',', false);
                                if (parameters.Count == 2)
                                {
                                    string first;
                                    first = parameters[0].Trim();
                                    if (TypeInference.IsIntegral(TypeInference.InferVariableType(first)))
                                    {
                                        string second;
                                        second = parameters[1].Trim();

                                        line = TextEdit.ReplaceRange(line, startPos + 1, endPos - startPos - 1, second + ", " + first);
                                        // continue moves to the next occurrence and skips the
                                        // new-keyword step for this match.
                                        continue; // skip the rest
                                    }
                                }
                            }
                        }
                    }
                    if (wantNewKeyword)
                    {
                        // "new" is inserted only when the type is not the first non-space text on
                        // the line and is not already preceded by "new". For example, "x =
                        // List<int>();" becomes "x = new List<int>();".
                        if (typeStart > line.Length - line.TrimStart().Length &&
                            Identifiers.WordBefore(line, typeStart - 1) != Keywords.New)
                        {
                            line = line.Insert(typeStart, Keywords.New + ' ');
                            // The inserted text shifts the occurrence right. Advancing from by the
                            // same amount keeps the next search from finding this type again.
                            from += Keywords.New.Length + 1;
                        }
                    }
                }
            }
        }
    }

    /// <summary>
    /// Rewrites a line that starts with sort or std::sort and whose two arguments are
    /// listName.rbegin() and listName.rend(). The result is a forward sort with a descending
    /// comparator, "v.begin(), v.end(), std::greater&lt;int&gt;()". start and end give listName's
    /// position in the line, and the rewrite stays in C++ form.
    /// </summary>
    public static void ConvertReverseSort(ref string line, string listName, int start, int end)
    {
        // The text right after the list name must be ".rbegin()". Otherwise this occurrence is not
        // the first sort argument.
        if (end >= line.Length || !LineText.MatchesAt(line, end, ".rbegin()", false, true))
        {
            return;
        }
        // An opening parenthesis must come before the list name and not at index 0, since sort has
        // to come before it.
        if (start - 1 <= 0 || LineText.PreviousNonSpaceChar(line, start - 1) != '(')
        {
            return;
        }
        int firstParen;
        // The '(' found by searching back from the list name opens the call's argument list.
        firstParen = line.LastIndexOf('(', start);
        int secondParen;
        secondParen = Brackets.FindClosing(line, firstParen);
        if (secondParen == -1)
        {
            return;
        }
        string funcName = line.Substring(0, firstParen).Trim();
        // The text before the parenthesis must be exactly sort or std::sort, and the line must
        // start with one of them.
        if (funcName != "std::sort" && funcName != "sort" || !LineText.MatchesAt(line, 0, "std::sort", true, true) && !LineText.MatchesAt(line, 0, "sort", true, true))
        {
            return;
        }
        string parameter;
        parameter = Brackets.Inner(line, firstParen, secondParen);
        if (parameter.Length == 0)
        {
            return;
        }
        System.Collections.Generic.List<string> parameters = LineText.SplitOutsideBrackets(parameter, ',', false);
        // Both arguments must name the same list, reversed begin then reversed end. Any other pair
        // is left unchanged.
        if (parameters.Count == 2 && parameters[0].Trim() == listName + ".rbegin()" && parameters[1].Trim() == listName + ".rend()")
        {
            line = TextEdit.ReplaceRange(line, firstParen + 1, secondParen - firstParen - 1, listName + ".begin(), " + listName + ".end(), std::greater<int>()");
        }
    }

    /// <summary>
    /// When the list name at start..end is the only argument of a begin, cbegin, end or cend call,
    /// rewrites the call to member form. For example, "std::begin(v)" becomes "v.begin()". The
    /// c-forms map to begin() and end(). start and end are moved to the list name's new span for
    /// the caller.
    /// </summary>
    public static void ConvertIteratorMembers(ref string line, string listName, ref int start, ref int end)
    {
        // The list name must be followed directly, apart from spaces, by ')', so it is the whole
        // argument.
        if (start <= 0 || end >= line.Length || LineText.NextNonSpaceChar(line, end) != ')')
        {
            return;
        }
        // Qualified forms are tried before plain ones. For "std::begin(v)" the replaced range then
        // starts at "std" rather than at "begin".
        if (LineText.MatchesBefore(line, start - 1, "std::begin(", false, true))
        {
            int pos2;
            pos2 = TextEdit.LastIndexOfWord(line, "std::begin", start);
            int end0pos2;
            // The first ')' at or after the end of the list name closes the call, and the range is
            // replaced through it.
            end0pos2 = line.IndexOf(')', end);
            line = TextEdit.ReplaceRange(line, pos2, 1 + end0pos2 - pos2, listName + ".begin()");
            // After replacement the list name starts where the call name did. end becomes start
            // plus the name's length.
            start = pos2;
            end = start + listName.Length;
        }
        else if (LineText.MatchesBefore(line, start - 1, "std::cbegin(", false, true))
        {
            int pos2;
            pos2 = TextEdit.LastIndexOfWord(line, "std::cbegin", start);
            int end0Pos2;
            end0Pos2 = line.IndexOf(')', end);
            line = TextEdit.ReplaceRange(line, pos2, 1 + end0Pos2 - pos2, listName + ".begin()");
            start = pos2;
            end = start + listName.Length;
        }
        else if (LineText.MatchesBefore(line, start - 1, "begin(", false, true))
        {
            int pos2;
            pos2 = TextEdit.LastIndexOfWord(line, "begin", start);
            int end0pos2;
            end0pos2 = line.IndexOf(')', end);
            line = TextEdit.ReplaceRange(line, pos2, 1 + end0pos2 - pos2, listName + ".begin()");
            start = pos2;
            end = start + listName.Length;
        }
        else if (LineText.MatchesBefore(line, start - 1, "cbegin(", false, true))
        {
            int pos2;
            pos2 = TextEdit.LastIndexOfWord(line, "cbegin", start);
            int end0pos2;
            end0pos2 = line.IndexOf(')', end);
            line = TextEdit.ReplaceRange(line, pos2, 1 + end0pos2 - pos2, listName + ".begin()");
            start = pos2;
            end = start + listName.Length;
        }
        else if (LineText.MatchesBefore(line, start - 1, "std::end(", false, true))
        {
            int pos2;
            pos2 = TextEdit.LastIndexOfWord(line, "std::end", start);
            int end0pos2;
            end0pos2 = line.IndexOf(')', end);
            line = TextEdit.ReplaceRange(line, pos2, 1 + end0pos2 - pos2, listName + ".end()");
            start = pos2;
            end = start + listName.Length;
        }
        else if (LineText.MatchesBefore(line, start - 1, "std::cend(", false, true))
        {
            int pos2;
            pos2 = TextEdit.LastIndexOfWord(line, "std::cend", start);
            int end0Pos2;
            end0Pos2 = line.IndexOf(')', end);
            line = TextEdit.ReplaceRange(line, pos2, 1 + end0Pos2 - pos2, listName + ".end()");
            start = pos2;
            end = start + listName.Length;
        }
        else if (LineText.MatchesBefore(line, start - 1, "end(", false, true))
        {
            int pos2;
            pos2 = TextEdit.LastIndexOfWord(line, "end", start);
            int end0pos2;
            end0pos2 = line.IndexOf(')', end);
            line = TextEdit.ReplaceRange(line, pos2, 1 + end0pos2 - pos2, listName + ".end()");
            start = pos2;
            end = start + listName.Length;
        }
        else if (LineText.MatchesBefore(line, start - 1, "cend(", false, true))
        {
            int pos2;
            pos2 = TextEdit.LastIndexOfWord(line, "cend", start);
            int end0pos2;
            end0pos2 = line.IndexOf(')', end);
            line = TextEdit.ReplaceRange(line, pos2, 1 + end0pos2 - pos2, listName + ".end()");
            start = pos2;
            end = start + listName.Length;
        }
    }


    /// <summary>
    /// Replaces each one-argument call with its argument. For example, "strdup(s)" becomes "s".
    /// Calls with a different number of arguments are left as they are.
    /// </summary>
    private static void ConvertStrdup(ref string line, string functionName)
    {
        int from = -1;
        while ((from = LineText.IndexOfWord(line, functionName, from + 1, true)) > -1)
        {
            if (AppCore.CancelRequested)
            {
                return;
            }
            if (LineText.NextNonSpaceChar(line, from + functionName.Length) == '(')
            {
                int parenPos = line.IndexOf('(', from);
                int end;
                end = Brackets.FindClosing(line, parenPos);
                if (end > -1)
                {
                    string inner = Brackets.Inner(line, parenPos, end);
                    if (inner.Length > 0)
                    {
                        int numArgs = LineText.SplitOutsideBrackets(inner, ',', false).Count;
                        if (numArgs == 1)
                        {
                            // The closing parenthesis is removed first, then the opening one, then
                            // the name. Each removal lies to the right of the next, so the earlier
                            // indices stay valid.
                            line = line.Remove(end, 1); // remove ending paren
                            line = line.Remove(parenPos, 1); // remove starting paren
                            line = line.Remove(from, functionName.Length); // remove function calling name
                        }
                    }
                }
            }
        }
    }

    /// <summary>
    /// Turns a concatenation call at the start of the line into "+=". For example, "strcat(buf, s)"
    /// becomes "buf += s". A three-argument _s form drops the size argument: "strcat_s(buf, 10, s)"
    /// becomes "buf += s". A leading '&amp;' on the source is removed.
    /// </summary>
    private static void ConvertStrcat(ref string line, string functionName)
    {
        if (LineText.MatchesAt(line, 0, functionName, true, true))
        {
            int nameStart = LineText.IndexOfWord(line, functionName, 0, true);
            int start = LineText.IndexOfCode(line, '(', nameStart);
            int end = Brackets.FindClosing(line, start);
            if (end > -1)
            {
                string inner = Brackets.Inner(line, start, end);
                if (inner.Length > 0)
                {
                    System.Collections.Generic.List<string> originalParams = LineText.SplitOutsideBrackets(inner, ',', false);
                    if (originalParams.Count == 2)
                    {
                        // IsFunctionDefined reports names already handled elsewhere for that argument count.
                        // Those calls are left unchanged.
                        if (!UserDefinitions.IsFunctionDefined(functionName, 2))
                        {
                            line = TextEdit.ReplaceRange(line, nameStart, 1 + end - nameStart, originalParams[0].Trim() + " += " + originalParams[1].Trim().TrimStart('&', ' '));
                        }
                    }
                    else if (originalParams.Count == 3)
                    {
                        // Three arguments are accepted only for names ending in "_s". The middle
                        // argument is a buffer size and is not carried over.
                        if (TextEdit.EndsWithCode(functionName, "_s"))
                        {
                            if (!UserDefinitions.IsFunctionDefined(functionName, 3))
                            {
                                line = TextEdit.ReplaceRange(line, nameStart, 1 + end - nameStart, originalParams[0].Trim() + " += " + originalParams[2].Trim().TrimStart('&', ' '));
                            }
                        }
                    }
                }
            }
        }
    }

    /// <summary>
    /// Same shape as ConvertStrcat but produces a plain assignment. For example, "strcpy(dst, src)"
    /// becomes "dst = src", and "strcpy_s(dst, n, src)" also becomes "dst = src".
    /// </summary>
    private static void ConvertStrcpy(ref string line, string functionName)
    {
        if (LineText.MatchesAt(line, 0, functionName, true, true))
        {
            int nameStart = LineText.IndexOfWord(line, functionName, 0, true);
            int start = LineText.IndexOfCode(line, '(', nameStart);
            int end = Brackets.FindClosing(line, start);
            if (end > -1)
            {
                string inner = Brackets.Inner(line, start, end);
                if (inner.Length > 0)
                {
                    System.Collections.Generic.List<string> originalParams = LineText.SplitOutsideBrackets(inner, ',', false);
                    if (originalParams.Count == 2)
                    {
                        if (!UserDefinitions.IsFunctionDefined(functionName, 2))
                        {
                            line = TextEdit.ReplaceRange(line, nameStart, 1 + end - nameStart, originalParams[0].Trim() + " = " + originalParams[1].Trim().TrimStart('&', ' '));
                        }
                    }
                    else if (originalParams.Count == 3)
                    {
                        if (TextEdit.EndsWithCode(functionName, "_s"))
                        {
                            if (!UserDefinitions.IsFunctionDefined(functionName, 3))
                            {
                                line = TextEdit.ReplaceRange(line, nameStart, 1 + end - nameStart, originalParams[0].Trim() + " = " + originalParams[2].Trim().TrimStart('&', ' '));
                            }
                        }
                    }
                }
            }
        }
    }

    /// <summary>
    /// Turns a three-argument bounded copy at the start of the line into a substring assignment.
    /// For example, "strncpy(d, s + 2, 3)" becomes "d = s.Substring(2, 3)" in C# and "d =
    /// s.substring(2, 2 + 3)" in Java. A source without an offset uses 0.
    /// </summary>
    private static void ConvertStrncpy(ref string line, string functionName)
    {
        if (LineText.MatchesAt(line, 0, functionName, true, true))
        {
            int nameStart = LineText.IndexOfWord(line, functionName, 0, true);
            int start = LineText.IndexOfCode(line, '(', nameStart);
            int end = Brackets.FindClosing(line, start);
            if (end > -1)
            {
                string inner = Brackets.Inner(line, start, end);
                if (inner.Length > 0)
                {
                    System.Collections.Generic.List<string> originalParams = LineText.SplitOutsideBrackets(inner, ',', false);
                    if (originalParams.Count == 3)
                    {
                        // A leading '&' and one layer of outer parentheses are removed from the
                        // source, so "&(s + 2)" becomes "s + 2" before the offset split.
                        originalParams[1] = originalParams[1].Trim().TrimStart('&', ' ');
                        originalParams[1] = Expressions.StripOuterParentheses(originalParams[1].Trim());
                        string second;
                        string offset;
                        // If the source has no '+', the whole source is the string and the offset
                        // is "0".
                        if (!TrySplitPointerOffset(originalParams[1], out second, out offset))
                        {
                            second = originalParams[1];
                            offset = "0";
                        }
                        // A source that is neither IsIdentifier nor IsStringLiteral is wrapped in a string
                        // conversion so that a substring call applies.
                        if (!Identifiers.IsIdentifier(second) && !LineText.IsStringLiteral(second))
                        {
                            if (Target.TargetLanguageIsJava)
                            {
                                second = "String.valueOf(" + second + ")";
                            }
                            else if (Target.TargetLanguageIsCSharp)
                            {
                                second = "System.Convert.ToString(" + second + ")";
                            }
                            else if (Target.TargetLanguageIsPython)
                            {
                                second = "str(" + second + ")";
                            }
                        }

                        if (end > -1)
                        {
                            if (Target.TargetLanguageIsJava)
                            {
                                // Java substring takes an end index, so the count is added to the
                                // offset. C# Substring takes the count directly.
                                line = TextEdit.ReplaceRange(line, nameStart, 1 + end - nameStart, originalParams[0].Trim() + " = " + second + ".substring(" + offset + ", " + offset + " + " + originalParams[2].Trim() + ")");
                            }
                            else if (Target.TargetLanguageIsCSharp)
                            {
                                line = TextEdit.ReplaceRange(line, nameStart, 1 + end - nameStart, originalParams[0].Trim() + " = " + second + ".Substring(" + offset + ", " + originalParams[2].Trim() + ")");
                            }
                        }
                    }
                }
            }
        }
    }

    /// <summary>
    /// Splits an expression at its first '+' into a trimmed base and offset. For example, "buf + i
    /// + 1" gives "buf" and "i + 1". Without a '+' both outputs are empty and false is returned.
    /// </summary>
    public static bool TrySplitPointerOffset(string expression, out string baseExpression, out string offsetExpression)
    {
        int plusPos = expression.IndexOf('+');
        if (plusPos > -1)
        {
            string offset = expression.Substring(plusPos + 1).Trim();
            offsetExpression = offset;
            baseExpression = expression.Substring(0, plusPos).Trim();
            return true;
        }
        else
        {
            offsetExpression = "";
            baseExpression = "";
            return false;
        }
    }

    /// <summary>
    /// Converts "malloc(sizeof(T))" and "calloc(sizeof(T))" to "new T()", and "free(p)" to an
    /// assignment of the Null value. Any remaining memory-management calls are reported as having
    /// no equivalent.
    /// </summary>
    public static void ConvertMemoryFunctions(ref string line)
    {
        foreach (string func in _allocFunctions)
        {
            int from = -1;
            // Only calls written as name immediately followed by '(' are found, as a word.
            while ((from = LineText.IndexOfWord(line, func + '(', from + 1, true)) > -1)
            {
                if (AppCore.CancelRequested)
                {
                    return;
                }

                int start = line.IndexOf('(', from);
                int end;
                end = Brackets.FindClosing(line, start);
                if (end > -1)
                {
                    string inner = Brackets.Inner(line, start, end);
                    // The argument must be exactly one sizeof(...) call. Its closing parenthesis
                    // must end the argument, so "malloc(sizeof(T) * n)" is left for the report
                    // below.
                    if (TextEdit.StartsWithCode(inner, "sizeof("))
                    {
                        int openParen = inner.IndexOf('(');
                        int closeParen = Brackets.FindClosing(inner, openParen);
                        if (closeParen == inner.Length - 1)
                        {
                            string type;
                            type = Brackets.Inner(inner, openParen, closeParen);
                            // The sized type must be a single identifier. For example, "int*" or
                            // "struct S" are not converted.
                            if (type.Length > 0 && Identifiers.IsIdentifier(type))
                            {
                                line = TextEdit.ReplaceRange(line, from, 1 + end - from, Keywords.New + " " + type + "()");

                                string cast = '(' + type + ')';
                                // A cast of the same type written right before the call is
                                // removed. For example, "p = (Node)malloc(sizeof(Node));" becomes
                                // "p = new Node();".
                                if (LineText.MatchesBefore(line, from - 1, cast, true, true))
                                {
                                    int castPos = TextEdit.LastIndexOfWord(line, cast, from);
                                    line = line.Remove(castPos, cast.Length);
                                }
                            }
                        }
                    }
                }
            }
        }

        // "std::free" is reduced to "free" so that both spellings go through the single check
        // below.
        line = LineText.ReplaceWord(line, "std::free", "free", true, true);
        // free is handled only when it starts the line. The whole line is then replaced, dropping
        // anything after the call.
        if (LineText.MatchesAt(line, 0, "free(", true, true))
        {
            bool found;
            found = false;
            int start;
            start = line.IndexOf('(');
            int end;
            end = Brackets.FindClosing(line, start);
            if (end > -1)
            {
                string arg;
                arg = Brackets.Inner(line, start, end);
                // Only a plain identifier whose type is unknown (PrimitiveType.None) is cleared. For
                // example, "free(p);" becomes "p = <Null>;". Anything else is reported.
                if (arg.Length > 0 && Identifiers.IsIdentifier(arg) && TypeInference.InferVariableType(arg) == PrimitiveType.None)
                {
                    found = true;
                    string assignHead;
                    assignHead = LineText.Indentation(line);
                    line = assignHead + arg + " = " + Keywords.Null;
                    line = line + ';';
                }
            }

            if (!found)
            {
                // Any free argument that is not cleared by the assignment above gets a pending
                // comment instead, and the line is left unchanged.
                ConversionComments.AddPendingComment(ConversionIssue.MemoryMgtFunction, "free");
            }
        }
        else if (LineText.MatchesAt(line, 0, "hfree(", true, true))
        {
            // hfree has no conversion and is only reported.
            ConversionComments.AddPendingComment(ConversionIssue.MemoryMgtFunction, "hfree");
        }
        else
        {
            // For other lines, each listed function loses its "std::" prefix. Any call still
            // present is reported once per function name. This includes a malloc or calloc left
            // unconverted above.
            foreach (string func2 in _memoryFunctions)
            {
                line = LineText.ReplaceWord(line, "std::" + func2, func2, true, true);
                if (LineText.IndexOfWord(line, func2 + '(', 0, true) > -1)
                {
                    ConversionComments.AddPendingComment(ConversionIssue.MemoryMgtFunction, func2);
                }
            }
        }
    }

    /// <summary>
    /// Converts each std::format call that has a string literal with '{' and '}' and at least one
    /// argument. Python keeps the literal and calls its format method. The other targets rewrite
    /// the placeholders with ConvertFormatString and rename the call to the string type's Format or
    /// format method, leaving the arguments in place.
    /// </summary>
    public static void ConvertStdFormat(ref string line)
    {
        if (LineClassifier.IsStdNameImported(""))
        {
            // With std names imported, a bare "format" is qualified first so that the single
            // search below finds it.
            line = LineText.ReplaceWord(line, "format", "std::format", true, true);
        }
        int from = -1;
        while ((from = LineText.IndexOfWord(line, "std::format", from + 1, true)) > -1)
        {
            if (AppCore.CancelRequested)
            {
                return;
            }
            if (LineText.NextNonSpaceChar(line, from + "std::format".Length) == '(')
            {
                int start = line.IndexOf('(', from);
                int end;
                end = Brackets.FindClosing(line, start);
                if (end == -1)
                {
                    // An unbalanced call ends processing of the whole line.
                    return;
                }

                string inner = Brackets.Inner(line, start, end);
                if (inner.Length == 0)
                {
                    continue;
                }
                System.Collections.Generic.List<string> parameters;
                parameters = LineText.SplitOutsideBrackets(inner, ',', false);
                // A format string with no arguments is left as is.
                if (parameters.Count < 2)
                {
                    continue;
                }

                string fmt;
                fmt = parameters[0].Trim();
                if (!TextEdit.StartsWithCode(fmt, "\"") || 
                    !TextEdit.EndsWithCode(fmt, "\"") || 
                    fmt.IndexOf('{') == -1 || 
                    fmt.IndexOf('}') == -1)
                {
                    continue; // invalid string literal or no placeholders for arguments
                }

                if (Target.TargetLanguageIsPython)
                {
                    // The remaining arguments are trimmed and joined with ", ". For example,
                    // std::format("{} {}", a, b) becomes "{} {}".format(a, b).
                    string args = "";
                    for (int i = 1; i < parameters.Count; i++)
                    {
                        if (i > 1)
                        {
                            args += ", ";
                        }
                        args += parameters[i].Trim();
                    }
                    line = TextEdit.ReplaceRange(line, from, 1 + end - from, fmt + ".format(" + args + ")");
                }
                else
                {
                    // An empty result means the format string has a spec this conversion cannot
                    // express. The call is then left in its std::format form.
                    string converted = ConvertFormatString(fmt);
                    if (converted.Length > 0)
                    {
                        line = LineText.ReplaceText(line, fmt, converted, false, true);
                        // Only the call name is replaced. The arguments stay in place, so
                        // std::format("{}", x) becomes <string type>.Format("{0}", x) in C#.
                        line = TextEdit.ReplaceRange(line, from, "std::format".Length, TypeInference.ToCSharpName(PrimitiveType.String) + (Target.TargetLanguageIsJava ? ".format" : ".Format"));
                    }
                }
            }
        }
    }

    /// <summary>
    /// Rewrites the placeholders of a std::format string literal into C# composite format items or
    /// Java positional '%' specifiers, and returns the new literal with its quotes. An empty string
    /// is returned for anything that cannot be expressed, and some of those cases add a pending
    /// comment. Each placeholder is parsed from left to right: index, fill and align, sign, '#',
    /// '0', width, precision, type.
    /// </summary>
    private static string ConvertFormatString(string format)
    {
        string fmt;
        fmt = format;
        if (TextEdit.StartsWithCode(fmt, "\"") && TextEdit.EndsWithCode(fmt, "\""))
        {
            fmt = fmt.Substring(1, fmt.Length - 2);
        }
        else
        {
            return "";
        }
        // A literal '%' is doubled for Java's formatter before any placeholder becomes a '%'
        // specifier.
        if (Target.TargetLanguageIsJava)
        {
            fmt = fmt.Replace("%", "%%");
        }

        bool wantAutomaticPositions;
        // The numbering mode is fixed by the first placeholder. An empty index, as in "{}" or
        // "{:5}", switches to automatic numbering for the whole string.
        wantAutomaticPositions = false;

        bool isFirstPlaceholder;
        isFirstPlaceholder = true;

        int placeholderIndex;
        // Holds the argument index of the current placeholder. It starts at -1 so that the first
        // automatic placeholder gets 0.
        placeholderIndex = -1;

        int curlyBracePos;
        curlyBracePos = -1;
        while ((curlyBracePos = fmt.IndexOf('{', curlyBracePos + 1)) > -1)
        {
            if (AppCore.CancelRequested)
            {
                return "";
            }

            // For "{{", the increment plus the loop's +1 moves the search past both braces, so the
            // literal brace is not parsed.
            if (fmt[curlyBracePos + 1] == '{') // literal char escape-sequence
            {
                ++curlyBracePos;
                continue;
            }

            int end;
            end = Brackets.FindClosing(fmt, curlyBracePos);
            if (end == -1)
            {
                return "";
            }

            string argInnerNested;
            // argInnerNested is the full "{...}" text, whose length sets the replaced range.
            // argInner is the spec between the braces.
            argInnerNested = fmt.Substring(curlyBracePos, 1 + end - curlyBracePos);

            string argInner;
            argInner = Brackets.InnerRaw(fmt, curlyBracePos, end);

            int colonPos;
            colonPos = argInner.IndexOf(':');

            if (isFirstPlaceholder)
            {
                // For example, "{:>5}" and "{}" start automatic mode, while "{1:>5}" and "{0}"
                // start explicit mode.
                if (string.IsNullOrWhiteSpace(colonPos == -1 ? argInner : argInner.Substring(0, colonPos)))
                {
                    wantAutomaticPositions = true;
                }
                isFirstPlaceholder = false;
            }

            if (wantAutomaticPositions)
            {
                placeholderIndex++; // automatic argument index
                if (colonPos != -1)
                {
                    // In automatic mode every later placeholder must also have an empty index
                    // before any ':'.
                    if (argInner.Substring(0, colonPos).Trim().Length > 0)
                    {
                        return ""; // automatic and explicit argument indexes cannot be mixed
                    }
                    argInner = argInner.Substring(colonPos + 1);
                }
            }
            else if (colonPos != -1)
            {
                string argPos;
                argPos = argInner.Substring(0, colonPos).Trim();
                if (argPos.Length > 0)
                {
                    // In explicit mode, an index before ':' is used as written. An empty one takes
                    // the next number after the previous placeholder.
                    placeholderIndex = NumberHelper.ToInteger(argPos); // nonempty argument index
                }
                else
                {
                    placeholderIndex++;
                }
                argInner = argInner.Substring(colonPos + 1);
            }
            else
            {
                // In explicit mode a placeholder without ':' holds only its index, as "{1}".
                placeholderIndex = NumberHelper.ToInteger(argInner.Trim());
                argInner = "";
            }

            // Parse [[fill_character][align_option]
            Alignment alignment;
            alignment = Alignment.DefaultAligned;
            char fillChar;
            fillChar = '\0';
            // Fill and alignment take exactly two characters. For example, "0>5" gives fill '0',
            // right alignment, and the remaining "5". Only space and '0' can be expressed as fill
            // characters.
            if (argInner.Length > 1 && (argInner[1] == '<' || argInner[1] == '>'))
            {
                if (argInner[0] == ' ' || argInner[0] == '0')
                {
                    fillChar = argInner[0];
                }
                else
                {
                    ConversionComments.AddPendingComment(ConversionIssue.NoEquivalentToStdFormatFillChar);
                    return "";
                }
                if (argInner[1] == '<')
                {
                    alignment = Alignment.LeftAligned;
                }
                else if (argInner[1] == '>')
                {
                    alignment = Alignment.RightAligned;
                }
                argInner = argInner.Substring(2);
            }
            else if (argInner.Length > 1 && argInner[1] == '^') // center-alignment option
            {
                ConversionComments.AddPendingComment(ConversionIssue.NoEquivalentToStdFormatCenterAlignment);
                return "";
            }

            // A '-' sign option is removed. '+' and space have no target equivalent and stop the
            // conversion.
            if (argInner.StartsWith('-'))
            {
                argInner = argInner.Substring(1).Trim();
            }
            else if (argInner.StartsWith('+') || argInner.StartsWith(' '))
            {
                ConversionComments.AddPendingComment(ConversionIssue.NoEquivalentToStdFormatSignOption);
                return "";
            }

            if (argInner.StartsWith('#')) // Alternate form option.
            {
                ConversionComments.AddPendingComment(ConversionIssue.NoEquivalentToStdFormatAlternateForm);
                return "";
            }

            // The '0' flag sets the fill character only when no alignment was given; with one,
            // std::format ignores it and the '0' is just removed.
            if (argInner.StartsWith('0')) // Zero-filling option.
            {
                if (alignment == Alignment.DefaultAligned)
                {
                    fillChar = '0';
                }
                argInner = argInner.Substring(1).Trim();
            }

            string fieldWidth;
            fieldWidth = "";
            string precisionWidth;
            precisionWidth = "";

            // Parse [width][.precision]
            int widthDotPos;
            // With a '.', the text before it is the width and the digits after it are the
            // precision. For example, "8.2f" gives width "8", precision "2" and type "f". The loop
            // stops at the first non-digit and keeps the rest as the type text.
            widthDotPos = argInner.IndexOf('.');
            if (widthDotPos > -1)
            {
                fieldWidth = argInner.Substring(0, widthDotPos);
                argInner = argInner.Substring(widthDotPos + 1);
                
                int j;
                for (j = 0; j < argInner.Length; j++)
                {
                    if (char.IsDigit(argInner[j]))
                    {
                        precisionWidth += argInner[j];
                        
                        if (j != argInner.Length - 1)
                        {
                            continue;
                        }
                        else
                        {
                            argInner = "";
                        }
                    }
                    else
                    {
                        argInner = argInner.Substring(j).Trim();
                    }
                    break;
                }
            }
            else
            {
                // Without a '.', the leading digits are the width. For example, "5d" gives "5" and
                // leaves "d". If all the characters are digits, the remaining text is emptied.
                int j;
                for (j = 0; j < argInner.Length; j++)
                {
                    if (char.IsDigit(argInner[j]))
                    {
                        fieldWidth += argInner[j];
                        
                        if (j != argInner.Length - 1)
                        {
                            continue;
                        }
                        else
                        {
                            argInner = "";
                        }
                    }
                    else
                    {
                        argInner = argInner.Substring(j).Trim();
                    }
                    break;
                }
            }
            string formatType;

            // Parse [type]
            if (argInner.Trim().Length == 1)
            {
                formatType = argInner.Trim();
                if (!Identifiers.IsIdentifierStart(formatType[0]))
                {
                    return "";
                }

                if (formatType == "b" || formatType == "B")
                {
                    ConversionComments.AddPendingComment(ConversionIssue.NoEquivalentToStdFormatType);
                    return "";
                }
                if (Target.TargetLanguageIsCSharp)
                {
                    // C# composite format has no octal or hexadecimal-float specifier, so o, a and
                    // A are rejected. For s and c no letter is needed, so they are dropped.
                    switch (formatType)
                    {
                    case "o":
                    case "a":
                    case "A":
                        ConversionComments.AddPendingComment(ConversionIssue.NoEquivalentToStdFormatType);
                        return "";
                    case "s":
                    case "c":
                        formatType = "";
                        break;
                    default:
                        break;
                    }
                }
            }
            else if (argInner.Trim().Length > 1)
            {
                // More than one character left over means the spec was not fully understood.
                return "";
            }
            else if (Target.TargetLanguageIsJava)
            {
                // Java needs a conversion letter, so a placeholder with no type uses "%s". C#
                // leaves the format part out.
                formatType = "s";
            }
            else
            {
                formatType = "";
            }

            // Fill handling depends on whether the type letter is an integer one: o, x, X, d or D.
            if (fillChar != '\0')
            {
                if (IsIntegerFormatType(formatType))
                {
                    if (fillChar == '0')
                    {
                        // Zero-filling an integer is done through precision in C#, which pads
                        // with leading zeros, and through the '0' flag in Java, which rejects a
                        // precision on integers. Width 5 gives "d5" in C# and "05d" in Java.
                        if (Target.TargetLanguageIsJava)
                        {
                            if (fieldWidth.Length > 0 && alignment != Alignment.LeftAligned)
                            {
                                fieldWidth = "0" + fieldWidth;
                            }
                        }
                        else if (precisionWidth.Length == 0)
                        {
                            precisionWidth = fieldWidth;
                        }
                    }
                    else if (fillChar == ' ')
                    {
                        // Integers padded with spaces do not need a fill option, but here the
                        // whole string is rejected.
                        return "";
                    }
                }
                else
                {
                    if (Target.TargetLanguageIsJava)
                    {
                        // Java rejects the '0' flag on string and character conversions, so zero
                        // fill there rejects the string.
                        if (formatType == "s" || formatType == "c")
                        {
                            if (fillChar == '0')
                            {
                                return "";
                            }
                        }
                    }
                    if (Target.TargetLanguageIsCSharp)
                    {
                        // Composite format zero-fills only integers, so a zero-filled value of
                        // any other type, with or without a type letter, is left unconverted.
                        if (fillChar == '0')
                        {
                            return "";
                        }
                    }
                }
            }

            if (Target.TargetLanguageIsCSharp)
            {
                // Builds "{index[,[-]width][:type precision]}". For example, "{: <8.2f}" becomes
                // "{0,-8:f2}". The item is written in place of the whole original placeholder.
                string curPlaceholderString;
                curPlaceholderString = "{";
                curPlaceholderString += placeholderIndex.ToString();
                if (fieldWidth.Length > 0)
                {
                    curPlaceholderString += ",";
                    if (alignment == Alignment.LeftAligned)
                    {
                        curPlaceholderString += "-";
                    }
                    curPlaceholderString += fieldWidth;
                }
                if (formatType.Length > 0 || precisionWidth.Length > 0)
                {
                    curPlaceholderString += ":";
                    curPlaceholderString += formatType;
                    curPlaceholderString += precisionWidth; // precision amount
                }
                curPlaceholderString += "}";
                // The replacement starts with '{', and the next search starts one past
                // curlyBracePos, so the rebuilt item is not parsed again.
                fmt = TextEdit.ReplaceRange(fmt, curlyBracePos, argInnerNested.Length, curPlaceholderString);
            }
            else if (Target.TargetLanguageIsJava)
            {
                string formatString;
                formatString = "%";
                // Java argument indices are 1-based, so placeholder 0 becomes "%1$". For example,
                // "{: <8.2f}" becomes "%1$-8.2f".
                formatString += (placeholderIndex + 1).ToString();
                formatString += '$';
                if (fieldWidth.Length > 0)
                {
                    if (alignment == Alignment.LeftAligned)
                    {
                        formatString += '-';
                    }
                    formatString += fieldWidth;
                }
                if (precisionWidth.Length > 0)
                {
                    formatString = formatString + '.' + precisionWidth; // precision amount
                }
                formatString += formatType;
                fmt = TextEdit.ReplaceRange(fmt, curlyBracePos, argInnerNested.Length, formatString);
            }
        }
        // Java specifiers hold no braces, so what is left of "{{" and "}}" is a literal brace.
        if (Target.TargetLanguageIsJava)
        {
            fmt = fmt.Replace("{{", "{").Replace("}}", "}");
        }

        // The converted text is quoted again, so the caller can substitute it for the original
        // literal.
        return '"' + fmt + '"';
    }

    /// <summary>
    /// True only for a single letter among o, x, X, d and D. An empty type, as left in C# when no
    /// letter was given, counts as non-integer, so zero fill on an untyped C# placeholder is
    /// rejected.
    /// </summary>
    private static bool IsIntegerFormatType(string formatType)
    {
        if (formatType.Length == 1)
        {
            if (formatType == "o" || formatType == "x" || formatType == "X" || formatType == "d" || formatType == "D")
            {
                return true;
            }
        }
        return false;
    }
}
