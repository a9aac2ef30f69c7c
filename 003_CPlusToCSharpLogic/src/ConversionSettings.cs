/// <summary>
/// Facts about the file being converted that the value qualifier asks about.
/// </summary>
internal static class ConversionSettings
{
	/// <summary>
	/// The arithmetic operators an expression is split at, so that each operand can be cast on its
	/// own.
	/// </summary>
	public static readonly char[] MathOperators = { '+', '-', '*', '/', '%' };

	/// <summary>
	/// True for std::optional, also written optional while the std namespace or std::optional is in
	/// use.
	/// </summary>
	public static bool IsOptionalType(string typeName)
	{
		if (typeName == null)
			return false;
		string name = typeName.Trim();
		if (name == "std::optional")
			return true;
		return name == "optional" && (IsUsingNamespace(CPlusToCSharpLogic.STL.Constants.Cpp_Namespace_Keyword) || UsingDeclarations.IsUsing("optional"));
	}

	/// <summary>
	/// True while "using namespace ns;" is in effect for the file being converted. Only the using
	/// directives of the standard namespace are tracked.
	/// </summary>
	public static bool IsUsingNamespace(string ns)
	{
		if (ns == CPlusToCSharpLogic.STL.Constants.Cpp_Namespace_Keyword)
			return UsingDeclarations.IsUsing("");
		return false;
	}
}
