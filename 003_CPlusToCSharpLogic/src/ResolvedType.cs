/// <summary>
/// The registered type an expression before a '.' resolves to.
/// </summary>
internal sealed class ResolvedType
{
	public ResolvedType(string fullyQualifiedName)
	{
		FullyQualifiedName = fullyQualifiedName;
	}

	public string FullyQualifiedName { get; }
}
