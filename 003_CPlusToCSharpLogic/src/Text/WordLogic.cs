/// <summary>
/// Word reader for the lambda token logic.
/// </summary>
internal static class WordLogic
{
	public static string GetWordAt(string text, int index) => Identifiers.ReadIdentifier(text, index);
}
