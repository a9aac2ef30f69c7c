/// <summary>
/// File extensions of the generated files.
/// </summary>
public static class FileExtensions
{
	public const string CSharp = ".cs";

	/// <summary>
	/// The extension of every generated source file: MyClass.h becomes MyClass.cs.
	/// </summary>
	public const string SourceExtension = CSharp;
}
