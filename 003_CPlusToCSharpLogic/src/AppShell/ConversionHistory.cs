using System;
using System.Collections.Generic;
using System.Globalization;

namespace CPlusToCSharpLogic;

/// <summary>
/// Past conversions, newest first, kept in the settings file. Each entry holds four texts: the
/// local date and time, the kind ("File" or "Folder"), the source path and the target path.
/// </summary>
public static class ConversionHistory
{
	public const int MaximumEntries = 100;

	private const string HistoryKey = "History";

	private static readonly List<string[]> _entries = new List<string[]>();

	public static IReadOnlyList<string[]> Entries => _entries;

	/// <summary>
	/// Records a finished conversion at the top of the list, drops the oldest entries beyond
	/// MaximumEntries, and saves the settings.
	/// </summary>
	public static void Add(string kind, string sourcePath, string targetPath)
	{
		string when = DateTime.Now.ToString("yyyy-MM-dd HH:mm:ss", CultureInfo.InvariantCulture);
		_entries.Insert(0, new[] { when, kind ?? "", sourcePath ?? "", targetPath ?? "" });
		if (_entries.Count > MaximumEntries)
			_entries.RemoveRange(MaximumEntries, _entries.Count - MaximumEntries);
		OptionsFile.SaveSettings();
	}

	internal static void Reset()
	{
		_entries.Clear();
	}

	internal static void WriteTo(List<KeyValuePair<string, string>> entries)
	{
		foreach (string[] entry in _entries)
		{
			string[] escaped = new string[entry.Length];
			for (int i = 0; i < entry.Length; i++)
				escaped[i] = OptionsFile.Escape(entry[i]);
			// Each field is escaped first, so the tab that separates fields is never part of one.
			entries.Add(new KeyValuePair<string, string>(HistoryKey, string.Join("\t", escaped)));
		}
	}

	internal static bool ReadFrom(string key, List<string> values)
	{
		if (key != HistoryKey)
			return false;
		_entries.Clear();
		foreach (string value in values)
		{
			string[] fields = value.Split('\t');
			// Entries of fewer than four fields are dropped: the history view reads four.
			if (fields.Length < 4)
				continue;
			for (int i = 0; i < fields.Length; i++)
				fields[i] = OptionsFile.Unescape(fields[i]);
			_entries.Add(fields);
			if (_entries.Count == MaximumEntries)
				break;
		}
		return true;
	}
}
