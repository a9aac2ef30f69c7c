using System.Collections.Generic;

/// <summary>
/// Collects the namespaces of the using directives met in converted lines and removes those
/// lines, so the directives can be written once at the top of the output.
/// </summary>
internal sealed class UsingNamespaceTracker
{
	private List<string> _namespaces = new List<string>();

	/// <summary>
	/// The collected namespaces, each once, in the order they were first met.
	/// </summary>
	public IEnumerable<string> UniqueUsings => _namespaces;

	public IEnumerable<string> Namespaces => _namespaces;

	/// <summary>
	/// A using directive ("using namespace A::B;" or "using A.B;") becomes an empty line and its
	/// namespace is collected; the standard library namespace has no C# counterpart and is only
	/// dropped. A using declaration of one name ("using std::cout;") is dropped as well. Alias
	/// directives ("using X = Y;") and using statements stay.
	/// </summary>
	public void RemoveUnneededUsingStatements(ref string line)
	{
		string text = line.Trim();
		if (!text.StartsWith("using ") || !text.EndsWith(";") || text.IndexOf('=') > -1 || text.IndexOf('(') > -1)
			return;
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

	public UsingNamespaceTracker Clone
	{
		get
		{
			UsingNamespaceTracker copy = (UsingNamespaceTracker)MemberwiseClone();
			copy._namespaces = new List<string>(_namespaces);
			return copy;
		}
	}

	public void _g1039(ref string line) => RemoveUnneededUsingStatements(ref line);
	public UsingNamespaceTracker _g164 => Clone;
}
