/// <summary>
/// Recognises the C++ smart pointer types.
/// </summary>
internal static class SmartPointers
{
	private static readonly string[] Names = { "shared_ptr", "unique_ptr", "weak_ptr", "auto_ptr" };

	/// <summary>
	/// True when typeName (template arguments already cut, "std::" optional) is shared_ptr,
	/// unique_ptr, weak_ptr or auto_ptr. Assigning such a pointer copies the reference, never the
	/// object.
	/// </summary>
	public static bool IsSmartPointer(string typeName)
	{
		string name = typeName.Trim();
		int angle = name.IndexOf('<');
		if (angle > -1)
			name = name.Substring(0, angle).TrimEnd();
		if (name.StartsWith("std::"))
			name = name.Substring("std::".Length);
		else if (name.StartsWith("std."))
			name = name.Substring("std.".Length);
		return System.Array.IndexOf(Names, name) > -1;
	}
}
