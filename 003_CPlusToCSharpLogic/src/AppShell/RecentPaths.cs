using System.Collections.Generic;

/// <summary>
/// The folders last used, kept in the settings file so the next run starts from them. Each is
/// "" until first set. Setting one changes memory only; the next SaveSettings stores it.
/// </summary>
public static class RecentPaths
{
	private const string SourceKey = "Recent.SourceFolder";
	private const string TargetKey = "Recent.TargetFolder";
	private const string IncludeKey = "Recent.IncludeFolder";

	private static string _lastSourceFolder = "";
	private static string _lastTargetFolder = "";
	private static string _lastIncludeFolder = "";

	/// <summary>
	/// The folder of the last converted source; #include files are looked for here first.
	/// </summary>
	public static string LastSourceFolder
	{
		get => _lastSourceFolder;
		set => _lastSourceFolder = value ?? "";
	}

	/// <summary>
	/// The folder the last result was saved to ("C:\" for a root item).
	/// </summary>
	public static string LastTargetFolder
	{
		get => _lastTargetFolder;
		set => _lastTargetFolder = value ?? "";
	}

	/// <summary>
	/// The folder last picked as an additional include folder; the folder picker starts there.
	/// </summary>
	public static string LastIncludeFolder
	{
		get => _lastIncludeFolder;
		set => _lastIncludeFolder = value ?? "";
	}

	internal static void Reset()
	{
		_lastSourceFolder = "";
		_lastTargetFolder = "";
		_lastIncludeFolder = "";
	}

	internal static void WriteTo(List<KeyValuePair<string, string>> entries)
	{
		entries.Add(new KeyValuePair<string, string>(SourceKey, _lastSourceFolder));
		entries.Add(new KeyValuePair<string, string>(TargetKey, _lastTargetFolder));
		entries.Add(new KeyValuePair<string, string>(IncludeKey, _lastIncludeFolder));
	}

	internal static bool ReadFrom(string key, List<string> values)
	{
		string value = values[values.Count - 1];
		switch (key)
		{
			case SourceKey:
				LastSourceFolder = value;
				return true;
			case TargetKey:
				LastTargetFolder = value;
				return true;
			case IncludeKey:
				LastIncludeFolder = value;
				return true;
			default:
				return false;
		}
	}
}
