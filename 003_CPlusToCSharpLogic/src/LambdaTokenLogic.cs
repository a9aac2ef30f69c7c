/*
 * Rewrites C++ lambda headers into C# arrow form, moves braced lambda bodies out of a line, and
 * later writes those bodies back as separate output lines. ConvertLambdaHeaders runs first and
 * turns each lambda head into "(params) => ". ExtractLambdaBodies then swaps each braced body for
 * a numbered token and stores the body lines in the shared lambdas dictionary. When a body starts
 * on a later line, it takes those lines out of _file. ExpandLambdaTokens later writes the
 * remaining line and each stored body, converted through MainPass, and deletes each entry it uses.
 */
using System.Collections.Generic;
using System.Linq;
using System.Text;

internal static class LambdaTokenLogic
{
    /// <summary>
    /// ExpandLambdaTokens finds tokens by searching for this prefix as a word.
    /// </summary>
    private const string LambdaTokenPrefix = "DorbevoLambdaToken";
    /// <summary>
    /// Incremented before each token is built, so the first token ends in 1; only Clear resets it.
    /// </summary>
    private static int count;
    /// <summary>
    /// Maps a token name to its body lines; ExtractLambdaBodies adds entries and ExpandLambdaTokens
    /// removes each one it writes out.
    /// </summary>
    private static readonly Dictionary<string, List<string>> lambdas = new Dictionary<string, List<string>>();
    /// <summary>
    /// Resets the token counter and drops any bodies not yet expanded, so token names restart at
    /// DorbevoLambdaToken1.
    /// </summary>
    public static void Clear()
    {
        count = 0;
        lambdas.Clear();
    }
    /// <summary>
    /// Example: once the capture list and specifiers are removed, "[&amp;](int a) {" becomes "(int
    /// a) =&gt; {" and "[]{ f(); }" becomes "() =&gt; { f(); }". Parameters go through
    /// ParameterLogic as method parameters.
    /// </summary>
    public static void ConvertLambdaHeaders(ref string line, List<string> _file, int index, Clarification clarification, StringBuilder sb, ref int tab)
    {
        int startIndex = -1;
        // Each search resumes one character past the last lambda start, so a head that has already
        // been rewritten is not matched again.
        while ((startIndex = LineLogic.FindLambdaStart(line, startIndex + 1, _file, index, out _)) > -1)
        {
            if (AppCore.Cancel)
                return;

            // Any line starting with "auto " that holds a lambda is rejected, wherever on the line
            // the lambda sits.
            if (TextHelper.IsAt(line, 0, "auto ", true, true))
                LogicException.ThrowLogicException(LogicError.CannotAssignLambdaToVar);

            LineLogic.RemoveReturnType(ref line, startIndex);
            LineLogic.RemoveCaptureList(ref line, ref startIndex);
            LineLogic.RemoveSpecifiers(ref line, startIndex);
            LineLogic.CheckCaptures(line, startIndex);
            LineLogic.RemoveAttributes(ref line, startIndex);
            if (TextHelper.IsAt(line, startIndex, '(', true))
            {
                int i = line.IndexOf('(', startIndex);
                string s = StringLogic.GetInnerTextTrimmed(line, i);
                // An empty parameter list stays "()" and is not sent through parameter conversion.
                if (s.Length > 0)
                {
                    bool changed = false;
                    string s2 = ParameterLogic.ConvertParameters(line, TextHelper.SplitOutsideBrackets(s, ',', false), new List<MethodParameter>(), "", sb, _file, index, ref tab, new List<string>(), "", null, "", false, false, LineKind.MethodLogic, ref changed, true, clarification.BlockStack.Count, clarification, out _);
                    // The raw untrimmed inner text is replaced, so the parentheses end up holding
                    // only the converted list.
                    line = StringEdit.ReplaceRange(line, i + 1, StringLogic.GetInnerText(line, i).Length, s2);
                }
                // Found again because replacing the parameters changed the line length.
                int c = StringLogic.FindClosingBracket(line, i);
                LineLogic.PrepareBody(ref line, c);
                // When the parameter list ends the line, the body starts on a later line, so " =>
                // " is added at the end for ExtractLambdaBodies to find. Example: "(int a);" is
                // trimmed to "(int a)" and then becomes "(int a) => ".
                if (c == line.Length - 1)
                    line += " => ";
                else
                {
                    if (line.Substring(c + 1).Trim() == ";")
                        line = line.TrimEnd(';', ' ');
                    line = line.Insert(c + 1, " => ");
                }
            }
            else
            {
                LineLogic.PrepareBody(ref line, startIndex);
                line = line.Insert(startIndex, "() => ");
            }

            TextHelper.NormalizeSpacing(ref line);
        }
    }
    /// <summary>
    /// Takes each braced lambda body after "=&gt;" out of the line and leaves a token in its place.
    /// An expression body such as "x =&gt; x + 1" is left untouched. If a brace never closes,
    /// nothing is replaced.
    /// </summary>
    public static void ExtractLambdaBodies(ref string line, List<string> _file, int index, ref int tab, Clarification clarification, StringBuilder sb)
    {
        string searchStr = "=>"; //no spaces desired, because fancy formatting may have been applied to the lines
        int startIndex = -1;
        while ((startIndex = TextHelper.IndexOfOutsideStrings(line, searchStr, startIndex + 1, true)) > -1)
        {
            if (AppCore.Cancel)
                return;

            int c = startIndex + searchStr.Length;

            // True only when "=>" is the last non-blank text on the line, so the body must come
            // from later lines of _file.
            bool end = c == line.TrimEnd().Length;
            if (!end && c < line.Length && TextHelper.NextNonSpaceChar(line, c) == '{') // It's a lambda method...  example: string f = () =>  {
            {
                int brace = line.IndexOf('{', c);
                int endBrace = StringLogic.FindClosingBracket(line, brace);

                if (endBrace > -1)
                {
                    count++;
                    string s = LambdaTokenPrefix + count.ToString();

                    string _lambda = line.Substring(brace + 1, endBrace - brace - 1).Trim();
                    // The whole braced block, braces included, becomes the token, for example "()
                    // => { a(); }" becomes "() => DorbevoLambdaToken1".
                    line = StringEdit.ReplaceRange(line, brace, 1 + endBrace - brace, s);
                    TextCleanup.Tidy(ref _lambda);

                    bool multiLineStatement = false;

                    MixedRealResults scope = new MixedRealResults();
                    MixedRealContext taco = new MixedRealContext();
                    // Each body is joined with its own new results and context objects, so no
                    // state carries over from other bodies.
                    _lambda = MultiLineStatementLogic.JoinStatements(_lambda, true, false, "", ref multiLineStatement, scope, taco);

                    List<string> _fileLambda = TextHelper.SplitLines(_lambda);
                    List<string> lambdaArray = new List<string>();

                    // Uses the owning line's indent. Example: with indent "    ", the stored lines
                    // are "    {", each statement at "    " plus one IndentUnit, and then "    }".
                    string tabs = TextHelper.GetIndent(line);

                    lambdaArray.Add(tabs + "{");

                    foreach (string _line in _fileLambda)
                        lambdaArray.Add(tabs + LayoutLogic.IndentUnit + _line);

                    lambdaArray.Add(tabs + "}");
                    lambdas.Add(s, lambdaArray);
                }
            }
            else if (end)
            {
                // Collects every scanned line, including those before the opening brace and
                // comment or directive lines, so none are lost when the scanned lines are removed.
                List<string> _lambda = new List<string>();

                string strEndLambda = "";
                bool bHaveStarted = false;
                for (int i = index + 1; i < _file.Count; i++)
                {
                    string _line = _file[i].TrimEnd();

                    if (!bHaveStarted && TextHelper.IsAt(_line, 0, '{', true))
                        bHaveStarted = true;

                    if (bHaveStarted)
                    {
                        // Empty, comment, directive and "ignore" lines are stored as they are and
                        // take no part in brace matching.
                        if (_line.Length > 0 && !TextHelper.IsAt(_line, 0, Comments.LineCommentStart, true, true) && _line.TrimStart()[0] != '#' &&  _line != "ignore")
                        {
                            string postComment;
                            Comments.SplitTrailingComment(ref _line, out postComment);

                            if (AppCore.Cancel)
                                return;

                            // Nested lambdas in the body are converted and tokenized before the
                            // line is added. Their braces are removed with them, so the brace
                            // matching below sees only the outer body's braces.
                            ConvertLambdaHeaders(ref _line, _file, i, clarification, sb, ref tab);
                            ExtractLambdaBodies(ref _line, _file, i, ref tab, clarification, sb);

                            // Where this line starts in strEndLambda. It turns the accumulated
                            // closing-brace position back into a position inside _line.
                            int _i = strEndLambda.Length;

                            strEndLambda += _line;

                            int brace = strEndLambda.IndexOf('{');
                            int endBrace = StringLogic.FindClosingBracket(strEndLambda, brace);

                            if (endBrace > -1)
                            {
                                count++;
                                string s = LambdaTokenPrefix + count.ToString();

                                // Example: strEndLambda "{a();" followed by _line "});" gives
                                // endBrace 5 and _i 5, so diff is 0. The line gets "
                                // DorbevoLambdaToken1);" and the body gets "}".
                                int diff = endBrace - _i;
                                if (diff + 1 < _line.Length)
                                    line += " " + s + _line.Substring(diff + 1);
                                else
                                    line += " " + s;

                                // When the owning statement is still open, later lines are
                                // appended to it and removed from _file until one ends with ';'.
                                // Comment, directive and "ignore" lines, and the trailing comments
                                // of appended lines, stay in _file as lines after the statement.
                                if (!SyntaxCheck.IsComplete(line) && !line.EndsWith(';'))
                                {
                                    // j only advances where a line is kept. After RemoveAt, the
                                    // next line has moved down to index j.
                                    for (int j = i + 1; j < _file.Count; j--, j++)
                                    {
                                        string nextLine = _file[j].TrimEnd();
                                        string nextPostComment = "";
                                        if (nextLine.Length > 0 && !TextHelper.IsAt(nextLine, 0, Comments.LineCommentStart, true, true) && nextLine.TrimStart()[0] != '#' && nextLine != "ignore")
                                        {
                                            Comments.SplitTrailingComment(ref nextLine, out nextPostComment);

                                            if (AppCore.Cancel)
                                                return;

                                            ConvertLambdaHeaders(ref nextLine, _file, j, clarification, sb, ref tab);
                                            ExtractLambdaBodies(ref nextLine, _file, j, ref tab, clarification, sb);
                                        }
                                        else if (nextLine.Length > 0)
                                        {
                                            j++;
                                            continue;
                                        }

                                        line += nextLine.TrimStart();
                                        if (nextPostComment.Length > 0)
                                        {
                                            _file[j] = TextHelper.GetIndent(_file[j]) + Comments.LineCommentStart + nextPostComment;
                                            j++;
                                        }
                                        else
                                            _file.RemoveAt(j);
                                        if (nextLine.EndsWith(';'))
                                            break;
                                    }
                                }

                                // Removes the lines from index+1 to i, going backwards so the
                                // remaining indices stay valid. Lines past i that were merged have
                                // already been removed.
                                for (int j = i; j >= index + 1; j--)
                                    _file.RemoveAt(j);

                                if (postComment.Length > 0)
                                    _lambda.Add(_line.Substring(0, diff + 1) + " " + Comments.LineCommentStart + postComment);
                                else
                                    _lambda.Add(_line.Substring(0, diff + 1));

                                lambdas.Add(s, _lambda);
                                // Scanning stops after the outer body closes. If it never closes,
                                // no token is made and _file is left unchanged.
                                break;
                            }
                            else
                            {
                                if (postComment.Length > 0)
                                    _lambda.Add(_line + " " + Comments.LineCommentStart + postComment);
                                else
                                    _lambda.Add(_line);
                            }
                        }
                        else
                            _lambda.Add(_line);
                    }
                    else
                        _lambda.Add(_line);
                }
            }
        }
    }
    /// <summary>
    /// Writes out a line that holds lambda tokens and returns true. It returns false, writing
    /// nothing, if there are no tokens, if a token is unknown, or if the run is cancelled. Example:
    /// "f(DorbevoLambdaToken1, DorbevoLambdaToken2);" writes "f(", then body 1 ending in "},", then
    /// body 2 ending in "});".
    /// </summary>
    public static bool ExpandLambdaTokens(ref string line, StringBuilder filestr, Clarification clarification)
    {
        Stack<List<string>> stack = null;

        int searchIndex;
        // Searches from the right, so each cut leaves only the text before the token. The text
        // after it is moved onto the end of that body.
        while ((searchIndex = StringEdit.LastIndexOfWord(line, LambdaTokenPrefix, line.Length - 1)) > -1)
        {
            if (AppCore.Cancel)
                return false;

            string s = WordLogic.GetWordAt(line, searchIndex);
            if (s.Length == 0)
                return false;

            if (!lambdas.ContainsKey(s))
                return false;

            string theRest;
            int i = searchIndex + s.Length;
            if (i < line.Length)
                theRest = line.Substring(i);
            else
                theRest = "";

            // TrimEnd drops the space that ExtractLambdaBodies put before the token.
            line = line.Substring(0, searchIndex).TrimEnd();

            List<string> result = lambdas[s];
            // The body is converted before theRest is added, so the trailing text is not passed
            // through conversion.
            ConvertLambdaBody(result, clarification);

            //just concerned with the end of the lambda
            if (theRest.Length > 0)
                result[result.Count - 1] += theRest;

            //need these in reverse order
            if (stack == null)
                stack = new Stack<List<string>>();
            // Pushing from the right means the leftmost token pops first, which keeps the output
            // in source order.
            stack.Push(result);

            lambdas.Remove(s);
        }

        if (stack != null)
        {
            // The text before the first token is written only if any is left. Each written line is
            // indented against what filestr already holds.
            if (line.Length > 0)
                filestr.Append("\r\n" + GlobalClassConversion.IndentMemberLine(filestr, line));

            while (stack.Count > 0)
            {
                List<string> tuesday = stack.Pop();
                for (int i = 0; i < tuesday.Count; i++)
                    filestr.Append("\r\n" + GlobalClassConversion.IndentMemberLine(filestr, tuesday[i]));
            }

            return true;
        }

        return false;
    }
    /// <summary>
    /// Joins the lines with CRLF and converts them as one method-body fragment. It then replaces
    /// the list's contents in place, so the caller's list holds the converted lines. With a null
    /// clarification the text comes back unchanged.
    /// </summary>
    private static void ConvertLambdaBody(List<string> result, Clarification clarification)
    {
        string str = "";
        for (int i = 0; i < result.Count; i++)
        {
            string s = result[i];
            if (i > 0)
                str += "\r\n";
            str += s;
        }

        LogicException.ClearLogicExceptions();
        str = MainPass.ApplyWithClarification(str, clarification);

        result.Clear();
        result.AddRange(TextHelper.SplitLines(str));
    }
}
