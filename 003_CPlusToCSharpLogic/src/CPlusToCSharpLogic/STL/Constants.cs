namespace CPlusToCSharpLogic.STL;

/// <summary>
/// Names of the C++ standard library.
/// </summary>
internal static class Constants
{
	/// <summary>
	/// The standard library namespace; "std::x" may be written "x" while "using namespace std;" is in
	/// effect.
	/// </summary>
	public const string Cpp_Namespace_Keyword = "std";
}
