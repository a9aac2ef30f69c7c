/// <summary>
/// Template argument counts for the declaration and method header converters.
/// </summary>
internal static class TemplateArguments
{
	public static int Count(string args) => GenericArgumentHelpers.CountArguments(args);

	/// <summary>
	/// The number of top-level arguments of the list.
	/// </summary>
	public static int Parse(string args) => GenericArgumentHelpers.CountArguments(args);
}
