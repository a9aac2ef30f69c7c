using CPlusToCSharpLogic;

/// <summary>
/// Names of the conversions that read a primitive from text.
/// </summary>
internal static class TypeConversions
{
	/// <summary>
	/// The parse call for a primitive, for example "int.Parse".
	/// </summary>
	public static string getEnumTypeString(PrimitiveType primitiveType) => StatementFinisher.GetParseMethod(primitiveType);
}
