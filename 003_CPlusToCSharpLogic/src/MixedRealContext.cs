using System.Collections.Generic;

/// <summary>
/// The macros the first pass saw defined inside a conditional block (#if, #ifdef, #ifndef), so
/// the main pass can tell that replacing such a macro is only valid within that conditional scope.
/// One instance belongs to one conversion of one text.
/// </summary>
public sealed class MixedRealContext
{
	private readonly HashSet<string> conditionalMacros = new HashSet<string>();

	public MixedRealContext()
	{
	}

	/// <summary>
	/// Records a #define seen at the given #if nesting depth; only depths above zero are kept.
	/// </summary>
	internal void RecordDefine(string macroName, int conditionalDepth)
	{
		if (conditionalDepth > 0 && macroName.Length > 0)
			conditionalMacros.Add(macroName);
	}

	/// <summary>
	/// True when the first pass saw "#define macroName" inside a conditional block.
	/// </summary>
	public bool IsDefinedInConditional(string macroName)
	{
		return conditionalMacros.Contains(macroName);
	}

	internal void Clear()
	{
		conditionalMacros.Clear();
	}
}
