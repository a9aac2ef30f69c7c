/// <summary>
/// CollectionHelpers under the name the line converter uses.
/// </summary>
internal static class CollectionCloner
{
	public static List<T> Clone<T>(List<T> source, Func<T, T>? cloneItem = null) => CollectionHelpers.Clone(source, cloneItem);

	public static List<T> Clone<T>(IReadOnlyList<T> source, Func<T, T>? cloneItem = null) => CollectionHelpers.Clone(source, cloneItem);

	public static HashSet<T> Clone<T>(HashSet<T> source, Func<T, T>? cloneItem = null) => CollectionHelpers.Clone(source, cloneItem);

	public static Stack<T> Clone<T>(Stack<T> source, Func<T, T>? cloneItem = null) => CollectionHelpers.Clone(source, cloneItem);

	public static Dictionary<TKey, TValue> Clone<TKey, TValue>(Dictionary<TKey, TValue> source, Func<TValue, TValue>? cloneValue = null) where TKey : notnull => CollectionHelpers.Clone(source, cloneValue);
}
