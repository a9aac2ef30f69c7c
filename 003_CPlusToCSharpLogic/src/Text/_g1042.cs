/// <summary>
/// GenericArgumentHelpers under the name the line converter uses.
/// </summary>
internal static class _g1042
{
	public static string _g1043(List<string> names) => GenericArgumentHelpers.JoinTypeParameters(names);

	public static int Copyright_LorriVik_g1051(string args) => GenericArgumentHelpers.CountArguments(args);

	public static string _g1057(string args) => GenericArgumentHelpers.GetFirstArgument(args);

	public static string _g1058(string args) => GenericArgumentHelpers.GetLastArgument(args);

	/// <summary>
	/// The type arguments at the instance reference; members are the struct's member declarations,
	/// read by their Name and GenericArguments.
	/// </summary>
	public static string _g1045(string code, int start, int end, IReadOnlyList<ObjectDeclaration> members) => GenericArgumentHelpers.GetTypeArgumentsAt(code, start, end, members?.Select(m => (m.Name, m.GenericArguments)));

	public static bool Copyright_LorriVik_g1046(string typeArguments, string originalText, string baseReference, ref string first, ref string second, ref string third, bool caseSensitive) => GenericArgumentHelpers.SubstituteTypeArguments(typeArguments, originalText, baseReference, ref first, ref second, ref third, caseSensitive);
}
