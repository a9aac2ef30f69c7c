/// <summary>
/// Template argument lists for the source-info pass.
/// </summary>
internal static class TemplateUtil
{
	public static int CountTemplateArguments(string args) => GenericArgumentHelpers.CountArguments(args);

	public static IReadOnlyList<string> SplitTemplateArguments(string args) => GenericArgumentHelpers.SplitArguments(args);
}
