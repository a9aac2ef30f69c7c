using System.Collections.Generic;

/// <summary>
/// Output file settings kept in the settings file and in .opt files.
/// </summary>
public static class OutputFileSettings
{
	private const string WriteUtf8BomKey = "Output.WriteUtf8Bom";

	/// <summary>
	/// Whether UTF-8 output files start with a byte order mark; the argument of every
	/// new UTF8Encoding(...) for converted files. Off by default, as the .NET SDK writes files.
	/// </summary>
	public static bool WriteUtf8Bom { get; set; } = false;

	internal static void Reset()
	{
		WriteUtf8Bom = false;
	}

	internal static void WriteTo(List<KeyValuePair<string, string>> entries)
	{
		entries.Add(new KeyValuePair<string, string>(WriteUtf8BomKey, WriteUtf8Bom ? "true" : "false"));
	}

	internal static bool ReadFrom(string key, List<string> values)
	{
		if (key != WriteUtf8BomKey)
			return false;
		if (bool.TryParse(values[values.Count - 1].Trim(), out bool value))
			WriteUtf8Bom = value;
		return true;
	}
}
