/*
 * Fills the caller's dictionary with one CodeIssueCategory per declaration issue, each holding a
 * message ending in a colon, a severity and a flag. Dictionary.Add throws on a key already
 * present, so this may run only once per dictionary, and no kind here may be registered by another
 * set. The target language name is read once and built into every message.
 */
using System.Collections.Generic;
using LanguageConverter;

/// <summary>
/// Registers the comments raised while declarations and names are converted. The kinds must not
/// overlap the other registration sets.
/// </summary>
internal static class DeclarationComments
{
	public static void AddCommentDefinitions(Dictionary<ConversionIssue, CodeIssueCategory> comments)
	{
		// Read at call time; messages built here do not follow a later change of the target
		// language.
		string target = LanguageNames.TargetLanguage;

		// Storage classes and modifiers removed from a declaration.
		comments.Add(ConversionIssue.AutoVariables, new CodeIssueCategory("The 'auto' storage class specifier is not available in " + target + ":", NoteSeverity.Note, true));
		comments.Add(ConversionIssue.RegisterVariables, new CodeIssueCategory("'register' variables are not available in " + target + ":", NoteSeverity.Note, true));
		comments.Add(ConversionIssue.HugeVariables, new CodeIssueCategory("'huge' is not available in " + target + ":", NoteSeverity.Note, true));
		comments.Add(ConversionIssue.ConstInitField, new CodeIssueCategory("'constinit' is not available in " + target + ":", NoteSeverity.Note, true));
		// The keyword names are part of the message text, so one kind and one note cover all four
		// keywords.
		comments.Add(ConversionIssue.SegmentRegisterKeywordsNotSupported, new CodeIssueCategory("The segment register keywords '_cs', '_ds', '_es' and '_ss' are not supported in " + target + ":", NoteSeverity.Note, true));

		// The entries in this group are Tasks, apart from CopyConstructor, which is the only
		// Warning in this set.
		comments.Add(ConversionIssue.TargetLanguageDoesNotAllowBitFields, new CodeIssueCategory(target + " does not allow bit fields:", NoteSeverity.Task, false));
		comments.Add(ConversionIssue.NoEquivalentToPointersToValueTypes, new CodeIssueCategory(target + " has no equivalent to pointers to value types:", NoteSeverity.Task, true));
		comments.Add(ConversionIssue.PointerArithmeticDetectedOnVariable, new CodeIssueCategory("Pointer arithmetic was detected on the following variable, which must be rewritten by hand:", NoteSeverity.Task, false));
		comments.Add(ConversionIssue.CopyConstructor, new CodeIssueCategory("The following line uses a copy constructor, which " + target + " types only have when one is written for them:", NoteSeverity.Warning, false));
		comments.Add(ConversionIssue.TemplateOnVariable, new CodeIssueCategory(target + " has no equivalent to C++ variable templates:", NoteSeverity.Task, false));

		// Declarations commented out in the output.
		comments.Add(ConversionIssue.DataMemberPointer, new CodeIssueCategory(target + " has no equivalent to C++ pointers to data members:", NoteSeverity.Task, false));
		// The only Note among the commented-out declarations; DataMemberPointer above is a Task.
		comments.Add(ConversionIssue.ExternVariableDeclarations, new CodeIssueCategory("'extern' variable declarations are not needed in " + target + ":", NoteSeverity.Note, false));

		comments.Add(ConversionIssue.MemberNamedSameAsNestedType, new CodeIssueCategory("Members cannot have the same name as a nested type:", NoteSeverity.Note, false));

		// Declarations that only the C++ compiler acts on; they are commented out in the output,
		// so the note needs no ORIGINAL LINE.
		comments.Add(ConversionIssue.NoEquivalentToEqualsDefault, new CodeIssueCategory(target + " has no equivalent to '= default' members, so this declaration was commented out:", NoteSeverity.Note, false));
		// Like the '= default' entry, a Note whose message itself says the declaration was
		// commented out.
		comments.Add(ConversionIssue.NoEquivalentToEqualsDelete, new CodeIssueCategory(target + " has no equivalent to '= delete' members, so this declaration was commented out:", NoteSeverity.Note, false));
		// Unlike the two entries above it, a Task, though its declaration is commented out the
		// same way.
		comments.Add(ConversionIssue.StaticAssert, new CodeIssueCategory(target + " has no compile-time assertion, so this 'static_assert' was commented out:", NoteSeverity.Task, false));
		comments.Add(ConversionIssue.UsingEnum, new CodeIssueCategory(target + " has no equivalent to 'using enum', so the enum's members must be qualified by hand:", NoteSeverity.Task, false));
		comments.Add(ConversionIssue.NoEquivalentToCPlusTemplatesAliases, new CodeIssueCategory(target + " has no equivalent to C++ alias templates:", NoteSeverity.Task, false));
	}
}
