using CPlusToCSharpLogic.Language.CodeFix;

/// <summary>
/// Names of the classes the converter creates.
/// </summary>
internal static class ClassNames
{
	/// <summary>
	/// The class that holds free functions and variables.
	/// </summary>
	public static string GlobalClass => GlobalClassConversion.DefaultGlobalClassName;
}
