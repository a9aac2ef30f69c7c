/// <summary>
/// The primitive kind the built-in type table gives a class type name: none.
/// </summary>
internal static class _g2089
{
	public const PrimitiveType ClassType = PrimitiveType.None;
}
