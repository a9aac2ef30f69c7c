namespace CPlusToCSharpLogic.ConversionHandlers.CompilerSpecificHandling.STL.General.STL_Algorithms;

/// <summary>
/// Access to the variables registered for the code being converted.
/// </summary>
internal static class CPlusBase
{
	/// <summary>
	/// The variables visible from the current line.
	/// </summary>
	public static VariableScopes CurrentVariableScopes()
	{
		return new VariableScopes();
	}

	/// <summary>
	/// Looks variables up in the registry of declared variables.
	/// </summary>
	internal sealed class VariableScopes
	{
		/// <summary>
		/// The variable with its declared type; null when the name is not a known variable.
		/// </summary>
		public STLContainers.Item FindVarType(string name)
		{
			if (string.IsNullOrWhiteSpace(name))
			{
				return null;
			}
			string declaredType = TypeInference.GetVariableType(name.Trim(), true);
			return string.IsNullOrEmpty(declaredType) ? null : new STLContainers.Item(name.Trim(), declaredType);
		}
	}
}
