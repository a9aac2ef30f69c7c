namespace Options;

/// <summary>
/// How the converted files are written.
/// </summary>
public static class OutputOptions
{
	/// <summary>
	/// In a folder conversion, collect the global definitions of all files into one
	/// ConversionGlobals file instead of adding them to each file.
	/// </summary>
	public static bool OutputOnlyOneFile { get; set; } = false;

	/// <summary>
	/// Fold directly nested namespaces into one dotted namespace: namespace A { namespace B { ... } }
	/// becomes namespace A.B { ... }.
	/// </summary>
	public static bool MergeNestedNamespaces { get; set; } = false;
}
