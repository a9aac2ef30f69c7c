/// <summary>
/// Namespace qualifiers in type names.
/// </summary>
internal static class Namespaces
{
	/// <summary>
	/// The name without its namespace or class qualifier ("a::b::C" and "a.b.C" give "C").
	/// Template arguments are kept. position limits the search to the text before it; -1 means
	/// the whole name.
	/// </summary>
	public static string RemoveQualifier(string name, int position)
	{
		string text = position > -1 && position < name.Length ? name.Substring(0, position) : name;
		int angleIndex = text.IndexOf('<');
		string head = angleIndex > -1 ? text.Substring(0, angleIndex) : text;
		string tail = angleIndex > -1 ? text.Substring(angleIndex) : "";
		int colonIndex = head.LastIndexOf("::", System.StringComparison.Ordinal);
		int dotIndex = head.LastIndexOf('.');
		int cut = System.Math.Max(colonIndex > -1 ? colonIndex + 2 : 0, dotIndex + 1);
		return head.Substring(cut).Trim() + tail;
	}
}
