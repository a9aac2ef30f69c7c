using System;
using System.IO;

/// <summary>
/// Tells whether typed text can be the name in an #include line.
/// </summary>
public static class HeaderNameRules
{
	private static readonly char[] _invalidChars = BuildInvalidChars();

	/// <summary>
	/// True for a plausible include name: not empty, no white space, no character that a path
	/// cannot hold ('/' separates folders), not starting or ending with '.', and either no
	/// extension or one of letters and digits only (.h, .hpp, .inl, ...). A trailing '*' is
	/// not accepted here; callers test it separately.
	/// </summary>
	public static bool IsHeaderName(string text)
	{
		if (string.IsNullOrEmpty(text))
			return false;
		foreach (char c in text)
		{
			if (char.IsWhiteSpace(c) || char.IsControl(c) || Array.IndexOf(_invalidChars, c) >= 0)
				return false;
		}
		if (text.StartsWith('.') || text.EndsWith('.') || text.StartsWith('/') || text.EndsWith('/') || text.Contains("//"))
			return false;

		string fileName = text.Substring(text.LastIndexOf('/') + 1);
		int dot = fileName.LastIndexOf('.');
		if (dot < 0)
			return true;
		if (dot == 0)
			return false;
		for (int i = dot + 1; i < fileName.Length; i++)
		{
			if (!char.IsLetterOrDigit(fileName[i]))
				return false;
		}
		return true;
	}

	private static char[] BuildInvalidChars()
	{
		// The Windows set is used on every platform, so a name accepted here is valid wherever
		// the settings travel.
		string invalid = "<>:\"|?*\\";
		foreach (char c in Path.GetInvalidFileNameChars())
		{
			if (c != '/' && invalid.IndexOf(c) < 0)
				invalid += c;
		}
		return invalid.ToCharArray();
	}
}
