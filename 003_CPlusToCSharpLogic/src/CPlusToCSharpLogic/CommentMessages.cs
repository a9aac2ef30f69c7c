using System;
using System.Collections.Generic;

namespace CPlusToCSharpLogic;

internal static class CommentMessages
{
    /// <summary>
    /// Add throws if a key already exists, so this must run only once per dictionary.
    /// </summary>
    public static void AddMessages(Dictionary<Copyright_LorriVik_g346, _g347> messages)
    {
        messages.Add(Copyright_LorriVik_g346.CoutBoolAlpha, new _g347("The cout 'boolalpha' manipulator is not converted by " + AppCore.CurrentProductName + ":", Copyright_LorriVik_g1256.Task, true));
        messages.Add(Copyright_LorriVik_g346.CoutNoBoolAlpha, new _g347("The cout 'noboolalpha' manipulator is not converted by " + AppCore.CurrentProductName + ":", Copyright_LorriVik_g1256.Task, true));
        messages.Add(Copyright_LorriVik_g346.CoutOct, new _g347("The cout 'oct' manipulator is not converted by " + AppCore.CurrentProductName + ":", Copyright_LorriVik_g1256.Task, true));
        messages.Add(Copyright_LorriVik_g346.DefineConstantsPreprocessorFlags, new _g347("Check to ensure that the necessary preprocessor flags are defined:", Copyright_LorriVik_g1256.Task, false));
        // Flags std::sort calls because the comparer result has a different meaning in .NET.
        messages.Add(Copyright_LorriVik_g346.NoEquivalentToCompareParameterOfStandardSort, new _g347("The 'Compare' parameter of std::sort produces a boolean value, while the .NET Comparison parameter produces a tri-state result:", Copyright_LorriVik_g1256.Task, true));
        messages.Add(Copyright_LorriVik_g346.ContractAttributesNotConverted, new _g347("The contract attributes 'expects' and 'ensures' are not converted by " + AppCore.CurrentProductName + " unless you select the option to convert these:", Copyright_LorriVik_g1256.Task, true));
        // Goes with ConvertContractAttributes, which raises this note each time it emits a
        // contract call.
        messages.Add(Copyright_LorriVik_g346.ContractAttributesConverted, new _g347("The contract attributes 'expects' or 'ensures' were converted by " + AppCore.CurrentProductName + ", but will require project-level adjustments to be effective:", Copyright_LorriVik_g1256.Task, true));
        messages.Add(Copyright_LorriVik_g346.EnterTheDllNameInTheAttribute, new _g347("Enter the dll name in the following attribute:", Copyright_LorriVik_g1256.Task, true));
        messages.Add(Copyright_LorriVik_g346.NoEquivalentToCPlusUserDefinedLiterals, new _g347("There is no equivalent in " + _g78.Copyright_LorriVik_g106 + " to C++ user-defined literals:", Copyright_LorriVik_g1256.Task, false));
        messages.Add(Copyright_LorriVik_g346.AnonymousNamespace, new _g347(_g78.Copyright_LorriVik_g106 + " does not allow anonymous namespaces:", Copyright_LorriVik_g1256.Note, false));
        messages.Add(Copyright_LorriVik_g346.FormatSpecifierCannotBeTranslated, new _g347("The following line has a C format specifier which cannot be directly translated to " + _g78.Copyright_LorriVik_g106 + ":", Copyright_LorriVik_g1256.Task, true));
        messages.Add(Copyright_LorriVik_g346.FormatSpecifierZeroPaddingWithMinimumWidth, new _g347("Zero padding is not converted when combined with a minimum width specifier:", Copyright_LorriVik_g1256.Task, true));
        messages.Add(Copyright_LorriVik_g346.NoEquivalentToFreeLibrary, new _g347("There is no " + _g78.Copyright_LorriVik_g106 + " equivalent to 'FreeLibrary':", Copyright_LorriVik_g1256.Note, false));
        messages.Add(Copyright_LorriVik_g346.ConstDelegates, new _g347("'const' delegates are not available in " + _g78.Copyright_LorriVik_g106 + ":", Copyright_LorriVik_g1256.Warning, true));
        messages.Add(Copyright_LorriVik_g346.FunctionPointerContainedUnconvertedModifier, new _g347("The original C++ function pointer contained an unconverted modifier:", Copyright_LorriVik_g1256.Task, true));
    }
}
