using System.Collections.Generic;

/// <summary>
/// The C++ alias declarations ("using Name = Type;") of the file being converted, alias -> type.
/// A top-level main pass starts from an empty map.
/// </summary>
internal static class UsingAliasDirectiveLogic
{
	private static readonly Dictionary<string, string> aliases = new Dictionary<string, string>();

	internal static void Add(string alias, string type) => aliases[alias] = type;

	internal static bool TryGet(string alias, out string type) => aliases.TryGetValue(alias, out type);

	internal static void Clear() => aliases.Clear();
}
