using System;
using System.Collections.Generic;
using System.IO;
using System.Text;
using System.Text.RegularExpressions;

/// <summary>
/// Puts the text of #include'd header files in place of their #include lines, as the Header
/// File Options choose: the header with the same name as the source file always, and with the
/// embedding options every quoted or every non-system header. System headers are never
/// embedded; a header that cannot be found keeps its #include line.
/// </summary>
public static class HeaderEmbedding
{
	private static readonly Regex _includeLine = new Regex("^\\s*#\\s*include\\s*([<\"])([^>\"]+)[>\"]", RegexOptions.CultureInvariant);

	/// <summary>
	/// Returns the input with headers embedded, each header once (a later #include of the same
	/// file is dropped, as an include guard would). Headers are looked for in basePath, then in
	/// the additional include folders. The full path of every embedded file is added to
	/// embeddedFiles when it is given.
	/// </summary>
	public static string Embed(string input, string fileName, string basePath, ICollection<string> embeddedFiles)
	{
		HashSet<string> seen = new HashSet<string>(StringComparer.OrdinalIgnoreCase);
		string sourceBaseName = Path.GetFileNameWithoutExtension(fileName ?? "");
		string newLine = input.Contains("\r\n") ? "\r\n" : "\n";
		return EmbedInto(input, sourceBaseName, basePath, seen, embeddedFiles, newLine);
	}

	/// <summary>
	/// The full path of an #include'd file: basePath first, then each additional include
	/// folder; "" when it is in none of them.
	/// </summary>
	public static string FindHeader(string includeName, string basePath)
	{
		string relative = includeName.Trim().Replace('\\', Path.DirectorySeparatorChar).Replace('/', Path.DirectorySeparatorChar);
		if (relative.Length == 0)
			return "";
		List<string> folders = new List<string>();
		if (!string.IsNullOrEmpty(basePath))
			folders.Add(basePath);
		folders.AddRange(IncludeFolderSettings.Folders);
		foreach (string folder in folders)
		{
			try
			{
				string candidate = Path.GetFullPath(Path.Combine(folder, relative));
				if (File.Exists(candidate))
					return candidate;
			}
			catch (Exception ex) when (ex is ArgumentException || ex is NotSupportedException || ex is PathTooLongException)
			{
			}
		}
		return "";
	}

	/// <summary>
	/// True when the options say this #include is embedded: the header has the source file's
	/// name, or it is quoted and quoted headers are embedded, or all non-system headers are.
	/// </summary>
	public static bool IsEmbedded(string includeName, bool quoted, string sourceBaseName)
	{
		if (SystemHeaderSettings.IsSystemHeader(includeName))
			return false;
		string headerBaseName = Path.GetFileNameWithoutExtension(includeName.Replace('\\', '/').Substring(includeName.Replace('\\', '/').LastIndexOf('/') + 1));
		if (sourceBaseName.Length > 0 && string.Equals(headerBaseName, sourceBaseName, StringComparison.OrdinalIgnoreCase))
			return true;
		if (Options.Current.IncludeAllNonSystemHeaderFilesInQuotes)
			return quoted;
		return Options.Current.IncludeAllNonSystemHeaderFiles;
	}

	private static string EmbedInto(string text, string sourceBaseName, string basePath, HashSet<string> seen, ICollection<string> embeddedFiles, string newLine)
	{
		if (text.IndexOf("include", StringComparison.Ordinal) < 0)
			return text;
		string[] lines = text.Split('\n');
		StringBuilder result = new StringBuilder(text.Length);
		for (int i = 0; i < lines.Length; i++)
		{
			if (AppCore.CancelRequested)
				return text;
			string line = lines[i];
			bool last = i == lines.Length - 1;
			Match match = _includeLine.Match(line);
			if (match.Success)
			{
				string includeName = match.Groups[2].Value.Trim();
				bool quoted = match.Groups[1].Value == "\"";
				if (IsEmbedded(includeName, quoted, sourceBaseName))
				{
					string headerPath = FindHeader(includeName, basePath);
					if (headerPath.Length > 0)
					{
						if (seen.Add(headerPath))
						{
							embeddedFiles?.Add(headerPath);
							TextFiles.Read(headerPath, out string headerText);
							headerText = headerText.Replace("\r\n", "\n").Replace("\n", newLine);
							string embedded = EmbedInto(headerText, sourceBaseName, Path.GetDirectoryName(headerPath), seen, embeddedFiles, newLine);
							if (Options.Current.AddOriginComments)
								result.Append(Comments.SourceLineComment).Append("Dorbevo Original File Option Start:").Append(includeName).Append(newLine);
							result.Append(embedded);
							if (!embedded.EndsWith("\n"))
								result.Append(newLine);
							// The end marker also tells the first pass where the header's include guard ends.
							result.Append(Comments.SourceLineComment).Append("Dorbevo Original File Option End").Append(newLine);
						}
						// The #include line itself is dropped; the last line keeps the text's
						// own ending.
						continue;
					}
				}
			}
			result.Append(line);
			if (!last)
				result.Append('\n');
		}
		return result.ToString();
	}
}
