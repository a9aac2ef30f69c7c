/// <summary>
/// How a parameter type is passed in C#.
/// </summary>
internal static class TypeClassifier
{
	/// <summary>
	/// A built-in value type or an enum: a reference to it that is not written to can be passed
	/// by value.
	/// </summary>
	public static bool IsConstValueType(string typeName) => TypeInference.IsValueType(typeName);

	/// <summary>
	/// A value type that System.Nullable can wrap, so a null default value compiles.
	/// </summary>
	public static bool IsNullableCandidate(string typeName) => typeName.IndexOf('*') == -1 && typeName.IndexOf('&') == -1 && TypeInference.IsValueType(typeName);
}
