/// <summary>
/// Template argument lists for the standard library conversion.
/// </summary>
internal static class TypeArguments
{
	public static string ExtractTypeArguments(string args) => GenericArgumentHelpers.GetInnerText(args);

	public static string ExtractTemplateArgument(string args) => GenericArgumentHelpers.GetInnerText(args);

	public static int CountArguments(string args) => GenericArgumentHelpers.CountArguments(args);

	public static string GetArgument(string args, int index) => GenericArgumentHelpers.GetArgument(args, index);
}
