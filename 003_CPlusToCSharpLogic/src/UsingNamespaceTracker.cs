using System;
using System.Collections.Generic;
using System.Text;

/// <summary>
/// Takes the .NET namespace qualifiers off converted lines ("System.Collections.Generic.List"
/// becomes "List") and collects those namespaces, together with the namespaces of using
/// directives met in the lines, so the directives can be written once at the top of the output.
/// </summary>
internal sealed class UsingNamespaceTracker
{
	private List<string> _namespaces = new List<string>();

	// The .NET namespaces whose qualifiers the converter writes; the longest one that fits is
	// taken off a qualified name.
	private static readonly string[] KnownNamespaces =
	{
		"System.Collections.Generic", "System.Collections.Concurrent", "System.Collections.ObjectModel", "System.Collections",
		"System.Diagnostics.CodeAnalysis", "System.Diagnostics.Contracts", "System.Diagnostics",
		"System.Runtime.CompilerServices", "System.Runtime.InteropServices",
		"System.Text.RegularExpressions", "System.Text", "System.Threading.Tasks", "System.Threading",
		"System.Globalization", "System.Numerics", "System.Drawing", "System.Linq", "System.IO", "System"
	};

	/// <summary>
	/// The collected namespaces, each once, in the order they were first met.
	/// </summary>
	public IEnumerable<string> UniqueUsings => _namespaces;

	public IEnumerable<string> Namespaces => _namespaces;

	/// <summary>
	/// A using directive ("using namespace A::B;" or "using A.B;") becomes an empty line and its
	/// namespace is collected; the standard library namespace has no C# counterpart and is only
	/// dropped. A using declaration of one name ("using std::cout;") is dropped as well. Alias
	/// directives ("using X = Y;") and using statements stay. In every other line the known .NET
	/// namespace qualifiers are taken off and their namespaces collected; an alias directive keeps
	/// them, since C# does not apply using directives to it.
	/// </summary>
	public void RemoveUnneededUsingStatements(ref string line)
	{
		string text = line.Trim();
		if (!text.StartsWith("using ") || !text.EndsWith(";") || text.IndexOf('=') > -1 || text.IndexOf('(') > -1)
		{
			if (!text.StartsWith("using ") || text.IndexOf('(') > -1 || text.IndexOf('=') == -1)
				RemoveNamespaceQualifiers(ref line);
			return;
		}
		string name = text.Substring("using ".Length, text.Length - "using ".Length - 1).Trim();
		bool isNamespace = name.StartsWith("namespace ");
		if (isNamespace)
			name = name.Substring("namespace ".Length).Trim();
		if (name.StartsWith("static "))
			return;
		name = name.Replace("::", ".").TrimStart('.');
		if (name.Length == 0)
			return;
		bool isStandard = name == "std" || name.StartsWith("std.");
		// A C++ using declaration names a single member; a converted C# directive names a
		// namespace.
		bool isDeclaration = !isNamespace && text.Contains("::");
		if (!isStandard && !isDeclaration && !_namespaces.Contains(name))
			_namespaces.Add(name);
		line = "";
	}

	/// <summary>
	/// A copy for a converter snapshot. It shares the collected namespaces: a qualifier taken off
	/// in a converted fragment or in any branch of a conditional is still needed by the file.
	/// </summary>
	public UsingNamespaceTracker Clone => (UsingNamespaceTracker)MemberwiseClone();

	/// <summary>
	/// Takes the known .NET namespace off each qualified name in the code of line (string and
	/// character literals and comments are left alone) and collects the namespace. A name
	/// qualified further ("global::System.X", "A.System.X") is left as it is.
	/// </summary>
	private void RemoveNamespaceQualifiers(ref string line)
	{
		if (line.IndexOf("System.", StringComparison.Ordinal) == -1)
			return;
		StringBuilder result = null;
		int copied = 0;
		int i = 0;
		while (i < line.Length)
		{
			char c = line[i];
			if (c == '"' || c == '\'')
			{
				bool verbatim = c == '"' && i > 0 && line[i - 1] == '@';
				i++;
				while (i < line.Length)
				{
					if (line[i] == '\\' && !verbatim)
						i += 2;
					else if (line[i] == c)
					{
						if (verbatim && i + 1 < line.Length && line[i + 1] == '"')
						{
							i += 2;
							continue;
						}
						break;
					}
					else
						i++;
				}
				i++;
				continue;
			}
			if (c == '/' && i + 1 < line.Length && line[i + 1] == '/')
				break;
			if (c == '/' && i + 1 < line.Length && line[i + 1] == '*')
			{
				int end = line.IndexOf("*/", i + 2, StringComparison.Ordinal);
				if (end == -1)
					break;
				i = end + 2;
				continue;
			}
			if (c == 'S' && (i == 0 || !IsQualifiedNamePart(line[i - 1])))
			{
				string ns = QualifierAt(line, i);
				if (ns.Length > 0)
				{
					result ??= new StringBuilder(line.Length);
					result.Append(line, copied, i - copied);
					i += ns.Length + 1;
					copied = i;
					if (!_namespaces.Contains(ns))
						_namespaces.Add(ns);
					continue;
				}
			}
			i++;
		}
		if (result != null)
			line = result.Append(line, copied, line.Length - copied).ToString();
	}

	private static bool IsQualifiedNamePart(char c) => char.IsLetterOrDigit(c) || c == '_' || c == '.' || c == ':';

	// The longest known namespace written at index and followed by '.' and a name that is no
	// namespace itself; "" when there is none.
	private static string QualifierAt(string line, int index)
	{
		foreach (string ns in KnownNamespaces)
		{
			int next = index + ns.Length + 1;
			if (next >= line.Length || string.CompareOrdinal(line, index, ns, 0, ns.Length) != 0 || line[next - 1] != '.')
				continue;
			if (!char.IsLetter(line[next]) && line[next] != '_')
				continue;
			int nameEnd = next;
			while (nameEnd < line.Length && (char.IsLetterOrDigit(line[nameEnd]) || line[nameEnd] == '_'))
				nameEnd++;
			if (Array.IndexOf(KnownNamespaces, ns + "." + line.Substring(next, nameEnd - next)) > -1)
				continue;
			return ns;
		}
		return "";
	}

}
