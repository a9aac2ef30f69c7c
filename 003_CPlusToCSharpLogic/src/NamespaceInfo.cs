using System.Collections.Generic;

/// <summary>
/// One namespace of the source: the types it declares and the namespaces its using directives
/// import.
/// </summary>
internal sealed class NamespaceInfo
{
	public NamespaceInfo(string name)
	{
		Name = name;
	}

	public string Name { get; }
	public List<string> TypeNames { get; } = new List<string>();
	public List<UsingStruct> Usings { get; } = new List<UsingStruct>();

	public IReadOnlyList<UsingStruct> usingList => Usings;
}
