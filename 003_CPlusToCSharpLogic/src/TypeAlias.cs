/// <summary>
/// A typedef or alias declaration: Name stands for ActualType.
/// </summary>
internal sealed class TypeAlias
{
	public TypeAlias(string name, string actualType)
	{
		Name = name;
		ActualType = actualType;
	}

	public string Name { get; }
	public string ActualType { get; }
}
