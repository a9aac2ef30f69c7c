/// <summary>
/// GenericArgumentHelpers under the name the line converter uses.
/// </summary>
internal static class TypeArgumentHelpers
{
	public static string JoinTypeParameters(List<string> names) => GenericArgumentHelpers.JoinTypeParameters(names);

	public static int CountArguments(string args) => GenericArgumentHelpers.CountArguments(args);

	public static string GetFirstArgument(string args) => GenericArgumentHelpers.GetFirstArgument(args);

	public static string GetLastArgument(string args) => GenericArgumentHelpers.GetLastArgument(args);

	/// <summary>
	/// The type arguments at the instance reference; members are the struct's member declarations,
	/// read by their Name and GenericArguments.
	/// </summary>
	public static string GetTypeArgumentsAt(string code, int start, int end, IReadOnlyList<ObjectDeclaration> members) => GenericArgumentHelpers.GetTypeArgumentsAt(code, start, end, members?.Select(m => (m.Name, m.GenericArguments)));

	public static bool SubstituteTypeArguments(string typeArguments, string originalText, string baseReference, ref string first, ref string second, ref string third, bool caseSensitive) => GenericArgumentHelpers.SubstituteTypeArguments(typeArguments, originalText, baseReference, ref first, ref second, ref third, caseSensitive);
}
