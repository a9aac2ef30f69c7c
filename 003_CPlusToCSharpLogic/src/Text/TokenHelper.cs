/// <summary>
/// Token reader for the C# builder.
/// </summary>
internal static class TokenHelper
{
	public static string GetTokenAt(string text, int index) => Identifiers.QualifiedNameAt(text, index);
}
