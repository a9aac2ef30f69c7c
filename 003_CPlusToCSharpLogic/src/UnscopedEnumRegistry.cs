using System.Collections.Generic;

/// <summary>
/// Members of unscoped enums ("enum E { A, B };"): they are visible without the enum name in the
/// scope that encloses the enum.
/// </summary>
internal static class UnscopedEnumRegistry
{
	// Keyed by member name; each entry is (enum name, enclosing scope).
	private static readonly Dictionary<string, List<(string EnumName, string ScopeName)>> _members = new();

	public static void Add(string enumName, string memberName, string scopeName)
	{
		if (!_members.TryGetValue(memberName, out List<(string EnumName, string ScopeName)> entries))
		{
			entries = new List<(string EnumName, string ScopeName)>();
			_members.Add(memberName, entries);
		}
		if (!entries.Contains((enumName, scopeName)))
			entries.Add((enumName, scopeName));
	}

	/// <summary>
	/// The fully qualified enum whose member name is visible from scopeName (the scope itself or
	/// one enclosing it); false when none is.
	/// </summary>
	public static bool TryGetEnum(string memberName, string scopeName, out string fullEnumName)
	{
		fullEnumName = "";
		if (!_members.TryGetValue(memberName, out List<(string EnumName, string ScopeName)> entries))
			return false;
		foreach ((string enumName, string enumScope) in entries)
		{
			if (enumScope.Length == 0 || scopeName == enumScope || scopeName.StartsWith(enumScope + "."))
			{
				fullEnumName = enumScope.Length > 0 ? enumScope + "." + enumName : enumName;
				return true;
			}
		}
		return false;
	}

	public static void Clear()
	{
		_members.Clear();
	}
}
