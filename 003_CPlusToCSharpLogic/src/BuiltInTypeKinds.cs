/// <summary>
/// The primitive kind the built-in type table gives a class type name: none.
/// </summary>
internal static class BuiltInTypeKinds
{
	public const PrimitiveType ClassType = PrimitiveType.None;
}
