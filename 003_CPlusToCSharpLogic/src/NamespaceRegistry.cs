using System.Collections.Generic;
using CPlusToCSharpLogic.Custom.Scope;

/// <summary>
/// The namespaces of the source and the using directives in each of them, filled by the
/// source-info passes.
/// </summary>
internal sealed class NamespaceRegistry
{
	private readonly Dictionary<string, NamespaceInfo> _namespaces = new();

	private NamespaceRegistry()
	{
	}

	public static NamespaceRegistry Instance { get; } = new NamespaceRegistry();

	public static void Clear()
	{
		Instance._namespaces.Clear();
		UsingDeclarations.Clear();
	}

	/// <summary>
	/// Records that the namespace (and each namespace enclosing it) exists and declares the type.
	/// </summary>
	public static void AddType(string namespaceName, string typeName)
	{
		NamespaceInfo info = Instance.GetOrAdd(namespaceName);
		if (info != null && !info.TypeNames.Contains(typeName))
			info.TypeNames.Add(typeName);
	}

	/// <summary>
	/// Records "using namespace name;" in the namespace the scope is in. The imported namespace is
	/// kept as written, with '.' separators, and qualified by the current namespace.
	/// </summary>
	public static void AddUsingNamespace(string name)
	{
		string written = name.Trim();
		string dotted = Normalize(written);
		if (dotted.Length == 0)
			return;
		string current = Normalize(CustomScope.Current.FullNamespace);
		NamespaceInfo info = Instance.GetOrAdd(current) ?? Instance.GetOrAddGlobal();
		string qualified = current.Length > 0 ? current + "." + dotted : dotted;
		foreach (UsingStruct existing in info.usingList)
			if (existing.item2 == dotted)
				return;
		info.Usings.Add(new UsingStruct(written, dotted, qualified));
	}

	public bool isNamespace(string name)
	{
		string dotted = Normalize(name);
		return dotted.Length > 0 && _namespaces.ContainsKey(dotted);
	}

	public bool tryGetNamespace(string name, out NamespaceInfo info)
	{
		return _namespaces.TryGetValue(Normalize(name), out info);
	}

	/// <summary>
	/// True when some namespace, or the global scope, has a using directive for the namespace.
	/// </summary>
	public bool IsUsedNamespace(string name)
	{
		string dotted = Normalize(name);
		foreach (NamespaceInfo info in _namespaces.Values)
			foreach (UsingStruct usingStruct in info.usingList)
				if (usingStruct.item2 == dotted)
					return true;
		return false;
	}

	private NamespaceInfo GetOrAdd(string namespaceName)
	{
		string dotted = Normalize(namespaceName);
		if (dotted.Length == 0)
			return null;
		// Every enclosing namespace is a namespace too: "a.b" records "a".
		int dot = dotted.IndexOf('.');
		while (dot > -1)
		{
			string outer = dotted.Substring(0, dot);
			if (!_namespaces.ContainsKey(outer))
				_namespaces.Add(outer, new NamespaceInfo(outer));
			dot = dotted.IndexOf('.', dot + 1);
		}
		if (!_namespaces.TryGetValue(dotted, out NamespaceInfo info))
		{
			info = new NamespaceInfo(dotted);
			_namespaces.Add(dotted, info);
		}
		return info;
	}

	/// <summary>
	/// The global scope is kept under "" and is no namespace for isNamespace.
	/// </summary>
	private NamespaceInfo GetOrAddGlobal()
	{
		if (!_namespaces.TryGetValue("", out NamespaceInfo info))
		{
			info = new NamespaceInfo("");
			_namespaces.Add("", info);
		}
		return info;
	}

	private static string Normalize(string name)
	{
		return (name ?? "").Replace("::", ".").Trim().Trim('.');
	}
}
