/// <summary>
/// CollectionHelpers under the name the line converter uses.
/// </summary>
internal static class _g163
{
	public static List<T> _g164<T>(List<T> source, Func<T, T>? cloneItem = null) => CollectionHelpers.Clone(source, cloneItem);

	public static List<T> _g164<T>(IReadOnlyList<T> source, Func<T, T>? cloneItem = null) => CollectionHelpers.Clone(source, cloneItem);

	public static HashSet<T> _g164<T>(HashSet<T> source, Func<T, T>? cloneItem = null) => CollectionHelpers.Clone(source, cloneItem);

	public static Stack<T> _g164<T>(Stack<T> source, Func<T, T>? cloneItem = null) => CollectionHelpers.Clone(source, cloneItem);

	public static Dictionary<TKey, TValue> _g164<TKey, TValue>(Dictionary<TKey, TValue> source, Func<TValue, TValue>? cloneValue = null) where TKey : notnull => CollectionHelpers.Clone(source, cloneValue);
}
