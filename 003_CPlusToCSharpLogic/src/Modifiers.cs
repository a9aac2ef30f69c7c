/// <summary>
/// Removes C++ modifiers from a declaration line.
/// </summary>
internal static class Modifiers
{
	/// <summary>
	/// Removes every "const" of the declaration part (before an initializer). Returns true when
	/// one was removed. constValue tells that a const stood before a '*' (the pointed-to value is
	/// const), constPointer that one stood after a '*' (the pointer is const); for a declaration
	/// without '*' both stay false and the const applies to the value.
	/// </summary>
	public static bool RemoveConst(ref string line, out bool constValue, out bool constPointer)
	{
		constValue = false;
		constPointer = false;
		int declarationEnd = SourceScan.IndexOfTopLevelEquals(line);
		if (declarationEnd < 0)
			declarationEnd = line.Length;
		string declaration = line.Substring(0, declarationEnd);
		bool removed = false;
		int index = SourceScan.IndexOfWord(declaration, "const", 0);
		while (index > -1)
		{
			int star = declaration.IndexOf('*');
			if (star > -1)
			{
				if (index < star)
					constValue = true;
				else
					constPointer = true;
			}
			int end = index + "const".Length;
			if (end < declaration.Length && declaration[end] == ' ')
				end++;
			else if (index > 0 && declaration[index - 1] == ' ')
				index--;
			declaration = declaration.Remove(index, end - index);
			removed = true;
			index = SourceScan.IndexOfWord(declaration, "const", index);
		}
		if (removed)
			line = declaration + line.Substring(declarationEnd);
		return removed;
	}

	/// <summary>
	/// Cuts every attribute specifier from the line.
	/// </summary>
	public static void RemoveAttributes(ref string line) => AttributeParser.RemoveAttributeSpecifiers(ref line, out _);
}
