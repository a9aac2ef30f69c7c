/*
 * Runs one piece of source through the conversion pipeline. Statements are joined, macros are
 * processed, five information passes run over the same text, and then the main pass runs. The
 * global-class text and the define-constants text are appended, the final pass runs, and any
 * needed helper classes are added. Convert must be called before Output is read. Output stays
 * empty when the input is empty or when a cancel is seen between steps.
 * ConversionState.IsConverting is true for the whole call and is cleared in finally, even on an
 * early return or an exception.
 */
using System.Collections.Generic;

internal sealed class InputConverter
{
    private readonly bool _isSnippet;
    private readonly string _fileName = string.Empty;
    private readonly bool _useGlobalsClass;

    private readonly string _input = string.Empty;

    public string Output { get; private set; } = string.Empty;

    public InputConverter(string input, bool isSnippet, string fileName, bool useGlobalsClass)
    {
        _input = input;
        _isSnippet = isSnippet;
        _fileName = fileName;
        _useGlobalsClass = useGlobalsClass;
    }
    public void Convert()
    {
        ConversionState.IsConverting = true;

        try
        {
            if (_input.Length > 0)
            {
                // The value is copied to a local because a readonly field cannot be passed by ref
                // here. JoinStatements may change the copy, and that result, not the constructor's
                // value, then drives the PreferStringView pass and MainPass.
                bool useGlobalsClass = _useGlobalsClass;
                // The same two instances are handed to both JoinStatements and MainPass, so
                // whatever the first call records is what the second one sees.
                MixedRealResults includeGuards = new MixedRealResults();
                MixedRealContext conditionalMacros = new MixedRealContext();

                string modifiedInput = MultiLineStatementLogic.JoinStatements(_input, true, _isSnippet, _fileName, ref useGlobalsClass, includeGuards, conditionalMacros);
                // Cancellation is checked after each step. An early return leaves Output as the
                // empty string.
                if (AppCore.CancelRequested)
                {
                    return;
                }
                modifiedInput = MultiLineStatementLogic.ProcessMacros(modifiedInput, _fileName);
                if (AppCore.CancelRequested)
                {
                    return;
                }
                // The snippet flag for the passes is worked out again from the joined text.
                // _isSnippet itself reaches only JoinStatements and FinalPass.
                bool isCodeSnippet = AcquireSourceInfo.IsCodeSnippet(modifiedInput);
                // The pass results are not used here, and modifiedInput does not change between
                // the five calls. Only the PreferStringView pass receives useGlobalsClass; the
                // others get false.
                AcquireSourceInfo.AcquireSourceInfoPass(modifiedInput, ConversionPass.OptimizeCode, isCodeSnippet, false, _fileName);
                if (AppCore.CancelRequested)
                {
                    return;
                }
                AcquireSourceInfo.AcquireSourceInfoPass(modifiedInput, ConversionPass.PreferChar, isCodeSnippet, false, _fileName);
                if (AppCore.CancelRequested)
                {
                    return;
                }
                AcquireSourceInfo.AcquireSourceInfoPass(modifiedInput, ConversionPass.PreferStringView, isCodeSnippet, useGlobalsClass, _fileName);
                if (AppCore.CancelRequested)
                {
                    return;
                }
                AcquireSourceInfo.AcquireSourceInfoPass(modifiedInput, ConversionPass.VbUpgradeComments, isCodeSnippet, false, _fileName);
                if (AppCore.CancelRequested)
                {
                    return;
                }
                AcquireSourceInfo.AcquireSourceInfoPass(modifiedInput, ConversionPass.AddDorbevoCommentToCodeLines, isCodeSnippet, false, _fileName);
                if (AppCore.CancelRequested)
                {
                    return;
                }
                // A fresh set for each call, so partial class names are never shared between
                // conversions.
                HashSet<string> partialClassNames = new HashSet<string>();
                modifiedInput = MainPass.Execute(modifiedInput, false, false, isCodeSnippet, useGlobalsClass, _fileName, partialClassNames, includeGuards, conditionalMacros);
                if (AppCore.CancelRequested)
                {
                    return;
                }
                // When declarations outside any class were found, every global class text is
                // joined with blank lines and appended after the converted code. Example: keys A
                // and B append "\r\n\r\n" + "A-text\r\n\r\nB-text".
                if (GlobalClassConversion.ContainsClasslessClassScopeDeclarations == true)
                {
                    string globalDefinitionUsings = "";
                    foreach (string globalDefinition in GlobalClassConversion.GlobalClassNamespaceKeys)
                    {
                        if (globalDefinitionUsings.Length > 0)
                        {
                            globalDefinitionUsings += "\r\n\r\n";
                        }
                        globalDefinitionUsings += GlobalClassConversion.GetClasslessGlobalClass(globalDefinition, false);
                    }

                    modifiedInput += "\r\n\r\n" + globalDefinitionUsings;
                }

                // The define-constants text is appended unconditionally, so an empty store adds
                // nothing.
                modifiedInput += DefineConstantsStore.ClassText;

                string definitions = FinalPass.Execute(modifiedInput, partialClassNames, _fileName, _isSnippet);
                if (AppCore.CancelRequested)
                {
                    return;
                }
                // Helper classes are appended to the final-pass text by reference before it
                // becomes Output.
                HelperClassRegistry.AppendNeededHelperClasses(ref definitions);
                Output = definitions;
            }
        }
        finally
        {
            ConversionState.IsConverting = false;
        }
    }
}
