/// <summary>
/// Copies of the collections that a converter state hands to a nested converter. The items are
/// copied by the given function, or shared when there is none. A null collection gives null.
/// </summary>
internal static class CollectionHelpers
{
	public static List<T> Clone<T>(List<T> source, Func<T, T>? cloneItem = null)
	{
		if (source == null)
		{
			return null;
		}
		return cloneItem == null ? new List<T>(source) : source.Select(cloneItem).ToList();
	}

	public static List<T> Clone<T>(IReadOnlyList<T> source, Func<T, T>? cloneItem = null)
	{
		if (source == null)
		{
			return null;
		}
		return cloneItem == null ? new List<T>(source) : source.Select(cloneItem).ToList();
	}

	/// <summary>
	/// Same items, same comparer.
	/// </summary>
	public static HashSet<T> Clone<T>(HashSet<T> source, Func<T, T>? cloneItem = null)
	{
		if (source == null)
		{
			return null;
		}
		return cloneItem == null ? new HashSet<T>(source, source.Comparer) : new HashSet<T>(source.Select(cloneItem), source.Comparer);
	}

	/// <summary>
	/// Same items with the same top.
	/// </summary>
	public static Stack<T> Clone<T>(Stack<T> source, Func<T, T>? cloneItem = null)
	{
		if (source == null)
		{
			return null;
		}
		// a stack enumerates from its top, so the items are pushed back from the bottom
		IEnumerable<T> items = source.Reverse();
		return new Stack<T>(cloneItem == null ? items : items.Select(cloneItem));
	}

	/// <summary>
	/// Same keys and comparer; the values are copied by cloneValue or shared.
	/// </summary>
	public static Dictionary<TKey, TValue> Clone<TKey, TValue>(Dictionary<TKey, TValue> source, Func<TValue, TValue>? cloneValue = null) where TKey : notnull
	{
		if (source == null)
		{
			return null;
		}
		Dictionary<TKey, TValue> copy = new Dictionary<TKey, TValue>(source.Count, source.Comparer);
		foreach (KeyValuePair<TKey, TValue> pair in source)
		{
			copy.Add(pair.Key, cloneValue == null ? pair.Value : cloneValue(pair.Value));
		}
		return copy;
	}
}
