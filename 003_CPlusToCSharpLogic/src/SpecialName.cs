using CPlusToCSharpLogic.Language.CodeFix;

/// <summary>
/// Names the converter gives to the classes it generates.
/// </summary>
internal static class SpecialName
{
	/// <summary>
	/// The class that receives the converted global (namespace-scope) functions and
	/// constructors: the Globals class.
	/// </summary>
	internal const string GLOBAL_CONSTRUCTORS = GlobalClassConversion.DefaultGlobalClassName;
}
