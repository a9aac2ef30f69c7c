using System.Collections.Generic;
using CPlusToCSharpLogic;
using CPlusToCSharpLogic.Conversion;
using CPlusToCSharpLogic.Custom.Scope;

/// <summary>
/// Keeps one registry entry per signature: a definition registered after its header declaration
/// replaces the declaration's entry.
/// </summary>
internal static class MemberRegistry
{
	/// <summary>
	/// Removes an earlier function of the same class with the same name, static flag and
	/// parameters. key names the class list; "" means the function's own class.
	/// </summary>
	public static void RegisterTemplateFunction(Struct function, Dictionary<string, List<Struct>> functions, string key)
	{
		string className = key.Length > 0 ? key : function.InstanceName;
		if (!functions.TryGetValue(className, out List<Struct> classFunctions))
			return;
		classFunctions.RemoveAll(existing => existing.Definition.Name == function.Definition.Name && existing.Definition.IsStatic == function.Definition.IsStatic && AppData.Instance.ParameterListsMatch(existing.Members, function.Members));
	}

	/// <summary>
	/// Removes an earlier constructor of the current class with the same parameters.
	/// </summary>
	public static void RegisterConstructor(DeclarationQualifier constructor, Dictionary<string, List<DeclarationQualifier>> constructors)
	{
		if (!constructors.TryGetValue(CustomScope.Current.CurrentFullyQualifiedClassName, out List<DeclarationQualifier> classConstructors))
			return;
		classConstructors.RemoveAll(existing => existing.Line.Name == constructor.Line.Name && AppData.Instance.ParameterListsMatch(existing.Objs, constructor.Objs));
	}
}
