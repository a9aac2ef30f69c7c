/// <summary>
/// Type-argument and number helpers under the names the expression logic uses.
/// </summary>
internal static class Generic
{
	public static string GetTemplateArgument(string typeText) => GenericArgumentHelpers.GetTemplateArgument(typeText);

	public static int Int32Parse(string text) => NumberHelper.ToInteger(text);
}
