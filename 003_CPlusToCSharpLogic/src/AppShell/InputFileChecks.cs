using System;
using System.IO;

/// <summary>
/// Checks on input file names and contents.
/// </summary>
public static class InputFileChecks
{
	private const int SampleLength = 8192;

	private static readonly string[] _sourceExtensions = { ".c", ".cc", ".cpp", ".cxx", ".c++", ".h", ".hh", ".hpp", ".hxx", ".h++", ".inl" };

	/// <summary>
	/// True when the path has one of the C or C++ source or header extensions (any case).
	/// </summary>
	public static bool IsSourceFile(string path)
	{
		string extension = Path.GetExtension(path);
		foreach (string sourceExtension in _sourceExtensions)
		{
			if (string.Equals(extension, sourceExtension, StringComparison.OrdinalIgnoreCase))
				return true;
		}
		return false;
	}

	/// <summary>
	/// True when the file is not to be loaded as source text: it cannot be read, or its first
	/// 8 KB hold a NUL byte and it has no UTF-16 or UTF-32 byte order mark.
	/// </summary>
	public static bool IsBinaryFile(string path)
	{
		byte[] sample = new byte[SampleLength];
		int length = 0;
		try
		{
			using (FileStream stream = new FileStream(path, FileMode.Open, FileAccess.Read, FileShare.ReadWrite))
			{
				int read;
				while (length < SampleLength && (read = stream.Read(sample, length, SampleLength - length)) > 0)
					length += read;
			}
		}
		catch (Exception ex) when (ex is IOException || ex is UnauthorizedAccessException || ex is NotSupportedException || ex is ArgumentException)
		{
			return true;
		}

		if (length >= 2 && ((sample[0] == 0xFF && sample[1] == 0xFE) || (sample[0] == 0xFE && sample[1] == 0xFF)))
			return false;
		if (length >= 4 && sample[0] == 0 && sample[1] == 0 && sample[2] == 0xFE && sample[3] == 0xFF)
			return false;
		return Array.IndexOf(sample, (byte)0, 0, length) >= 0;
	}

	/// <summary>
	/// Splits a file name at its last '.'.
	/// </summary>
	public static void SplitFileName(string name, out string baseName, out string extension) => HeaderFileNames.SplitFileName(name, out baseName, out extension);
}
