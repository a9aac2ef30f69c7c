using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.Linq;
using System.Text;
using CPlusToCSharpLogic.Custom.Scope;
using CPlusToCSharpLogic.Language.CodeFix;

public static class MainPass
{
    /// <summary>
    /// Set only during Apply or ApplyWithClarification and always reset in finally, so a later
    /// Execute call without a clarification builds its own.
    /// </summary>
    private static Clarification clarification;
    internal static string Apply(string str, bool statements2 = true, Clarification _clarification = null, bool TYPETPost = false)
    {
        try
        {
            // A snapshot is used so that conversion inside the call does not change the caller's
            // clarification.
            clarification = _clarification == null ? null : _clarification.Clone;

            return Execute(str, true, TYPETPost, statements2, false, "", null, null, null);
        }
        finally
        {
            clarification = null;
        }
    }
    internal static string ConvertStatement(string str, bool statements2 = true, Clarification _clarification = null, bool TYPETPost = false) => Apply(str, statements2, _clarification, TYPETPost);
    internal static string ApplyWithClarification(string str, Clarification _clarification)
    {
        // Without a clarification the text comes back unconverted.
        if (_clarification == null)
            return str;

        try
        {
            clarification = _clarification.Clone;

            clarification.SetInMethodBody(true);

            return Execute(str, true, true, true, false, "", null, null, null);
        }
        finally
        {
            clarification = null;
        }
    }
    public static string Execute(string str, bool statements1, bool TYPETPost, bool statements2, bool oneLine, string traceName, HashSet<string> forwardDeclarations, MixedRealResults m, MixedRealContext mixedReal)
    {
        int st = Environment.TickCount;

        Stack<string> ternaryStack = new Stack<string>();

        StringBuilder file = new StringBuilder(str.Length);
        StringBuilder header = file;
        int headers = 0;

        Clarification cla;
        if (statements1 && clarification != null)
            cla = clarification;
        else
        {
            cla = new Clarification();
            cla.SetInMethodBody(statements2);
        }

        Stack<Clarification> stackClarifications = new Stack<Clarification>();
        Stack<PreprocessBlock> preprocessBlock = new Stack<PreprocessBlock>();

        List<string> lambdas = new List<string>();
        StringBuilder includes = new StringBuilder();

        List<string> _file = TextHelper.SplitLines(str);

        // Typedefs, namespaces, defines and aliases are reset only for a top-level pass, so nested
        // passes keep the enclosing file's state.
        if (!statements1)
        {
            // The source-info passes are done: the scope now belongs to the conversion.
            CustomScope.Current.Initialize(false);

            PreprocessBlock.Defines.Reset(false);

            MultiLineStatementLogic.RemoveContinuations(_file);

            TypedefLogic.ClearTypedefs();
            TypedefLogic.ClearNamespaces();

            UsingAliasDirectiveLogic.Clear();

            MultiLineStatementLogic.PrepareLines(_file);
        }

        bool bComp = DiagnosticLog.Enabled;

        int index = -1;
        // index is advanced by the loop and may also be moved by ProcessLine, which can remove
        // lines from _file.
        while (index < _file.Count - 1)
        {
            if (AppCore.Cancel)
                return "";

            index++;

            string line = _file[index];
            // Lines marked "ignore" are skipped.
            if (line == "ignore")
                continue;

            if (bComp)
                DiagnosticLog.Trace(line, "MainPass.Execute", traceName, statements1);

            if (TextHelper.IsAt(line, 0, '#', true))
                LayoutLogic.HandleDirective(line.TrimStart(), _file, index, stackClarifications, ref cla, preprocessBlock);

            cla.ProcessLine(ref line, _file, ref index, statements1, TYPETPost, lambdas, includes, file, ref header, ref headers, oneLine, m, stackClarifications.Count > 0, mixedReal, ternaryStack, forwardDeclarations);
        }

        if (!statements1)
        {
            cla.WriteBlockEndComments(header);

            if (lambdas.Count > 0)
                LineConversionSteps.FlushDirectiveLines(lambdas, header, GlobalClassConversion.NamespaceAlreadyExists(header), ref headers);
        }

        if (!statements1)
            ConsoleInput.StdinText = ""; //reset stdin input

        if (bComp)
            DiagnosticLog.Record(traceName, Environment.TickCount - st, "MP");

        if (statements1)
            return file.ToString();

        string using_ = "";
        foreach (string s in cla.UsingTracker.Namespaces)
        {
            string u = "using " + s + ";";
            // A using directive already present in the includes is not added a second time.
            if (TextHelper.IndexOfOutsideStrings(includes.ToString(), u, 0, true) == -1)
            {
                if (using_.Length > 0)
                    using_ += "\r\n";
                using_ += u;
            }
        }
        if (using_.Length > 0)
        {
            if (includes.Length == 0)
                includes.Append(using_);
            else
                includes.Append("\r\n" + using_);
        }


        if (includes.Length > 0)
        {
            if (file.Length > 0)
                return includes.ToString() + "\r\n\r\n" + file.ToString().TrimStart('\r', '\n');
            else
            {
                // When only includes are produced, they are returned only if UsingsOnly is set;
                // otherwise the result is empty.
                if (ConsoleInput.UsingsOnly)
                    return includes.ToString();
                else
                    return "";
            }
        }
        else
            return file.ToString();
    }
}
