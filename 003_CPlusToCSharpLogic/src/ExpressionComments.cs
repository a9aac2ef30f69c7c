/*
 * Adds the expression and library-call issues to the caller's dictionary, under the same rule as
 * the other sets: Dictionary.Add throws on a repeated kind. Most entries are written out one by
 * one. The cout manipulators share one message form and are added in a loop over pairs of kind and
 * manipulator name. The target language name and the product name are each read once per call and
 * embedded in the messages.
 */
using System.Collections.Generic;
using LanguageConverter;

/// <summary>
/// Registers the comments raised while expressions and library calls are converted. The kinds must
/// not overlap the other registration sets.
/// </summary>
internal static class ExpressionComments
{
	public static void AddCommentDefinitions(Dictionary<ConversionIssue, CodeIssueCategory> comments)
	{
		string target = LanguageNames.TargetLanguage;

		comments.Add(ConversionIssue.CantSetMaximumStringWidthInFormatSpecifier, new CodeIssueCategory("A maximum string width cannot be set in a " + target + " format specifier:", NoteSeverity.Task, true));
		comments.Add(ConversionIssue.IteratorContext, new CodeIssueCategory("This use of an iterator cannot be converted in this context:", NoteSeverity.Task, false));
		// The name of the function is given with each comment.
		comments.Add(ConversionIssue.MemoryMgtFunction, new CodeIssueCategory("There is no equivalent in " + target + " to the memory management function '...':", NoteSeverity.Task, false));

		// Container and string members with no direct replacement. The call is left as it is.
		comments.Add(ConversionIssue.NoEquivalentToSTLListEraseMethod, new CodeIssueCategory("There is no direct equivalent to the STL list 'erase' method in " + target + ":", NoteSeverity.Task, false));
		comments.Add(ConversionIssue.NoEquivalentToSTLListInsertMethod, new CodeIssueCategory("There is no direct equivalent to the STL list 'insert' method in " + target + ":", NoteSeverity.Task, false));
		comments.Add(ConversionIssue.NoEquivalentToSTLQueueBackMethod, new CodeIssueCategory("There is no direct equivalent to the STL queue 'back' method in " + target + ":", NoteSeverity.Task, false));
		comments.Add(ConversionIssue.NoEquivalentToSTLVectorEraseMethod, new CodeIssueCategory("There is no direct equivalent to the STL vector 'erase' method in " + target + ":", NoteSeverity.Task, false));
		comments.Add(ConversionIssue.NoEquivalentToSTLVectorInsertMethod, new CodeIssueCategory("There is no direct equivalent to the STL vector 'insert' method in " + target + ":", NoteSeverity.Task, false));
		// Unlike the list and vector entries above, the std::string ones are limited to calls
		// whose result is used.
		comments.Add(ConversionIssue.NoEquivalentToStandardStringEraseIfUsedAsRValue, new CodeIssueCategory("There is no direct equivalent to the std::string 'erase' method in " + target + " when its result is used:", NoteSeverity.Task, false));
		comments.Add(ConversionIssue.NoEquivalentToStandardStringInsertIfUsedAsRValue, new CodeIssueCategory("There is no direct equivalent to the std::string 'insert' method in " + target + " when its result is used:", NoteSeverity.Task, false));
		comments.Add(ConversionIssue.NoEquivalentToStandardStringReplaceIfUsedAsRValue, new CodeIssueCategory("There is no direct equivalent to the std::string 'replace' method in " + target + " when its result is used:", NoteSeverity.Task, false));

		// Limited to typeid on an expression; typeid on a type name is not covered by this entry.
		comments.Add(ConversionIssue.ClassicTypeId, new CodeIssueCategory("There is no equivalent in " + target + " to 'typeid' applied to an expression:", NoteSeverity.Task, false));
		// A Note, not a Task: the message reports a replacement already made.
		comments.Add(ConversionIssue.SizeOfRatioWasReplaced, new CodeIssueCategory("The 'sizeof' ratio was replaced with the array's Length:", NoteSeverity.Note, true));

		// Lambdas.
		comments.Add(ConversionIssue.ConstexprLambda, new CodeIssueCategory("'constexpr' lambdas are not available in " + target + ":", NoteSeverity.Note, true));
		comments.Add(ConversionIssue.LambdasCapturingParameterPacksCannotBeConverted, new CodeIssueCategory("Lambdas capturing parameter packs cannot be converted to " + target + ":", NoteSeverity.Task, true));
		// The message warns of a behavior difference rather than a failure. C# lambdas share
		// captured locals by reference, so copies a C++ lambda takes by value are not kept.
		comments.Add(ConversionIssue.OnlyLambdasHavingAllLocalsPassedByReferenceCanBeConverted, new CodeIssueCategory("A " + target + " lambda sees every captured local by reference, so locals captured by value here may behave differently:", NoteSeverity.Task, true));

		// Stream formatting with no counterpart in the converted output. The 'fill' call is
		// commented out, so it needs no ORIGINAL LINE.
		string product = AppCore.CurrentProductName;
		// The flag is false here, while every manipulator entry in the loop below passes true.
		comments.Add(ConversionIssue.CoutFillFunction, new CodeIssueCategory("The cout 'fill' function is not converted by " + product + ", since " + target + " formatting pads with spaces only:", NoteSeverity.Task, false));
		// Each pair becomes one entry with the same severity and flag. For example, (CoutSetFill,
		// "setfill") gives "The cout 'setfill' manipulator is not converted by " plus the product
		// name and a colon. A new manipulator needs only a new pair, with a kind no other set
		// registers.
		foreach ((ConversionIssue kind, string manipulator) in new[]
		{
			(ConversionIssue.CoutSetBase, "setbase"), (ConversionIssue.CoutInternal, "internal"), (ConversionIssue.CoutSetFill, "setfill"),
			(ConversionIssue.CoutShowBase, "showbase"), (ConversionIssue.CoutNoShowBase, "noshowbase"),
			(ConversionIssue.CoutShowPoint, "showpoint"), (ConversionIssue.CoutNoShowPoint, "noshowpoint"),
			(ConversionIssue.CoutShowPos, "showpos"), (ConversionIssue.CoutNoShowPos, "noshowpos"),
			(ConversionIssue.CoutUnitBuf, "unitbuf"), (ConversionIssue.CoutNoUnitBuf, "nounitbuf"), (ConversionIssue.CoutFlush, "flush"),
		})
			comments.Add(kind, new CodeIssueCategory("The cout '" + manipulator + "' manipulator is not converted by " + product + ":", NoteSeverity.Task, true));
	}
}
