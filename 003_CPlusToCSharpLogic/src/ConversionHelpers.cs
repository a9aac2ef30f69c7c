using System.Collections.Generic;
using CSharpLogic;

/// <summary>
/// Upkeep of the registry's list of free and local variables while a body is converted.
/// </summary>
internal static class ConversionHelpers
{
	/// <summary>
	/// A block at blockDepth has closed (the caller passes the block stack's count after the pop
	/// plus one): the local variables and parameters registered at that depth or deeper go out of
	/// scope and leave methods. Entries at depth 0 (method parameters) stay until a new entry of
	/// the same name replaces them.
	/// </summary>
	public static void AddMethod(int blockDepth, List<VariableConversion> methods)
	{
		if (blockDepth < 1)
			return;
		methods.RemoveAll(method => method.DeclarationIndex >= blockDepth);
	}
}
