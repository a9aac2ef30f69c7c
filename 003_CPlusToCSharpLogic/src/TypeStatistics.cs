/// <summary>
/// Counts the types found in the source, by kind (classes, enums, ...). A new conversion run
/// starts from Clear().
/// </summary>
internal static class TypeStatistics
{
	private static readonly Dictionary<string, int> _counts = new Dictionary<string, int>(StringComparer.Ordinal);

	public static void Count(Enum kind)
	{
		string key = kind.ToString();
		lock (_counts)
			_counts[key] = _counts.TryGetValue(key, out int count) ? count + 1 : 1;
	}

	/// <summary>
	/// The number of types of the kind counted since the counts were last cleared.
	/// </summary>
	public static int GetCount(Enum kind)
	{
		lock (_counts)
			return _counts.TryGetValue(kind.ToString(), out int count) ? count : 0;
	}

	public static void Clear()
	{
		lock (_counts)
			_counts.Clear();
	}
}
