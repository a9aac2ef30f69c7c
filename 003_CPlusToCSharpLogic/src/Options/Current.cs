namespace Options;

/// <summary>
/// The user's conversion options read while converting. The console loads them from an options
/// file (.opt); the Dorbevo dialogs write some of them.
/// </summary>
public static class Current
{
	/// <summary>
	/// What to do with an #include whose file is not found: true asks the user for its location,
	/// false leaves it out of the conversion. The console cannot ask, so it always leaves it out.
	/// </summary>
	public static bool PromptForMissingHeaderFiles { get; set; } = true;

	/// <summary>
	/// Embed every non-system header, in quotes or angle brackets. When this and the next option are
	/// off, only the header with the same name as the .cpp file is embedded.
	/// </summary>
	public static bool IncludeAllNonSystemHeaderFiles { get; set; } = false;

	/// <summary>
	/// Embed every non-system header included in quotes (#include "..."), but none in angle brackets.
	/// </summary>
	public static bool IncludeAllNonSystemHeaderFilesInQuotes { get; set; } = false;

	/// <summary>
	/// Add trailing comments naming the header a type or a method definition came from.
	/// </summary>
	public static bool AddOriginComments { get; set; } = false;

	/// <summary>
	/// Expand a #define macro where it is used, reducing the directive to "#define NAME".
	/// </summary>
	public static bool ReplaceMacrosInline { get; set; } = true;

	/// <summary>
	/// With ReplaceMacrosInline on, put a note with the original line above each replaced macro.
	/// With both options off, a #define is dropped; with only this one on, the line is kept as it is.
	/// </summary>
	public static bool NoteMacroReplacements { get; set; } = true;

	/// <summary>
	/// Convert copy initialization of a class type ("T b = a;") to a copy construction ("new T(a)"),
	/// also when members are assigned or returned.
	/// </summary>
	public static bool ConvertCopyInitialization { get; set; } = true;

	/// <summary>
	/// Wrap an argument that relies on an implicit converting constructor in an explicit call of
	/// that constructor.
	/// </summary>
	public static bool QualifyMemberAccess { get; set; } = false;

	/// <summary>
	/// Static members keep their original names when this is off, even if name conversion renames
	/// the other members.
	/// </summary>
	public static bool RenameStaticMembers { get; set; } = true;

	// The markers put before note texts; the writer adds the comment prefix.
	public static string Note { get; set; } = "C++ TO C# CONVERTER NOTE: ";
	public static string Warning { get; set; } = "C++ TO C# CONVERTER WARNING: ";
	public static string ToDo { get; set; } = "C++ TO C# CONVERTER TASK: ";

	/// <summary>
	/// The final name of a global. An empty convertedName means the original name is kept; a name
	/// with a conflict also keeps its original name (the conflict is reported by the caller).
	/// </summary>
	public static string GetGlobalName(string name, string convertedName, bool hasConflict)
	{
		return FinalName(name, convertedName, hasConflict);
	}

	/// <summary>
	/// The final name of a class member, by the same rule as GetGlobalName.
	/// </summary>
	public static string GetMemberName(string name, string convertedName, bool isStatic, bool hasConflict)
	{
		if (isStatic && !RenameStaticMembers)
			return name;
		return FinalName(name, convertedName, hasConflict);
	}

	/// <summary>
	/// The final name of a function, by the same rule as GetGlobalName.
	/// </summary>
	public static string GetFunctionName(string name, string convertedName, bool isStatic, bool hasConflict) => GetMemberName(name, convertedName, isStatic, hasConflict);

	private static string FinalName(string name, string convertedName, bool hasConflict)
	{
		if (string.IsNullOrEmpty(convertedName) || hasConflict)
			return name;
		return convertedName;
	}

	/// <summary>
	/// The C# type for a C++ type name: cv-qualifiers are dropped and the rest is converted. A
	/// trailing '&amp;' becomes "ref " when includeReference is true and is dropped otherwise, as are
	/// trailing '*' (a pointer to a class is a reference in C#).
	/// </summary>
	public static string ConvertTypeName(string originalName, bool includeReference, TypeConversionFlags flags)
	{
		if (string.IsNullOrWhiteSpace(originalName))
			return "";
		string typeName = originalName.Trim();
		foreach (string qualifier in new[] { "const", "volatile", "mutable" })
		{
			int index;
			while ((index = Identifiers.IndexOfWholeWord(typeName, qualifier, 0)) > -1)
				typeName = (typeName.Substring(0, index) + typeName.Substring(index + qualifier.Length)).Trim();
		}
		bool isReference = false;
		while (typeName.EndsWith('&') || typeName.EndsWith('*'))
		{
			if (typeName.EndsWith('&'))
				isReference = true;
			typeName = typeName.Substring(0, typeName.Length - 1).TrimEnd();
		}
		string convertedName = TypeConversionHelpers.ConvertType(typeName, -1);
		if (string.IsNullOrEmpty(convertedName))
			convertedName = typeName.Replace("::", ".");
		if (isReference && includeReference)
			return Keywords.ReferenceMarker + " " + convertedName;
		return convertedName;
	}
}
