using System.Collections.Generic;
using CSharpLogic;

/// <summary>
/// Edits of the registry's list of free and local variables.
/// </summary>
internal static class MethodListHelpers
{
	/// <summary>
	/// Removes every entry with that original name.
	/// </summary>
	public static void RemoveMethod(string name, List<VariableConversion> methods)
	{
		methods.RemoveAll(method => method.OriginalName == name);
	}
}
