/// <summary>
/// Tests on a primitive kind written as its own members.
/// </summary>
internal static class PrimitiveTypeExtensions
{
	public static bool IsIntegralType(this PrimitiveType primitiveType) => TypeInference.IsIntegral(primitiveType);
}
