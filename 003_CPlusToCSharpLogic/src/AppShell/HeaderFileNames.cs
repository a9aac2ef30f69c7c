using System;
using System.Collections.Generic;

/// <summary>
/// Header names as the header settings store them: without extension, a trailing '*' meaning
/// every name that starts with the text before it.
/// </summary>
public static class HeaderFileNames
{
	private static readonly string[] _defaultSystemHeaders =
	{
		// C standard library
		"assert", "complex", "ctype", "errno", "fenv", "float", "inttypes", "iso646", "limits", "locale",
		"math", "setjmp", "signal", "stdalign", "stdarg", "stdatomic", "stdbool", "stddef", "stdint",
		"stdio", "stdlib", "stdnoreturn", "string", "tgmath", "threads", "time", "uchar", "wchar", "wctype",
		// C++ wrappers of the C library
		"cassert", "ccomplex", "cctype", "cerrno", "cfenv", "cfloat", "cinttypes", "ciso646", "climits",
		"clocale", "cmath", "csetjmp", "csignal", "cstdalign", "cstdarg", "cstdbool", "cstddef", "cstdint",
		"cstdio", "cstdlib", "cstring", "ctgmath", "ctime", "cuchar", "cwchar", "cwctype",
		// C++ standard library
		"algorithm", "any", "array", "atomic", "barrier", "bit", "bitset", "charconv", "chrono", "codecvt",
		"compare", "concepts", "condition_variable", "coroutine", "deque", "exception", "execution",
		"expected", "filesystem", "format", "forward_list", "fstream", "functional", "future",
		"initializer_list", "iomanip", "ios", "iosfwd", "iostream", "istream", "iterator", "latch",
		"list", "map", "memory", "memory_resource", "mutex", "new", "numbers", "numeric", "optional",
		"ostream", "print", "queue", "random", "ranges", "ratio", "regex", "scoped_allocator",
		"semaphore", "set", "shared_mutex", "source_location", "span", "sstream", "stack",
		"stacktrace", "stdexcept", "stop_token", "streambuf", "string_view", "strstream", "syncstream",
		"system_error", "thread", "tuple", "type_traits", "typeindex", "typeinfo", "unordered_map",
		"unordered_set", "utility", "valarray", "variant", "vector", "version",
		// Older and platform headers
		"conio", "io", "malloc", "process", "direct", "dos",
		"windows", "windowsx", "winbase", "windef", "winnt", "winuser", "winsock", "winsock2", "ws2tcpip",
		"tchar", "crtdbg", "comdef", "comutil", "objbase", "ole2", "shlobj", "shellapi", "commctrl",
		"unistd", "fcntl", "dirent", "pthread", "dlfcn", "termios", "netdb", "poll",
		"afx*", "atl*", "sys*", "arpa*", "netinet*"
	};

	/// <summary>
	/// The built-in system headers in display order. Each is a name without extension, or a
	/// prefix followed by '*'.
	/// </summary>
	public static IReadOnlyList<string> DefaultSystemHeaders => _defaultSystemHeaders;

	/// <summary>
	/// Splits a file name at its last '.': "foo.h" gives "foo" and "h", "A.B.h" gives "A.B" and
	/// "h", a name with no '.' gives the whole name and "".
	/// </summary>
	public static void SplitFileName(string name, out string baseName, out string extension)
	{
		int dot = name.LastIndexOf('.');
		if (dot < 0)
		{
			baseName = name;
			extension = "";
			return;
		}
		baseName = name.Substring(0, dot);
		extension = name.Substring(dot + 1);
	}

	/// <summary>
	/// The name as the settings store it: a header extension (.h, .hpp, ...) is removed, and a
	/// trailing '*' is kept.
	/// </summary>
	public static string StoredName(string name)
	{
		string trimmed = name.Trim();
		if (trimmed.EndsWith('*'))
			return trimmed;
		int dot = trimmed.LastIndexOf('.');
		if (dot > 0 && IsHeaderExtension(trimmed.Substring(dot + 1)))
			return trimmed.Substring(0, dot);
		return trimmed;
	}

	/// <summary>
	/// True when the name, with its extension removed, equals one of the default entries
	/// (case-insensitive); "xyz*" equals only the entry "xyz*".
	/// </summary>
	public static bool IsDefaultSystemHeader(string name)
	{
		string stored = StoredName(name);
		foreach (string header in _defaultSystemHeaders)
		{
			if (string.Equals(header, stored, StringComparison.OrdinalIgnoreCase))
				return true;
		}
		return false;
	}

	/// <summary>
	/// True when the entry covers the include name: equal names (case-insensitive), or the name
	/// starts with the text of an entry that ends in '*'. Both are compared without extension.
	/// </summary>
	public static bool Matches(string entry, string includeName)
	{
		if (entry.Length == 0)
			return false;
		string name = StoredName(includeName.Replace('\\', '/'));
		if (entry.EndsWith('*'))
		{
			string prefix = entry.Substring(0, entry.Length - 1);
			return prefix.Length > 0 && name.StartsWith(prefix, StringComparison.OrdinalIgnoreCase);
		}
		return string.Equals(entry, name, StringComparison.OrdinalIgnoreCase);
	}

	internal static bool IsHeaderExtension(string extension)
	{
		switch (extension.ToLowerInvariant())
		{
			case "h":
			case "hh":
			case "hpp":
			case "hxx":
			case "inl":
			case "tcc":
			case "ipp":
				return true;
			default:
				return false;
		}
	}
}
