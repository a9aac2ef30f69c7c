namespace Layout;

/// <summary>
/// Layout of the generated C#: the indent unit and the names the converter makes up.
/// </summary>
public static class OutputLayout
{
	/// <summary>
	/// One indentation level. Callers prepend it once per level, and remove a level by cutting
	/// exactly Indent.Length characters.
	/// </summary>
	public const string Indent = "\t";

	/// <summary>
	/// The generated method that re-assigns field initial values; every constructor that does not
	/// chain to this(...) calls it.
	/// </summary>
	public const string InitializeMethodName = "InitializeInstanceFields";

	/// <summary>
	/// The generated local that holds a value before it is passed on, such as the null passed by ref
	/// from an overload that stands in for a default value, or the text read by a scanf conversion.
	/// </summary>
	public const string ParamsVariableName = "tempVar";
}
