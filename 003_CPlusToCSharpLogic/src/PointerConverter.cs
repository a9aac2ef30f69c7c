/// <summary>
/// Removes pointer marks from parameter declarations.
/// </summary>
internal static class PointerConverter
{
	/// <summary>
	/// Removes the single '*' that stands before parameterName ("int *p", "int* p", "int * p"
	/// all become "int p"). Returns false, leaving the text alone, when the name is not found or
	/// is not preceded by a '*'.
	/// </summary>
	public static bool TryRemovePointer(ref string parameter, string parameterName)
	{
		if (string.IsNullOrEmpty(parameterName))
			return false;
		int nameIndex = -1;
		int index = SourceScan.IndexOfWord(parameter, parameterName, 0);
		while (index > -1)
		{
			nameIndex = index;
			index = SourceScan.IndexOfWord(parameter, parameterName, index + parameterName.Length);
		}
		if (nameIndex < 0)
			return false;
		int star = nameIndex - 1;
		while (star >= 0 && parameter[star] == ' ')
			star--;
		if (star < 0 || parameter[star] != '*')
			return false;
		string before = parameter.Substring(0, star).TrimEnd();
		parameter = (before.EndsWith('*') ? before : before + " ") + parameter.Substring(nameIndex);
		return true;
	}
}
