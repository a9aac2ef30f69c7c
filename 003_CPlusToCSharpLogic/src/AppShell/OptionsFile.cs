using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Reflection;
using System.Text;

/// <summary>
/// The one store of persisted settings: the program's own settings file and exported .opt files
/// share its format, UTF-8 text with one "Key=Value" per line, lists as repeated keys and '#'
/// comment lines. Values escape '%', CR, LF and TAB as %25, %0D, %0A and %09.
/// </summary>
public static class OptionsFile
{
	public const string SettingsFileName = "Dorbevo.opt";

	/// <summary>
	/// When set, names the folder of the settings file instead of the user profile, so tests
	/// and scripted runs never touch the real settings.
	/// </summary>
	public const string SettingsFolderVariable = "DORBEVO_SETTINGS_DIR";

	private const string InactiveMessageKey = "InactiveMessage";

	// Keys kept per session: they are saved even after an .opt file was imported.
	private static readonly string[] _sessionKeyPrefixes = { "Recent.", "Window.", "History", "Update." };

	private static readonly List<OptionMember> _optionMembers = FindOptionMembers();
	private static readonly Dictionary<string, string> _builtInOptionValues = CurrentOptionValues();

	// Values of keys that no settings class owns (window placement, skipped version, ...).
	private static readonly SortedDictionary<string, string> _values = new SortedDictionary<string, string>(StringComparer.Ordinal);

	// The settings file as last read or written, used while imported options are in force.
	private static List<KeyValuePair<string, string>> _storedEntries = new List<KeyValuePair<string, string>>();
	private static bool _optionsImported;
	private static readonly object _lock = new object();

	public static string SettingsFolder
	{
		get
		{
			string folder = Environment.GetEnvironmentVariable(SettingsFolderVariable);
			if (!string.IsNullOrWhiteSpace(folder))
				return folder;
			return Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.ApplicationData, Environment.SpecialFolderOption.DoNotVerify), "Dorbevo");
		}
	}

	public static string SettingsFilePath => Path.Combine(SettingsFolder, SettingsFileName);

	/// <summary>
	/// Puts every option and setting back to its built-in value, then reads the
	/// program's settings file if there is one. A missing or unreadable file leaves the
	/// built-in values.
	/// </summary>
	public static void LoadSettings()
	{
		lock (_lock)
		{
			ResetAll();
			_optionsImported = false;
			_storedEntries = ReadEntries(SettingsFilePath) ?? new List<KeyValuePair<string, string>>();
			Apply(_storedEntries);
		}
	}

	/// <summary>
	/// Reads an exported .opt file on top of the current values. Keys the file does not
	/// name keep their values; unknown keys and malformed lines are skipped. Returns false only
	/// when the file does not exist. The values hold for this run and are not saved into the
	/// program's settings file.
	/// </summary>
	public static bool Load(string path)
	{
		if (!File.Exists(path))
			return false;
		lock (_lock)
		{
			List<KeyValuePair<string, string>> entries = ReadEntries(path);
			if (entries != null)
			{
				Apply(entries);
				_optionsImported = true;
			}
		}
		return true;
	}

	/// <summary>
	/// Writes the program's settings file. While options imported from an .opt file are in
	/// force, only the per-session values (recent folders, window placement, history) change;
	/// the options keep what the settings file held. Never throws.
	/// </summary>
	public static void SaveSettings()
	{
		lock (_lock)
		{
			List<KeyValuePair<string, string>> entries = CurrentEntries();
			if (_optionsImported)
			{
				List<KeyValuePair<string, string>> merged = new List<KeyValuePair<string, string>>();
				foreach (KeyValuePair<string, string> entry in _storedEntries)
				{
					if (!IsSessionKey(entry.Key))
						merged.Add(entry);
				}
				foreach (KeyValuePair<string, string> entry in entries)
				{
					if (IsSessionKey(entry.Key))
						merged.Add(entry);
				}
				entries = merged;
			}
			if (WriteEntries(SettingsFilePath, entries, AppCore.CurrentProductName + " settings"))
				_storedEntries = entries;
		}
	}

	/// <summary>
	/// A value kept under a free key (for example a window's placement), or "" when none is set.
	/// </summary>
	public static string GetValue(string key)
	{
		lock (_lock)
		{
			return _values.TryGetValue(key, out string value) ? value : "";
		}
	}

	/// <summary>
	/// Keeps a value under a free key; "" removes it. Call SaveSettings to persist it.
	/// </summary>
	public static void SetValue(string key, string value)
	{
		lock (_lock)
		{
			if (string.IsNullOrEmpty(value))
				_values.Remove(key);
			else
				_values[key] = value;
		}
	}

	/// <summary>
	/// The value the settings file holds for a key, read from disk without applying anything;
	/// "" when the file or the key is missing.
	/// </summary>
	public static string ReadStoredValue(string key)
	{
		List<KeyValuePair<string, string>> entries = ReadEntries(SettingsFilePath);
		string result = "";
		if (entries != null)
		{
			foreach (KeyValuePair<string, string> entry in entries)
			{
				if (entry.Key == key)
					result = entry.Value;
			}
		}
		return result;
	}

	private static bool IsSessionKey(string key)
	{
		foreach (string prefix in _sessionKeyPrefixes)
		{
			if (key.StartsWith(prefix, StringComparison.Ordinal))
				return true;
		}
		return false;
	}

	private static void ResetAll()
	{
		foreach (OptionMember member in _optionMembers)
		{
			if (_builtInOptionValues.TryGetValue(member.Key, out string value))
				member.TrySet(value);
		}
		OutputFileSettings.Reset();
		SystemHeaderSettings.Reset();
		IncludeFolderSettings.Reset();
		RecentPaths.Reset();
		CPlusToCSharpLogic.ConversionHistory.Reset();
		foreach (ConversionIssue kind in MessageSettings.InactiveMessages)
			MessageSettings.SetMessageActive(kind, true);
		_values.Clear();
	}

	private static List<KeyValuePair<string, string>> CurrentEntries()
	{
		List<KeyValuePair<string, string>> entries = new List<KeyValuePair<string, string>>();
		foreach (OptionMember member in _optionMembers)
			entries.Add(new KeyValuePair<string, string>(member.Key, member.Get()));
		OutputFileSettings.WriteTo(entries);
		SystemHeaderSettings.WriteTo(entries);
		IncludeFolderSettings.WriteTo(entries);
		RecentPaths.WriteTo(entries);
		CPlusToCSharpLogic.ConversionHistory.WriteTo(entries);
		foreach (ConversionIssue kind in MessageSettings.InactiveMessages)
			entries.Add(new KeyValuePair<string, string>(InactiveMessageKey, kind.ToString()));
		foreach (KeyValuePair<string, string> value in _values)
			entries.Add(value);
		return entries;
	}

	/// <summary>
	/// Hands each key its values in file order; a list key replaces its whole list with the
	/// values the file gives.
	/// </summary>
	private static void Apply(List<KeyValuePair<string, string>> entries)
	{
		Dictionary<string, OptionMember> members = new Dictionary<string, OptionMember>(StringComparer.OrdinalIgnoreCase);
		foreach (OptionMember member in _optionMembers)
			members[member.Key] = member;

		Dictionary<string, List<string>> grouped = new Dictionary<string, List<string>>(StringComparer.Ordinal);
		List<string> order = new List<string>();
		foreach (KeyValuePair<string, string> entry in entries)
		{
			if (!grouped.TryGetValue(entry.Key, out List<string> values))
			{
				values = new List<string>();
				grouped.Add(entry.Key, values);
				order.Add(entry.Key);
			}
			values.Add(entry.Value);
		}

		foreach (string key in order)
		{
			List<string> values = grouped[key];
			if (members.TryGetValue(key, out OptionMember member))
				member.TrySet(values[values.Count - 1]);
			else if (key == InactiveMessageKey)
				ReadInactiveMessages(values);
			else if (OutputFileSettings.ReadFrom(key, values) || SystemHeaderSettings.ReadFrom(key, values) || IncludeFolderSettings.ReadFrom(key, values) || RecentPaths.ReadFrom(key, values) || CPlusToCSharpLogic.ConversionHistory.ReadFrom(key, values))
				continue;
			else if (key.StartsWith("Window.", StringComparison.Ordinal) || key.StartsWith("Update.", StringComparison.Ordinal))
				_values[key] = values[values.Count - 1];
		}
	}

	/// <summary>
	/// The listed comment kinds are switched off and every other kind on; names of no known kind
	/// are skipped.
	/// </summary>
	private static void ReadInactiveMessages(List<string> values)
	{
		HashSet<ConversionIssue> inactive = new HashSet<ConversionIssue>();
		foreach (string value in values)
		{
			if (Enum.TryParse(value.Trim(), false, out ConversionIssue kind) && Enum.IsDefined(kind))
				inactive.Add(kind);
		}
		foreach (ConversionIssue kind in Enum.GetValues<ConversionIssue>())
			MessageSettings.SetMessageActive(kind, !inactive.Contains(kind));
	}

	/// <summary>
	/// The entries of a settings or .opt file, or null when it cannot be read.
	/// </summary>
	private static List<KeyValuePair<string, string>> ReadEntries(string path)
	{
		string[] lines;
		try
		{
			if (!File.Exists(path))
				return null;
			lines = File.ReadAllLines(path, Encoding.UTF8);
		}
		catch (Exception ex) when (ex is IOException || ex is UnauthorizedAccessException || ex is NotSupportedException || ex is ArgumentException)
		{
			return null;
		}

		List<KeyValuePair<string, string>> entries = new List<KeyValuePair<string, string>>();
		foreach (string rawLine in lines)
		{
			string line = rawLine.Trim();
			if (line.Length == 0 || line[0] == '#')
				continue;
			int equals = line.IndexOf('=');
			if (equals < 1)
				continue;
			string key = line.Substring(0, equals).Trim();
			if (key.Length == 0)
				continue;
			entries.Add(new KeyValuePair<string, string>(key, Unescape(rawLine.Substring(rawLine.IndexOf('=') + 1))));
		}
		return entries;
	}

	private static bool WriteEntries(string path, List<KeyValuePair<string, string>> entries, string title)
	{
		StringBuilder text = new StringBuilder();
		text.Append("# ").Append(title).Append('\n');
		foreach (KeyValuePair<string, string> entry in entries)
			text.Append(entry.Key).Append('=').Append(Escape(entry.Value)).Append('\n');
		try
		{
			string folder = Path.GetDirectoryName(Path.GetFullPath(path));
			if (!string.IsNullOrEmpty(folder))
				Directory.CreateDirectory(folder);
			// Written beside the target first, so a failed write never leaves half a file.
			string temporary = path + ".tmp";
			File.WriteAllText(temporary, text.ToString(), new UTF8Encoding(false));
			File.Move(temporary, path, true);
			return true;
		}
		catch (Exception ex) when (ex is IOException || ex is UnauthorizedAccessException || ex is NotSupportedException || ex is ArgumentException)
		{
			System.Diagnostics.Trace.WriteLine("Settings not saved to " + path + ": " + ex.Message);
			return false;
		}
	}

	internal static string Escape(string value)
	{
		if (value == null)
			return "";
		return value.Replace("%", "%25").Replace("\r", "%0D").Replace("\n", "%0A").Replace("\t", "%09");
	}

	internal static string Unescape(string value)
	{
		if (value.IndexOf('%') < 0)
			return value;
		StringBuilder result = new StringBuilder(value.Length);
		for (int i = 0; i < value.Length; i++)
		{
			if (value[i] == '%' && i + 2 < value.Length && int.TryParse(value.AsSpan(i + 1, 2), NumberStyles.HexNumber, CultureInfo.InvariantCulture, out int code))
			{
				result.Append((char)code);
				i += 2;
			}
			else
				result.Append(value[i]);
		}
		return result.ToString();
	}

	private static Dictionary<string, string> CurrentOptionValues()
	{
		Dictionary<string, string> values = new Dictionary<string, string>(StringComparer.OrdinalIgnoreCase);
		foreach (OptionMember member in _optionMembers)
			values[member.Key] = member.Get();
		return values;
	}

	/// <summary>
	/// Every settable option: the public static properties with a setter and the public static
	/// writable fields of the option groups in namespace Options, of type bool, string, a number
	/// or an enum.
	/// </summary>
	private static List<OptionMember> FindOptionMembers()
	{
		List<OptionMember> members = new List<OptionMember>();
		foreach (Type type in typeof(OptionsFile).Assembly.GetTypes())
		{
			bool isOptionGroup = type.Namespace == "Options" || (type.DeclaringType != null && type.DeclaringType.Name == "Options");
			if (!isOptionGroup || !type.IsAbstract || !type.IsSealed)
				continue;
			foreach (PropertyInfo property in type.GetProperties(BindingFlags.Public | BindingFlags.Static))
			{
				if (property.GetIndexParameters().Length == 0 && property.CanRead && property.CanWrite && property.SetMethod.IsPublic && IsStoredType(property.PropertyType))
					members.Add(new OptionMember("Options." + type.Name + "." + property.Name, property.PropertyType, () => property.GetValue(null), v => property.SetValue(null, v)));
			}
			foreach (FieldInfo field in type.GetFields(BindingFlags.Public | BindingFlags.Static))
			{
				if (!field.IsLiteral && !field.IsInitOnly && IsStoredType(field.FieldType))
					members.Add(new OptionMember("Options." + type.Name + "." + field.Name, field.FieldType, () => field.GetValue(null), v => field.SetValue(null, v)));
			}
		}
		members.Sort((x, y) => string.CompareOrdinal(x.Key, y.Key));
		return members;
	}

	private static bool IsStoredType(Type type)
	{
		return type == typeof(bool) || type == typeof(string) || type == typeof(int) || type == typeof(long) || type == typeof(double) || type.IsEnum;
	}

	private sealed class OptionMember
	{
		private readonly Type _type;
		private readonly Func<object> _get;
		private readonly Action<object> _set;

		public string Key { get; }

		public OptionMember(string key, Type type, Func<object> get, Action<object> set)
		{
			Key = key;
			_type = type;
			_get = get;
			_set = set;
		}

		public string Get()
		{
			object value = _get();
			if (value == null)
				return "";
			if (value is bool flag)
				return flag ? "true" : "false";
			return Convert.ToString(value, CultureInfo.InvariantCulture);
		}

		/// <summary>
		/// Sets the member from its text; text that does not parse as the member's type leaves it
		/// unchanged.
		/// </summary>
		public void TrySet(string text)
		{
			object value = null;
			text = text ?? "";
			if (_type == typeof(string))
				value = text;
			else if (_type == typeof(bool))
			{
				if (bool.TryParse(text.Trim(), out bool flag))
					value = flag;
				else if (text.Trim() == "1" || text.Trim() == "0")
					value = text.Trim() == "1";
			}
			else if (_type == typeof(int))
			{
				if (int.TryParse(text.Trim(), NumberStyles.Integer, CultureInfo.InvariantCulture, out int number))
					value = number;
			}
			else if (_type == typeof(long))
			{
				if (long.TryParse(text.Trim(), NumberStyles.Integer, CultureInfo.InvariantCulture, out long number))
					value = number;
			}
			else if (_type == typeof(double))
			{
				if (double.TryParse(text.Trim(), NumberStyles.Float, CultureInfo.InvariantCulture, out double number))
					value = number;
			}
			else if (_type.IsEnum)
			{
				if (Enum.TryParse(_type, text.Trim(), true, out object member) && Enum.IsDefined(_type, member))
					value = member;
			}
			if (value == null)
				return;
			try
			{
				_set(value);
			}
			catch (TargetInvocationException)
			{
				// A setter that refuses the value keeps the one it had.
			}
		}
	}
}
