/*
 * Converts source text line by line by passing each line to a Clarification's ProcessLine, after
 * LayoutLogic has first handled any line starting with '#'. Apply and ApplyWithClarification store
 * a cloned clarification in a static field, and Execute uses it for nested fragments such as
 * lambda bodies. A top-level run resets the shared conversion state before the loop. After the
 * loop it writes block end comments, flushes directive lines, and puts the collected includes and
 * using lines in front of the output.
 */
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
    /// Set only while an Apply call runs. Execute copies it into a local at the start, so clearing
    /// it after a nested call does not affect an outer Execute that is still running.
    /// </summary>
    private static Clarification clarification;
    internal static string Apply(string str, bool startInsideMethod = true, Clarification _clarification = null, bool forceIndent = false)
    {
        try
        {
            clarification = _clarification == null ? null : _clarification.Clone;

            // With a null clarification, Execute creates a new one using startInsideMethod.
            return Execute(str, true, forceIndent, startInsideMethod, false, "", null, null, null);
        }
        finally
        {
            clarification = null;
        }
    }
    internal static string ConvertStatement(string str, bool startInsideMethod = true, Clarification _clarification = null, bool forceIndent = false) => Apply(str, startInsideMethod, _clarification, forceIndent);
    internal static string ApplyWithClarification(string str, Clarification _clarification)
    {
        // Unlike Apply, a null clarification means no conversion at all.
        if (_clarification == null)
            return str;

        try
        {
            clarification = _clarification.Clone;

            // Forces method-body mode so the fragment's statements are treated as code inside a
            // method.
            clarification.SetInMethodBody(true);

            return Execute(str, true, true, true, false, "", null, null, null);
        }
        finally
        {
            clarification = null;
        }
    }
    public static string Execute(string str, bool isNestedFragment, bool forceIndent, bool startInsideMethod, bool useGlobalsClass, string fileName, HashSet<string> partialClassNames, MixedRealResults includeGuards, MixedRealContext conditionalMacros)
    {
        int st = Environment.TickCount;

        Stack<string> includeStack = new Stack<string>();

        StringBuilder file = new StringBuilder(str.Length);
        // Starts as the same builder as file. ProcessLine gets it by ref and can point it at
        // another builder.
        StringBuilder header = file;
        int outputLineCount = 0;

        Clarification cla;
        if (isNestedFragment && clarification != null)
            cla = clarification;
        else
        {
            cla = new Clarification();
            cla.SetInMethodBody(startInsideMethod);
        }

        Stack<Clarification> stackClarifications = new Stack<Clarification>();
        Stack<PreprocessBlock> preprocessBlock = new Stack<PreprocessBlock>();

        List<string> directiveLines = new List<string>();
        StringBuilder includes = new StringBuilder();

        List<string> _file = TextHelper.SplitLines(str);

        if (!isNestedFragment)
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
        // The count is checked again each time because ProcessLine can move index forward and
        // lines can be added to or removed from _file.
        while (index < _file.Count - 1)
        {
            if (AppCore.Cancel)
                return "";

            index++;

            string line = _file[index];
            // "ignore" lines are placeholders left by earlier steps and produce no output.
            if (line == "ignore")
                continue;

            if (bComp)
                DiagnosticLog.Trace(line, "MainPass.Execute", fileName, isNestedFragment);

            // The directive is handled here and the line is still passed to ProcessLine
            // afterwards.
            if (TextHelper.IsAt(line, 0, '#', true))
                LayoutLogic.HandleDirective(line.TrimStart(), _file, index, stackClarifications, ref cla, preprocessBlock);

            cla.ProcessLine(ref line, _file, ref index, isNestedFragment, forceIndent, directiveLines, includes, file, ref header, ref outputLineCount, useGlobalsClass, includeGuards, stackClarifications.Count > 0, conditionalMacros, includeStack, partialClassNames);
        }

        if (!isNestedFragment)
        {
            cla.WriteBlockEndComments(header);

            if (directiveLines.Count > 0)
                LineConversionSteps.FlushDirectiveLines(directiveLines, header, GlobalClassConversion.NamespaceAlreadyExists(header), ref outputLineCount);
        }

        if (!isNestedFragment)
            ConsoleInput.StdinText = ""; //reset stdin input

        if (bComp)
            DiagnosticLog.Record(fileName, Environment.TickCount - st, "MP");

        // Nested fragments return only their converted lines, with no includes or using lines.
        if (isNestedFragment)
            return file.ToString();

        string using_ = "";
        // Example: the namespace "System" gives "using System;", which is skipped if the includes
        // text already holds it outside strings.
        foreach (string s in cla.UsingTracker.Namespaces)
        {
            string u = "using " + s + ";";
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
            // Leading line breaks are removed from the body, so exactly one blank line separates
            // it from the includes.
            if (file.Length > 0)
                return includes.ToString() + "\r\n\r\n" + file.ToString().TrimStart('\r', '\n');
            else
            {
                // If there are includes but no body, the includes are returned only when
                // UsingsOnly is set; otherwise the result is empty.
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
