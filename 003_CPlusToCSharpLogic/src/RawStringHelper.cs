/// <summary>
/// Helpers for writing C# raw string literals.
/// </summary>
internal static class RawStringHelper
{
	/// <summary>
	/// The length of the longest run of consecutive '"' characters in text; 0 when it has none.
	/// </summary>
	internal static int MaxQuoteRun(string text)
	{
		int longest = 0;
		int run = 0;
		foreach (char c in text)
		{
			if (c == '"')
			{
				run++;
				if (run > longest)
					longest = run;
			}
			else
				run = 0;
		}
		return longest;
	}
}
