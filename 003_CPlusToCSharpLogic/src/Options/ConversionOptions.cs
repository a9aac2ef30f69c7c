namespace Options;

/// <summary>
/// Choices of language features used in the converted code.
/// </summary>
public static class ConversionOptions
{
	/// <summary>
	/// Turn contract attributes of a method header into assert code at the start of its body.
	/// </summary>
	public static bool GenerateInlineAssertCode { get; set; } = false;

	/// <summary>
	/// Convert public non-const fields to auto-implemented properties.
	/// </summary>
	public static bool UseAutoProperties { get; set; } = false;

	/// <summary>
	/// Write "new()" instead of "new T()" where the declared type is stated (Foo x = new ()).
	/// </summary>
	public static bool UseTargetTypedNew { get; set; } = false;

	/// <summary>
	/// Register as globals only the functions and variables declared outside every namespace.
	/// </summary>
	public static bool GlobalsOutsideNamespacesOnly { get; set; } = false;

	/// <summary>
	/// Leave C++/CLI "__property set" declarations out of the member scan.
	/// </summary>
	public static bool SkipPropertySetters { get; set; } = false;

	/// <summary>
	/// Enums get the Java-style helpers forValue, getValue, values and valueOf; only a Java target
	/// needs them.
	/// </summary>
	public static bool JavaStyleEnumHelpers => CPlusToCSharpLogic.Constants.Options.TargetLanguageIsJava;
}
