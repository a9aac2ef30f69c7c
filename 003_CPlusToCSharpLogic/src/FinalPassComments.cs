/*
 * Fills the shared table that maps each comment kind to the message text, severity and flag used
 * when notes, warnings and tasks are written into converted output. Three other contributors add
 * their definitions first, and then this class adds the entries for the final pass and related
 * conversions.
 */
using System.Collections.Generic;

internal static class FinalPassComments
{
	/// <summary>
	/// Dictionary.Add throws on a key that is already present, so each kind may be defined by only
	/// one contributor, and a second call on the same dictionary fails. Messages that embed the
	/// product name or the target language name read those values at the time of this call.
	/// </summary>
	public static void AddComments(Dictionary<CommentKind, CommentDefinition> comments)
	{
		ConversionComments.AddCommentDefinitions(comments);
		DeclarationComments.AddCommentDefinitions(comments);
		ExpressionComments.AddCommentDefinitions(comments);
		comments.Add(CommentKind.LoadLibrary, new CommentDefinition("... is assigned the value 'new System.IntPtr()' in order to preserve the value of subsequent comparisons of ... to 'null'. Each subsequent call to 'GetProcAddress' with a first argument of ... will result in the creation of a new 'DllImport' stub:", CommentSeverity.Note, true));
		comments.Add(CommentKind.ReadOnlyCollection, new CommentDefinition("Unlike C++ 'const' collections, .NET read-only collections allow modification of element state within the collection:", CommentSeverity.Warning, true));
		comments.Add(CommentKind.TemplatedLambda, new CommentDefinition("Templated lambdas are not converted by " + AppCore.CurrentProductName + ":", CommentSeverity.Task, true));
		comments.Add(CommentKind.CPlusTemplateSpecifierWasReplaced, new CommentDefinition("The original C++ template specifier was replaced with a " + LanguageNames.TargetLanguage + " generic specifier, which may not produce the same behavior:", CommentSeverity.Warning, true));
		// From this entry on, the last argument is false except for the volatile and throw-clause
		// entries.
		comments.Add(CommentKind.MultipleInheritance, new CommentDefinition("Multiple inheritance is not available in " + LanguageNames.TargetLanguage + ":", CommentSeverity.Task, false));
		comments.Add(CommentKind.NoEquivalentToStdFormatType, new CommentDefinition("There is no equivalent in " + LanguageNames.TargetLanguage + " to this std::format presentation type:", CommentSeverity.Task, false));
		comments.Add(CommentKind.NoEquivalentToStdFormatSignOption, new CommentDefinition("There is no equivalent in " + LanguageNames.TargetLanguage + " to the std::format sign option:", CommentSeverity.Task, false));
		comments.Add(CommentKind.NoEquivalentToStdFormatAlternateForm, new CommentDefinition("There is no equivalent in " + LanguageNames.TargetLanguage + " to std::format 'alternate form':", CommentSeverity.Task, false));
		comments.Add(CommentKind.NoEquivalentToStdFormatFillChar, new CommentDefinition("There is no equivalent in " + LanguageNames.TargetLanguage + " to the std::format fill character specified:", CommentSeverity.Task, false));
		comments.Add(CommentKind.NoEquivalentToStdFormatCenterAlignment, new CommentDefinition("There is no equivalent in " + LanguageNames.TargetLanguage + " to std::format center alignment:", CommentSeverity.Task, false));
		comments.Add(CommentKind.MembersCannotBeNamedSameAsEnclosingType, new CommentDefinition("Members cannot have the same name as their enclosing type:", CommentSeverity.Note, false));
		comments.Add(CommentKind.FieldNameConflictsWithMethodName, new CommentDefinition("Field name conflicts with a method name of the current type:", CommentSeverity.Note, false));
		comments.Add(CommentKind.MethodNameConflictsWithOtherMethodName, new CommentDefinition("Method name conflicts with another method's changed name:", CommentSeverity.Note, false));
		comments.Add(CommentKind.ComparisonInvolvingNullableTypeInstances, new CommentDefinition("Comparisons involving nullable type instances will need to be rewritten since comparison rules are different between C++ optional and System.Nullable:", CommentSeverity.Task, false));
		comments.Add(CommentKind.CannotAssignLambdaToVar, new CommentDefinition("Lambda expressions cannot be assigned to 'var':", CommentSeverity.Task, false));
		comments.Add(CommentKind.NoEquivalentToVolatileVariables, new CommentDefinition("'volatile' has a different meaning in C#:", CommentSeverity.Task, true));
		// FinalPass writes this when a top-level #define or #undef cannot be moved because an
		// earlier #if or #elif test uses its symbol.
		comments.Add(CommentKind.TestForThisDefineOccursBeforeTheDefine, new CommentDefinition("A test for this #define occurs before this statement, so this statement cannot be moved to the top of the file:", CommentSeverity.Task, false));
		comments.Add(CommentKind.StaticLocalVariableMoved, new CommentDefinition("This static local variable declaration (not allowed in C#) has been moved just prior to the method:", CommentSeverity.Note, false));
		comments.Add(CommentKind.StaticLocalVariable, new CommentDefinition("This was formerly a static local variable declaration (not allowed in C#):", CommentSeverity.Note, false));
		comments.Add(CommentKind.MethodThrowClause, new CommentDefinition("Throw clauses are not available in C#:", CommentSeverity.Warning, true));
		comments.Add(CommentKind.PragmaDirective, new CommentDefinition("There is no equivalent to most C++ 'pragma' directives in C#:", CommentSeverity.Task, false));
		comments.Add(CommentKind.UsingDirective, new CommentDefinition("Instead of '#using', in C# add a project reference:", CommentSeverity.Task, false));
		comments.Add(CommentKind.SettingOrComparingDefineConstants, new CommentDefinition("C# does not allow setting or comparing #define constants:", CommentSeverity.Task, false));
		comments.Add(CommentKind.OperatorCannotBeOverloaded, new CommentDefinition("The ... operator cannot be overloaded in C#:", CommentSeverity.Task, false));
	}
}
