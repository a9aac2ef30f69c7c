/// <summary>
/// Removes the const qualifiers of a pointer itself.
/// </summary>
internal static class PointerQualifierCleanup
{
	/// <summary>
	/// Removes each "const" that directly follows a '*' ("char * const p" becomes "char * p").
	/// Whether the parameter was a "*const" pointer has been decided before.
	/// </summary>
	public static void RemovePointerConst(ref string parameter)
	{
		int index = SourceScan.IndexOfWord(parameter, "const", 0);
		while (index > -1)
		{
			int before = index - 1;
			while (before >= 0 && parameter[before] == ' ')
				before--;
			if (before >= 0 && parameter[before] == '*')
			{
				int end = index + "const".Length;
				if (end < parameter.Length && parameter[end] == ' ' && before + 1 < index)
					end++;
				parameter = parameter.Remove(index, end - index);
				index = SourceScan.IndexOfWord(parameter, "const", index);
			}
			else
				index = SourceScan.IndexOfWord(parameter, "const", index + "const".Length);
		}
		parameter = parameter.TrimEnd();
	}
}
