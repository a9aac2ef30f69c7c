/*
 * Fills a caller-supplied dictionary that maps each C++-specific ConversionIssue to its
 * CodeIssueCategory, which holds the message text, a NoteSeverity and a boolean flag.
 */
using System;
using System.Collections.Generic;

namespace CPlusToCSharpLogic;

internal static class CommentMessages
{
    /// <summary>
    /// Uses Dictionary.Add, so the dictionary must not already hold any of these keys: a second
    /// call on the same dictionary, or an earlier entry for one of these issues, throws
    /// ArgumentException before the remaining entries are added.
    /// </summary>
    public static void AddMessages(Dictionary<ConversionIssue, CodeIssueCategory> messages)
    {
        // The product name and target language name are read when this method runs and
        // concatenated into the text, so the stored messages keep the values current at
        // registration time and do not follow later changes.
        messages.Add(ConversionIssue.CoutBoolAlpha, new CodeIssueCategory("The cout 'boolalpha' manipulator is not converted by " + AppCore.CurrentProductName + ":", NoteSeverity.Task, true));
        messages.Add(ConversionIssue.CoutNoBoolAlpha, new CodeIssueCategory("The cout 'noboolalpha' manipulator is not converted by " + AppCore.CurrentProductName + ":", NoteSeverity.Task, true));
        messages.Add(ConversionIssue.CoutOct, new CodeIssueCategory("The cout 'oct' manipulator is not converted by " + AppCore.CurrentProductName + ":", NoteSeverity.Task, true));
        // Most entries are Task severity; the boolean flag is false here and for the user-defined
        // literal, anonymous namespace and FreeLibrary entries, and true for all the rest.
        messages.Add(ConversionIssue.DefineConstantsPreprocessorFlags, new CodeIssueCategory("Check to ensure that the necessary preprocessor flags are defined:", NoteSeverity.Task, false));
        messages.Add(ConversionIssue.NoEquivalentToCompareParameterOfStandardSort, new CodeIssueCategory("The 'Compare' parameter of std::sort produces a boolean value, while the .NET Comparison parameter produces a tri-state result:", NoteSeverity.Task, true));
        messages.Add(ConversionIssue.ContractAttributesNotConverted, new CodeIssueCategory("The contract attributes 'expects' and 'ensures' are not converted by " + AppCore.CurrentProductName + " unless you select the option to convert these:", NoteSeverity.Task, true));
        messages.Add(ConversionIssue.ContractAttributesConverted, new CodeIssueCategory("The contract attributes 'expects' or 'ensures' were converted by " + AppCore.CurrentProductName + ", but will require project-level adjustments to be effective:", NoteSeverity.Task, true));
        messages.Add(ConversionIssue.EnterTheDllNameInTheAttribute, new CodeIssueCategory("Enter the dll name in the following attribute:", NoteSeverity.Task, true));
        messages.Add(ConversionIssue.NoEquivalentToCPlusUserDefinedLiterals, new CodeIssueCategory("There is no equivalent in " + Target.TargetLanguageName + " to C++ user-defined literals:", NoteSeverity.Task, false));
        // AnonymousNamespace and NoEquivalentToFreeLibrary are the only entries with Note
        // severity.
        messages.Add(ConversionIssue.AnonymousNamespace, new CodeIssueCategory(Target.TargetLanguageName + " does not allow anonymous namespaces:", NoteSeverity.Note, false));
        messages.Add(ConversionIssue.FormatSpecifierCannotBeTranslated, new CodeIssueCategory("The following line has a C format specifier which cannot be directly translated to " + Target.TargetLanguageName + ":", NoteSeverity.Task, true));
        messages.Add(ConversionIssue.FormatSpecifierZeroPaddingWithMinimumWidth, new CodeIssueCategory("Zero padding is not converted when combined with a minimum width specifier:", NoteSeverity.Task, true));
        messages.Add(ConversionIssue.NoEquivalentToFreeLibrary, new CodeIssueCategory("There is no " + Target.TargetLanguageName + " equivalent to 'FreeLibrary':", NoteSeverity.Note, false));
        // ConstDelegates is the only entry registered as a Warning.
        messages.Add(ConversionIssue.ConstDelegates, new CodeIssueCategory("'const' delegates are not available in " + Target.TargetLanguageName + ":", NoteSeverity.Warning, true));
        messages.Add(ConversionIssue.FunctionPointerContainedUnconvertedModifier, new CodeIssueCategory("The original C++ function pointer contained an unconverted modifier:", NoteSeverity.Task, true));
    }
}
