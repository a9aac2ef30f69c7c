/// <summary>
/// Rewrites C++ console-input lines (wcin, cin.get, cin.setf and similar calls, cin &gt;&gt;
/// chains, and cin used as a condition) into ConsoleInput or System.Console calls. convertCin
/// handles each line: it normalizes names, then tries handleSetf, then convertCode. convertCode
/// either returns a rewritten condition line or inserts one read statement per &gt;&gt; target into
/// lines after index i. Manipulators and format flags produce no code. They register helper methods
/// in CppStreamMethods through handleCinModifier or change the shared copyWhiteSpace flag, which
/// lasts from line to line and sets the argument of each later ReadToWhiteSpace.
/// </summary>
static class Convert_cin {
    /// <summary>
    /// Restores the default of skipping leading whitespace; until this is called, a noskipws seen
    /// in an earlier line stays in effect for later reads.
    /// </summary>
    public static void setStdCin() {
        copyWhiteSpace = true;
    }

    /// <summary>
    /// didCinToCin ends true only when the line was consumed as a flag call or as a &gt;&gt;
    /// statement whose reads were inserted into lines; in both cases the collected helpers are
    /// written into localBuffer. For a rewritten condition, line receives the new text and
    /// didCinToCin stays false.
    /// </summary>
    public static void convertCin(ref string line, System.Text.StringBuilder localBuffer, System.Collections.Generic.List<string> lines, int i, bool nextLineCouldBePartOfMultiLine, out bool didCinToCin) {
        didCinToCin = false;

        // wcin is normalized first so the later steps only have to recognize cin and std::cin.
        line = StringUtils.replace(line, "wcin", "cin", true, true);
        line = StringUtils.replace(line, "std::wcin", "cin", true, true);
        // The "std::cin.get" replacement runs before the plain "cin.get" one, which would
        // otherwise match inside it and leave "std::" before the replacement.
        CSPToCsharpReplace.replaceLast(ref line, "std::cin.get", "System.Console.Read", 0);
        CSPToCsharpReplace.replaceLast(ref line, "cin.get", "System.Console.Read", 0);

        EndlConverter.convertIfEndlCinCodes(ref line);

        // A setf, unsetf or flags call yields no statement of its own; it only registers helpers,
        // so the line counts as consumed.
        if (handleSetf(line)) {
            CppStreamMethods.writeMethods(localBuffer);
            didCinToCin = true;
            return;
        }
        else {
            bool cinToCin;
            string cinToCinSetLine;
            if (convertCode(line, lines, i, out cinToCin, out cinToCinSetLine, nextLineCouldBePartOfMultiLine)) {
                // Each successful conversion refers to ConsoleInput, so the directives for that
                // helper are requested here.
                UsingResolver.addUsingDirectivesForIncompleteTypes(HelperKind.ConsoleInput);
                if (cinToCin) {
                    line = cinToCinSetLine;
                    return;
                }
                else {
                    CppStreamMethods.writeMethods(localBuffer);
                    didCinToCin = true;
                    return;
                }
            }
        }
    }

    /// <summary>
    /// Takes a flag expression such as "ios::hex | ios::boolalpha", splits it on '|', and acts on
    /// each trimmed flag; unrecognized flags, including an empty string, are ignored. set is used
    /// only for skipws, where it becomes the new copyWhiteSpace.
    /// </summary>
    private static void handleCinModifier(string cinMod, bool set) {
        System.Collections.Generic.List<string> flags = StringUtils.splitStringUsingCharDelimiter(cinMod, '|', false);
        for (int i = 0; i < flags.Count; i++) {
            string flag = flags[i].Trim();

            switch (flag) {
                case "ios::boolalpha":
                case "std::ios::boolalpha":
                    CppStreamMethods.addMethod(ConvertMethod.CinBoolAlpha);
                    break;
                case "ios::hex":
                case "std::ios::hex":
                    CppStreamMethods.addMethod(ConvertMethod.CinHex);
                    break;
                case "ios::oct":
                case "std::ios::oct":
                    CppStreamMethods.addMethod(ConvertMethod.CinOct);
                    break;
                case "ios::skipws":
                case "std::ios::skipws":
                    copyWhiteSpace = set;
                    break;
            }
        }
    }

    /// <summary>
    /// Returns true only for cin.setf, cin.unsetf or cin.flags called with exactly one argument,
    /// after passing that argument to handleCinModifier. For example "cin.setf(ios::hex)" gives
    /// method "setf" and the single part "ios::hex", which registers CinHex. The std::cin rewrite
    /// changes only this local copy, so the caller's line is unchanged.
    /// </summary>
    private static bool handleSetf(string line) {
        line = StringUtils.replace(line, "std::cin", "cin", true, true);

        int idx = StringUtils.findFirstWord(line, "cin.", 0, true);
        if (idx == -1) {
            return false;
        }

        string method = Strings.getWordAt(line, idx + "cin.".Length);

        // The '(' search starts at the cin. match, so a parenthesis earlier in the line is not
        // taken as the argument list.
        int parenPos = StringUtils.findFirstInString(line, '(', idx);
        if (parenPos == -1) {
            return false;
        }

        string parens = Parens.getStringInParens(line, parenPos);
        System.Collections.Generic.List<string> parts = StringUtils.splitStringUsingCharDelimiter(parens, ',', false);
        if (parts.Count == 2 && method == "setf") {
            return false;
        }

        if (parts.Count != 1) { // too many arguments
            return false;
        }

        switch (method) {
            case "setf":
                handleCinModifier(parts[0].Trim(), true);
                break;
            case "unsetf":
                handleCinModifier(parts[0].Trim(), false);
                break;
            case "flags":
                handleCinModifier(parts[0].Trim(), true);
                break;
            default:
                return false;
        }

        return true;
    }

    /// <summary>
    /// Returns false when the line has no cin, has no cin &gt;&gt;, or the run is stopped;
    /// otherwise it returns true, and cinToCin tells whether cinToCinSetLine holds a rewritten
    /// condition or the reads were inserted into lines.
    /// </summary>
    private static bool convertCode(string strToConvert, System.Collections.Generic.List<string> lines, int i, out bool cinToCin, out string cinToCinSetLine, bool nextLineCouldBePartOfMultiLine) {
        cinToCin = false;
        cinToCinSetLine = "";

        if (StringUtils.findFirstInString(strToConvert, "cin", 0, true) == -1) {
            return false;
        }

        // grab anything at the beginning of the line
        string begin = StringUtils.getIndentation(strToConvert);

        cinToCin = CinConditions.isCinCondition(strToConvert);
        if (cinToCin) {
            // The comparison ignores whitespace, so "if(cin)" and "if ( cin )" both match; the
            // whole line becomes a test of the last read's success, written as a property for C#
            // and as a method call for Java.
            if (StringHelperClass.removeWhiteSpace(strToConvert) == StringHelperClass.removeWhiteSpace("if (cin)")) {
                if (Constants.TargetLanguageIsJava) {
                    cinToCinSetLine = begin + "if (ConsoleInput.lastReadWasGood())";
                }
                else {
                    cinToCinSetLine = begin + "if (ConsoleInput.LastReadWasGood)";
                }
                return true;
            }

            if (StringHelperClass.removeWhiteSpace(strToConvert) == StringHelperClass.removeWhiteSpace("else if (cin)")) {
                if (Constants.TargetLanguageIsJava) {
                    cinToCinSetLine = begin + "else if (ConsoleInput.lastReadWasGood())";
                }
                else {
                    cinToCinSetLine = begin + "else if (ConsoleInput.LastReadWasGood)";
                }
                return true;
            }

            if (StringHelperClass.removeWhiteSpace(strToConvert) == StringHelperClass.removeWhiteSpace("while (cin)")) {
                if (Constants.TargetLanguageIsJava) {
                    cinToCinSetLine = begin + "while (ConsoleInput.lastReadWasGood())";
                }
                else {
                    cinToCinSetLine = begin + "while (ConsoleInput.LastReadWasGood)";
                }
                return true;
            }
        }

        string afterCin = "";
        strToConvert = StringUtils.replace(strToConvert, "cin>>", "cin >>", true, true);
        strToConvert = StringUtils.replace(strToConvert, "std::cin>>", "std::cin >>", true, true);
        if (StringUtils.findFirstWord(strToConvert, "cin >>", 0, true) > -1 || StringUtils.findFirstWord(strToConvert, "std::cin >>", 0, true) > -1) {
            int index = -1;
            string variableName;
            // inc is the offset after line i for the next insertion; it starts at 1 and grows by
            // one per inserted line, so inserted lines keep their order below the original.
            int inc = 1;
            // When the line may be the body of a preceding statement, the inserted reads are
            // wrapped in braces so they stay together. The braces sit one Indent to the left of
            // the line, or at the line's own indentation when it is no longer than one Indent.
            if (nextLineCouldBePartOfMultiLine) {
                string b = begin.Length > Layout.OutputLayout.Indent.Length ? begin.Substring(0, begin.Length - Layout.OutputLayout.Indent.Length) : begin;
                lines.Insert(i + inc, b + "{");
                inc++;
            }

            // Each >> is visited in turn, and the text from it up to the next >> that counts, or
            // to the line end, is one target.
            while ((index = StringUtils.findFirstInString(strToConvert, ">>", index + 1, true)) > -1) {
                if (AppCore.Stop) {
                    return false;
                }

                // In a statement, a >> inside round parentheses belongs to an argument expression,
                // so it is skipped. In a condition every >> lies inside the if or while
                // parentheses, so this test would skip all of them and is not applied.
                if (!cinToCin && Parens.isInsideParens(strToConvert, index, ParenType.Round)) {
                    continue;
                }

                int nextShift = index;
                if (cinToCin) {
                    nextShift = StringUtils.findFirstInString(strToConvert, ">>", nextShift + 1, true);
                }
                else {
                    // The target ends at the next >> outside parentheses; for "cin >> a[f(x >> 1)]
                    // >> b;" the first target is "a[f(x >> 1)]", and the inner >> is later skipped
                    // by the check above.
                    while ((nextShift = StringUtils.findFirstInString(strToConvert, ">>", nextShift + 1, true)) > -1 && Parens.isInsideParens(strToConvert, nextShift, ParenType.Round))
                    {
                        if (AppCore.Stop) {
                            return false;
                        }
                    }
                }

                if (nextShift > -1) {
                    variableName = strToConvert.Substring(index + 2, nextShift - index - 2).Trim();
                }
                else if (cinToCin) {
                    // In a condition the last target ends before the closing parenthesis (and the
                    // semicolon of a do-while end). In a statement it ends before the semicolon.
                    variableName = strToConvert.Substring(index + 2).Trim().TrimEnd(';').TrimEnd().TrimEnd(')');
                }
                else {
                    variableName = strToConvert.Substring(index + 2).Trim().TrimEnd(';');
                }

                // Manipulators need no read; isManipulator is set false for an actual read target.
                bool isManipulator = true;
                // Manipulators may be written bare, with std::, or as cin. or std::cin. members;
                // each only affects how later reads are converted.
                switch (variableName) {
                    case "boolalpha":
                    case "cin.boolalpha":
                    case "std::cin.boolalpha":
                    case "std::boolalpha":
                        {
                            CppStreamMethods.addMethod(ConvertMethod.CinBoolAlpha);
                            break;
                        }

                    case "hex":
                    case "cin.hex":
                    case "std::cin.hex":
                    case "std::hex":
                        {
                            CppStreamMethods.addMethod(ConvertMethod.CinHex);
                            break;
                        }

                    case "noboolalpha":
                    case "cin.noboolalpha":
                    case "std::cin.noboolalpha":
                    case "std::noboolalpha":
                        {
                            CppStreamMethods.addMethod(ConvertMethod.CinNoBoolAlpha);
                            break;
                        }

                    case "std::noskipws":
                    case "cin.noskipws":
                    case "noskipws":
                    case "std::cin.noskipws":
                        {
                            copyWhiteSpace = false;
                            break;
                        }

                    case "oct":
                    case "cin.oct":
                    case "std::cin.oct":
                    case "std::oct":
                        {
                            CppStreamMethods.addMethod(ConvertMethod.CinOct);
                            break;
                        }

                    case "std::skipws":
                    case "std::cin.skipws":
                    case "skipws":
                    case "cin.skipws":
                        {
                            copyWhiteSpace = true;
                            break;
                        }

                    case "std::ws":
                    case "std::cin.ws":
                    case "cin.ws":
                    case "ws":
                        {
                            copyWhiteSpace = true;
                            break;
                        }

                    // dec selects no helper, but it is still a manipulator and not a read target.
                    case "dec":
                    case "cin.dec":
                    case "std::cin.dec":
                    case "std::dec":
                        {
                            break;
                        }

                    default:
                        {
                            bool isFlag;
                            // Parameterized manipulators are recognized by their leading word, for
                            // example "setbase" in "setbase(16)".
                            switch (Strings.getStartingWord(variableName, 0)) {
                                case "setiosflags":
                                case "std::setiosflags":
                                case "resetiosflags":
                                case "std::resetiosflags":
                                    isFlag = true;
                                    break;
                                case "setbase":
                                case "std::setbase":
                                    isFlag = true;
                                    break;
                                default:
                                    isFlag = false;
                                    break;
                            }
                            if (isFlag) {
                                string flag = "";
                                int parenIndex = StringUtils.findFirstInString(variableName, '(', 0);
                                if (parenIndex > -1) {
                                    string parens = Parens.getStringInParens(variableName, parenIndex);
                                    System.Collections.Generic.List<string> parts = StringUtils.splitStringUsingCharDelimiter(parens, ',', false);
                                    // With zero or several arguments this break leaves the outer
                                    // switch, so the item stays a manipulator and no read is
                                    // emitted.
                                    if (parts.Count != 1) { // too many arguments
                                        break;
                                    }

                                    flag = parts[0].Trim();
                                }

                                if (StringHelperClass.stringStartsWith(variableName, "setiosflags") || StringHelperClass.stringStartsWith(variableName, "std::setiosflags")) {
                                    handleCinModifier(flag, true);
                                }
                                else if (StringHelperClass.stringStartsWith(variableName, "resetiosflags") || StringHelperClass.stringStartsWith(variableName, "std::resetiosflags")) {
                                    handleCinModifier(flag, false);
                                }
                                else if (StringHelperClass.stringStartsWith(variableName, "setbase") || StringHelperClass.stringStartsWith(variableName, "std::setbase")) {
                                    // setbase maps 16 to hex and 8 to oct; any other base, 10
                                    // included, passes an empty flag, which handleCinModifier
                                    // ignores.
                                    handleCinModifier(flag == "16" ? "ios::hex" : flag == "8" ? "ios::oct" : "", true);
                                }
                                else {
                                    isManipulator = false;
                                }
                            }
                            else {
                                isManipulator = false;
                            }

                            break;
                        }
                }

                if (!isManipulator) {
                    EnumType enumType = VariableTypes.getEnumType(variableName);

                    string wordLine = "";
                    // The skip-whitespace setting, passed as "true" or "false" to ReadToWhiteSpace.
                    string skipLeadingWhiteSpace = copyWhiteSpace.ToString().ToLower();
                    // A char target takes the first character of the next token, so the input
                    // "xyz" stores 'x'. C-like targets index the string, and others call Chars(0).
                    if (enumType == EnumType.Char) {
                        if (Constants.TargetLanguageIsCLike) {
                            wordLine = variableName + " = ConsoleInput.ReadToWhiteSpace(" + skipLeadingWhiteSpace + ")[0]";
                        }
                        else {
                            wordLine = variableName + " = ConsoleInput.ReadToWhiteSpace(" + skipLeadingWhiteSpace + ").Chars(0)";
                        }
                    }
                    else {
                        string method = TypeConversions.getEnumTypeString(enumType);
                        // When the type has no conversion method, the token text is assigned
                        // unchanged.
                        if (method.Length > 0) {
                            wordLine = variableName + " = " + method + "(ConsoleInput.ReadToWhiteSpace(" + skipLeadingWhiteSpace + "))";
                        }
                        else {
                            wordLine = variableName + " = ConsoleInput.ReadToWhiteSpace(" + skipLeadingWhiteSpace + ")";
                        }
                    }

                    // In a condition each read becomes a non-empty-result test joined with &&. For
                    // example, "if (cin >> a >> b)" gives two tests. inc is bumped only for an
                    // inserted line, keeping insert positions in order.
                    if (cinToCin) {
                        // For example, "if (cin >> a >> b)" gives two tests, each checking that
                        // its read returned a non-empty string.
                        if (afterCin.Length > 0) {
                            afterCin += " && ";
                        }
                        if (Constants.TargetLanguageIsJava) {
                            afterCin += "(" + wordLine + ").length() > 0";
                        }
                        else {
                            afterCin += "(" + wordLine + ").Length > 0";
                        }
                    }
                    else {
                        // Statement form: "cin >> a >> b;" inserts a read for a and then one for b
                        // on the lines after i, below the "{" if one was inserted.
                        lines.Insert(i + inc, begin + wordLine + ";");
                        inc++;
                    }
                }
            }

            // Closes the block opened before the loop, after the last inserted read.
            if (nextLineCouldBePartOfMultiLine) {
                string b = begin.Length > Layout.OutputLayout.Indent.Length ? begin.Substring(0, begin.Length - Layout.OutputLayout.Indent.Length) : begin;
                lines.Insert(i + inc, b + "}");
                inc++;
            }

            // Only the text between the first '(' and its matching ')' is replaced by the joined
            // tests, so "while (cin >> x)" keeps its keyword and outer parentheses around the new
            // condition.
            if (cinToCin) {
                int parenPos = strToConvert.IndexOf('(');
                int finalParenPos = Parens.findClosingParen(strToConvert, parenPos);
                if (finalParenPos > -1) {
                    cinToCinSetLine = strToConvert;
                    cinToCinSetLine = StringHelperClass.replaceRange(cinToCinSetLine, parenPos + 1, finalParenPos - parenPos - 1, afterCin);
                }
            }
            return true;
        }

        // since we don't detect an operator >>
        return false;
    }

    /// <summary>
    /// Shared by all lines of a conversion: true makes reads skip leading whitespace. noskipws, or
    /// skipws passed to resetiosflags or unsetf, sets it false; skipws, ws, setStdCin, or skipws
    /// passed to setiosflags or setf, sets it true.
    /// </summary>
    private static bool copyWhiteSpace = true;
}
