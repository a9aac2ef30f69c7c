using System.Collections.Generic;

/// <summary>
/// Reads the sizes of a C++ array clause.
/// </summary>
internal static class ArrayDimensionParser
{
	/// <summary>
	/// "[2][5]" gives ["2", "5"]; an empty group gives "".
	/// </summary>
	public static IReadOnlyList<string> GetDimensions(string dimensions)
	{
		List<string> sizes = new();
		int i = dimensions.IndexOf('[');
		while (i > -1)
		{
			int close = SourceScan.FindClosing(dimensions, i);
			if (close < 0)
				break;
			sizes.Add(dimensions.Substring(i + 1, close - i - 1).Trim());
			i = dimensions.IndexOf('[', close + 1);
		}
		return sizes;
	}
}
