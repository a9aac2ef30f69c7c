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
        Copyright_LorriVik_g31._g39 = true;

        try
        {
            // Empty input leaves Output as an empty string.
            if (_input.Length > 0)
            {
                bool concatenateStringsWithNoKnownType = _concatenateStringsWithNoKnownType;
                _g1552 instancesWithPointerMembers = new _g1552();
                _g1527 generatedForLoopIndexVariables = new _g1527();

                string modifiedInput = _g367.Copyright_LorriVik_g411(_input, true, _isSnippet, _fileName, ref concatenateStringsWithNoKnownType, instancesWithPointerMembers, generatedForLoopIndexVariables);
                if (AppCore._g68)
                {
                    return;
                }
                modifiedInput = _g367._g413(modifiedInput, _fileName);
                if (AppCore._g68)
                {
                    return;
                }
                // Worked out once and passed to every later pass, unlike the project conversion
                // which always passes false.
                bool hasMacroOrEnum = Copyright_LorriVik_g1._g9(modifiedInput);
                Copyright_LorriVik_g1._g4(modifiedInput, _g0.OptimizeCode, hasMacroOrEnum, false, _fileName);
                if (AppCore._g68)
                {
                    return;
                }
                Copyright_LorriVik_g1._g4(modifiedInput, _g0.PreferChar, hasMacroOrEnum, false, _fileName);
                if (AppCore._g68)
                {
                    return;
                }
                Copyright_LorriVik_g1._g4(modifiedInput, _g0.PreferStringView, hasMacroOrEnum, concatenateStringsWithNoKnownType, _fileName);
                if (AppCore._g68)
                {
                    return;
                }
                Copyright_LorriVik_g1._g4(modifiedInput, _g0.VbUpgradeComments, hasMacroOrEnum, false, _fileName);
                if (AppCore._g68)
                {
                    return;
                }
                Copyright_LorriVik_g1._g4(modifiedInput, _g0.AddDorbevoCommentToCodeLines, hasMacroOrEnum, false, _fileName);
                if (AppCore._g68)
                {
                    return;
                }
                // A fresh set for each call, so static class names are never shared between
                // conversions.
                HashSet<string> staticClassNames = new HashSet<string>();
                modifiedInput = _g2343._g4(modifiedInput, false, false, hasMacroOrEnum, concatenateStringsWithNoKnownType, _fileName, staticClassNames, instancesWithPointerMembers, generatedForLoopIndexVariables);
                if (AppCore._g68)
                {
                    return;
                }
                // Global definitions are always appended inline here, because one input gives no
                // separate globals file.
                if (_g652.Copyright_LorriVik_g666 == true)
                {
                    string globalDefinitionUsings = "";
                    foreach (string globalDefinition in _g652._g662)
                    {
                        if (globalDefinitionUsings.Length > 0)
                        {
                            globalDefinitionUsings += "\r\n\r\n";
                        }
                        globalDefinitionUsings += _g652._g668(globalDefinition, false);
                    }

                    modifiedInput += "\r\n\r\n" + globalDefinitionUsings;
                }

                // Define constants are appended to the same output rather than written to a
                // separate file.
                modifiedInput += _g1514.Copyright_LorriVik_g1526;

                // The snippet flag is passed through only to this final pass.
                string definitions = Copyright_LorriVik_g2311._g4(modifiedInput, staticClassNames, _fileName, _isSnippet);
                if (AppCore._g68)
                {
                    return;
                }
                Copyright_LorriVik_g2316._g2328(ref definitions);
                Output = definitions;
            }
        }
        finally
        {
            Copyright_LorriVik_g31._g39 = false;
        }
    }
}
