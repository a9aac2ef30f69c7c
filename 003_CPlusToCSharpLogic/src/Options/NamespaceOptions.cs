namespace Options;

/// <summary>
/// Namespace settings of the converted files.
/// </summary>
public static class NamespaceOptions
{
	private static readonly SortedSet<string> _sourceNamespaces = new SortedSet<string>(StringComparer.Ordinal);

	/// <summary>
	/// When not empty, a file whose first type declaration comes before any namespace of its own is
	/// wrapped in "namespace DefaultNamespace { ... }".
	/// </summary>
	public static string DefaultNamespace { get; set; } = "";

	public static NamespaceMode Mode { get; set; } = NamespaceMode.None;

	/// <summary>
	/// The dotted names of the source namespaces recorded so far, in order, each once.
	/// </summary>
	public static IReadOnlyCollection<string> SourceNamespaces => _sourceNamespaces;

	/// <summary>
	/// Records a namespace of the source, already in dotted form ("A.B"); repeats are ignored.
	/// </summary>
	public static void AddNamespace(string dottedName)
	{
		if (string.IsNullOrWhiteSpace(dottedName))
			return;
		lock (_sourceNamespaces)
			_sourceNamespaces.Add(dottedName.Trim());
	}

	/// <summary>
	/// Forgets the recorded namespaces; a new conversion run starts with none.
	/// </summary>
	public static void ClearNamespaces()
	{
		lock (_sourceNamespaces)
			_sourceNamespaces.Clear();
	}
}
