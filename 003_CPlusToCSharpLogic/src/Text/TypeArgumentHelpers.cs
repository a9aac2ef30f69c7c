/// <summary>
/// The type arguments at an instance reference, read from a struct's member declarations.
/// </summary>
internal static class TypeArgumentHelpers
{
	/// <summary>
	/// The type arguments at the instance reference; members are the struct's member declarations,
	/// read by their Name and GenericArguments.
	/// </summary>
	public static string GetTypeArgumentsAt(string code, int start, int end, IReadOnlyList<ObjectDeclaration> members) => GenericArgumentHelpers.GetTypeArgumentsAt(code, start, end, members?.Select(m => (m.Name, m.GenericArguments)));
}
