using System.Collections.Generic;

/// <summary>
/// Which standard library names the source brought into scope without "std::".
/// </summary>
internal static class UsingDeclarations
{
	private static readonly HashSet<string> _declaredNames = new HashSet<string>();

	/// <summary>
	/// "" asks whether "using namespace std;" is in effect. A name asks whether it can be used
	/// unqualified: through that directive or through "using std::name;".
	/// </summary>
	public static bool IsUsing(string name)
	{
		bool usingStd = NamespaceRegistry.Instance.IsUsedNamespace("std");
		if (string.IsNullOrEmpty(name))
			return usingStd;
		return usingStd || _declaredNames.Contains(name);
	}

	/// <summary>
	/// Records "using std::name;".
	/// </summary>
	public static void AddUsingDeclaration(string name)
	{
		string text = name.Trim().TrimEnd(';').Trim().Replace("::", ".");
		_declaredNames.Add(text.Substring(text.LastIndexOf('.') + 1));
	}

	public static void Clear()
	{
		_declaredNames.Clear();
	}
}
