/// <summary>
/// A namespace imported by a using directive, in three spellings: item1 as written ("a::b"),
/// item2 with '.' ("a.b"), item3 qualified by the namespace that holds the directive.
/// </summary>
internal sealed class UsingStruct
{
	public UsingStruct(string item1, string item2, string item3)
	{
		this.item1 = item1;
		this.item2 = item2;
		this.item3 = item3;
	}

	public string item1 { get; }
	public string item2 { get; }
	public string item3 { get; }
}
