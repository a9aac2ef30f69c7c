using System;
using System.Collections.Generic;

/// <summary>
/// Which #include names are system headers. System headers are never embedded or written to the
/// conversion output; the user can untick default ones and add more (a trailing '*' covers
/// every name starting with the text before it).
/// </summary>
public static class SystemHeaderSettings
{
	private const string ExcludedKey = "SystemHeaders.ExcludedDefault";
	private const string AdditionalKey = "SystemHeaders.Additional";

	private static List<string> _excludedDefaultHeaders = new List<string>();
	private static List<string> _additionalSystemHeaders = new List<string>();

	/// <summary>
	/// Headers the user added to the default list, as stored (no extension, maybe a '*').
	/// </summary>
	public static IReadOnlyList<string> AdditionalSystemHeaders => _additionalSystemHeaders;

	/// <summary>
	/// Default system headers the user unticked; these are treated like any other header.
	/// </summary>
	public static IReadOnlyList<string> ExcludedDefaultHeaders => _excludedDefaultHeaders;

	/// <summary>
	/// Replaces the additional headers and saves the settings.
	/// </summary>
	public static void SetAdditionalSystemHeaders(List<string> headers)
	{
		_additionalSystemHeaders = IncludeFolderSettings.CleanList(headers);
		OptionsFile.SaveSettings();
	}

	/// <summary>
	/// Replaces the unticked default headers and saves the settings.
	/// </summary>
	public static void SetExcludedDefaultHeaders(List<string> headers)
	{
		_excludedDefaultHeaders = IncludeFolderSettings.CleanList(headers);
		OptionsFile.SaveSettings();
	}

	/// <summary>
	/// True when an #include name (with or without extension or folder) is a system header: a
	/// default entry that is not unticked, or an additional entry. Names compare
	/// case-insensitively and an entry ending in '*' matches every name starting with its text.
	/// </summary>
	public static bool IsSystemHeader(string includeName)
	{
		if (string.IsNullOrWhiteSpace(includeName))
			return false;
		string name = includeName.Trim().Trim('<', '>', '"').Trim();
		foreach (string header in HeaderFileNames.DefaultSystemHeaders)
		{
			if (IsExcluded(header))
				continue;
			if (HeaderFileNames.Matches(header, name))
				return true;
		}
		foreach (string header in _additionalSystemHeaders)
		{
			if (HeaderFileNames.Matches(header, name))
				return true;
		}
		return false;
	}

	private static bool IsExcluded(string defaultHeader)
	{
		foreach (string excluded in _excludedDefaultHeaders)
		{
			if (string.Equals(excluded, defaultHeader, StringComparison.OrdinalIgnoreCase))
				return true;
		}
		return false;
	}

	internal static void Reset()
	{
		_excludedDefaultHeaders = new List<string>();
		_additionalSystemHeaders = new List<string>();
	}

	internal static void WriteTo(List<KeyValuePair<string, string>> entries)
	{
		foreach (string header in _excludedDefaultHeaders)
			entries.Add(new KeyValuePair<string, string>(ExcludedKey, header));
		foreach (string header in _additionalSystemHeaders)
			entries.Add(new KeyValuePair<string, string>(AdditionalKey, header));
	}

	internal static bool ReadFrom(string key, List<string> values)
	{
		if (key == ExcludedKey)
			_excludedDefaultHeaders = IncludeFolderSettings.CleanList(values);
		else if (key == AdditionalKey)
			_additionalSystemHeaders = IncludeFolderSettings.CleanList(values);
		else
			return false;
		return true;
	}
}
