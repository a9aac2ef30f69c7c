using System.Collections.Generic;

/// <summary>
/// The typedef names (typedef name -> aliased type) and namespace aliases ("namespace fs = a::b;",
/// alias -> namespace) met in the file being converted. A top-level main pass starts from empty
/// maps, so one file's names do not reach the next.
/// </summary>
internal static class TypedefLogic
{
	private static readonly Dictionary<string, string> typedefs = new Dictionary<string, string>();
	private static readonly Dictionary<string, string> namespaceAliases = new Dictionary<string, string>();

	internal static void AddTypedef(string name, string type) => typedefs[name] = type;

	internal static bool TryGetTypedef(string name, out string type) => typedefs.TryGetValue(name, out type);

	internal static void AddNamespaceAlias(string alias, string namespaceName) => namespaceAliases[alias] = namespaceName;

	internal static bool TryGetNamespaceAlias(string alias, out string namespaceName) => namespaceAliases.TryGetValue(alias, out namespaceName);

	internal static void ClearTypedefs() => typedefs.Clear();

	internal static void ClearNamespaces() => namespaceAliases.Clear();
}
