using System.Collections.Generic;

/// <summary>
/// The additional folders searched for #include files after the source file's own folder.
/// </summary>
public static class IncludeFolderSettings
{
	private const string FolderKey = "IncludeFolder";

	private static List<string> _folders = new List<string>();

	/// <summary>
	/// The folders in the order they were saved; duplicates are kept.
	/// </summary>
	public static IReadOnlyList<string> Folders => _folders;

	/// <summary>
	/// Replaces the folder list and saves the settings.
	/// </summary>
	public static void SetFolders(List<string> folders)
	{
		_folders = CleanList(folders);
		OptionsFile.SaveSettings();
	}

	/// <summary>
	/// The non-blank entries, trimmed; an empty list for null.
	/// </summary>
	internal static List<string> CleanList(IEnumerable<string> folders)
	{
		List<string> result = new List<string>();
		if (folders == null)
			return result;
		foreach (string folder in folders)
		{
			if (!string.IsNullOrWhiteSpace(folder))
				result.Add(folder.Trim());
		}
		return result;
	}

	internal static void Reset()
	{
		_folders = new List<string>();
	}

	internal static void WriteTo(List<KeyValuePair<string, string>> entries)
	{
		foreach (string folder in _folders)
			entries.Add(new KeyValuePair<string, string>(FolderKey, folder));
	}

	internal static bool ReadFrom(string key, List<string> values)
	{
		if (key != FolderKey)
			return false;
		_folders = CleanList(values);
		return true;
	}
}
