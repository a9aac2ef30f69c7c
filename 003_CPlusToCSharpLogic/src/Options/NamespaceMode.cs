namespace Options;

/// <summary>
/// None is 0, so the default leaves the source namespaces alone.
/// </summary>
public enum NamespaceMode
{
	None,
	// Every namespace declared in the source is recorded while it is scanned.
	CollectSourceNamespaces
}
