using System.Collections.Generic;

/// <summary>
/// Converts one piece of input in memory, without the project-level per-file passes, and leaves the
/// text in Output.
/// </summary>
internal sealed class InputConverter
{
    private readonly bool _isSnippet;
    private readonly string _fileName = string.Empty;
    private readonly bool _concatenateStringsWithNoKnownType;

    private readonly string _input = string.Empty;

    public string Output { get; private set; } = string.Empty;

    public InputConverter(string input, bool isSnippet, string fileName, bool concatenateStringsWithNoKnownType)
    {
        _input = input;
        _isSnippet = isSnippet;
        _fileName = fileName;
        _concatenateStringsWithNoKnownType = concatenateStringsWithNoKnownType;
    }
    public void Convert()
    {
        ConversionState.IsConverting = true;

        try
        {
            // Empty input leaves Output as an empty string.
            if (_input.Length > 0)
            {
                bool concatenateStringsWithNoKnownType = _concatenateStringsWithNoKnownType;
                MixedRealResults instancesWithPointerMembers = new MixedRealResults();
                MixedRealContext generatedForLoopIndexVariables = new MixedRealContext();

                string modifiedInput = MultiLineStatementLogic.JoinStatements(_input, true, _isSnippet, _fileName, ref concatenateStringsWithNoKnownType, instancesWithPointerMembers, generatedForLoopIndexVariables);
                if (AppCore.CancelRequested)
                {
                    return;
                }
                modifiedInput = MultiLineStatementLogic.ProcessMacros(modifiedInput, _fileName);
                if (AppCore.CancelRequested)
                {
                    return;
                }
                // Worked out once and passed to every later pass, unlike the project conversion
                // which always passes false.
                bool hasMacroOrEnum = AcquireSourceInfo.IsCodeSnippet(modifiedInput);
                AcquireSourceInfo.AcquireSourceInfoPass(modifiedInput, ConversionPass.OptimizeCode, hasMacroOrEnum, false, _fileName);
                if (AppCore.CancelRequested)
                {
                    return;
                }
                AcquireSourceInfo.AcquireSourceInfoPass(modifiedInput, ConversionPass.PreferChar, hasMacroOrEnum, false, _fileName);
                if (AppCore.CancelRequested)
                {
                    return;
                }
                AcquireSourceInfo.AcquireSourceInfoPass(modifiedInput, ConversionPass.PreferStringView, hasMacroOrEnum, concatenateStringsWithNoKnownType, _fileName);
                if (AppCore.CancelRequested)
                {
                    return;
                }
                AcquireSourceInfo.AcquireSourceInfoPass(modifiedInput, ConversionPass.VbUpgradeComments, hasMacroOrEnum, false, _fileName);
                if (AppCore.CancelRequested)
                {
                    return;
                }
                AcquireSourceInfo.AcquireSourceInfoPass(modifiedInput, ConversionPass.AddDorbevoCommentToCodeLines, hasMacroOrEnum, false, _fileName);
                if (AppCore.CancelRequested)
                {
                    return;
                }
                // A fresh set for each call, so static class names are never shared between
                // conversions.
                HashSet<string> staticClassNames = new HashSet<string>();
                modifiedInput = MainPass.Execute(modifiedInput, false, false, hasMacroOrEnum, concatenateStringsWithNoKnownType, _fileName, staticClassNames, instancesWithPointerMembers, generatedForLoopIndexVariables);
                if (AppCore.CancelRequested)
                {
                    return;
                }
                // Global definitions are always appended inline here, because one input gives no
                // separate globals file.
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

                // Define constants are appended to the same output rather than written to a
                // separate file.
                modifiedInput += DefineConstantsStore.ClassText;

                // The snippet flag is passed through only to this final pass.
                string definitions = FinalPass.Execute(modifiedInput, staticClassNames, _fileName, _isSnippet);
                if (AppCore.CancelRequested)
                {
                    return;
                }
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
