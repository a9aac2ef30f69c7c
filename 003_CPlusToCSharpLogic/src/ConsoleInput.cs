/// <summary>
/// State of the main pass for console input and for output that has only using directives.
/// </summary>
internal static class ConsoleInput
{
	/// <summary>
	/// Text gathered for the standard-input helper while a file is converted; cleared after each
	/// full pass.
	/// </summary>
	public static string StdinText { get; set; } = "";

	/// <summary>
	/// When a pass produces using directives and no code, they are returned only if this is true;
	/// otherwise the result is empty. It is also true while the file's free members wait in the
	/// Globals classes, which are appended after the pass and need those directives.
	/// </summary>
	public static bool UsingsOnly
	{
		get => usingsOnly || CPlusToCSharpLogic.Language.CodeFix.GlobalClassConversion.ContainsClasslessClassScopeDeclarations;
		set => usingsOnly = value;
	}

	private static bool usingsOnly;
}
