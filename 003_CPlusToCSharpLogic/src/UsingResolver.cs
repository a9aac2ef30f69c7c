using CPlusToCSharpLogic;

/// <summary>
/// Requests for the helper classes a conversion needs.
/// </summary>
internal static class UsingResolver
{
	/// <summary>
	/// Marks the helper class as needed, so it is written with the output.
	/// </summary>
	public static void addUsingDirectivesForIncompleteTypes(HelperKind helperType) => HelperClassRegistry.MarkNeeded(helperType);
}
