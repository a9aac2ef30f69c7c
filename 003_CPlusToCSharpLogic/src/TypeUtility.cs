using CPlusToCSharpLogic;

/// <summary>
/// Questions about the parameter types of registered classes.
/// </summary>
internal static class TypeUtility
{
	/// <summary>
	/// True when the parameter's declared type is only a template parameter of className (a
	/// type expansion): its conversion is then built from the declared parts fromType,
	/// asteriskS and referenceOperator instead of the one stored with the parameter. With
	/// resolveArgument set, a template parameter that the current class fixes by name is
	/// replaced in fromType.
	/// </summary>
	public static bool HasJustTypeExpansion(string className, string originalType, string method, ref string fromType, ref string asteriskS, ref string referenceOperator, bool resolveArgument)
	{
		if (string.IsNullOrEmpty(className) || string.IsNullOrEmpty(originalType))
			return false;
		UserCode info = AppData.Instance.ResolveClass(className);
		if (info == null || info.TemplateArity == 0)
			return false;
		string typeName = TypeAnalysis.GetTypeName(originalType);
		int index = -1;
		for (int i = 0; i < info.TemplateParameters.Count; i++)
			if (info.TemplateParameters[i] == typeName)
				index = i;
		if (index == -1)
			return false;
		if (resolveArgument && AppData.Instance.IsTypeAlias(typeName) && AppData.Instance.TryGetTypeAlias(typeName, 0, out TypeAlias alias))
			fromType = alias.ActualType;
		return true;
	}
}
