using CPlusToCSharpLogic;
using CPlusToCSharpLogic.Custom.Scope;

/// <summary>
/// Resolves the expression before a '.' to the registered class of its type.
/// </summary>
internal static class TypeLookup
{
	/// <summary>
	/// isTypeQualifier is set when the qualifier is itself a type name (a static access). Null
	/// when the qualifier's type is not a registered class.
	/// </summary>
	public static ResolvedType? Resolve(string qualifier, out bool isTypeQualifier)
	{
		isTypeQualifier = false;
		string text = qualifier.Replace("::", ".").Replace("->", ".").Trim();
		if (text.Length == 0)
			return null;
		if (text == "this" || text == "(*this)")
		{
			string current = CustomScope.Current.CurrentFullyQualifiedClassName;
			return current.Length > 0 ? new ResolvedType(current) : null;
		}
		UserCode type = AppData.Instance.ResolveClass(text);
		if (type != null)
		{
			isTypeQualifier = true;
			return new ResolvedType(type.FullName);
		}
		string typeName = AppData.Instance.GetVariableType(text, false);
		if (typeName.Length == 0)
			return null;
		UserCode variableType = AppData.Instance.ResolveClass(typeName);
		return variableType != null ? new ResolvedType(variableType.FullName) : null;
	}
}
