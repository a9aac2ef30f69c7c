using CPlusToCSharpLogic.Custom.Scope;

/// <summary>
/// The state of the conversion that is running: the text being converted now (also used for
/// error context and notes), the file, and what kind of run it is.
/// </summary>
public sealed class ConversionState
{
	private ConversionState()
	{
	}

	/// <summary>
	/// The one instance, for the state that the scope tracker keeps.
	/// </summary>
	public static ConversionState Current { get; } = new ConversionState();

	public static ConversionState Instance => Current;

	/// <summary>
	/// The statement being converted now, updated as it changes.
	/// </summary>
	public static string CurrentStatement { get; set; } = "";

	/// <summary>
	/// The untouched source text at the start of the statement being converted, written under notes
	/// as the original line. A pass sets it to "" when it ends.
	/// </summary>
	public static string CurrentOriginalLine { get; set; } = "";

	/// <summary>
	/// The raw line of the pass that is running; "" when the final pass ends.
	/// </summary>
	public static string CurrentLine { get; set; } = "";

	/// <summary>
	/// The full path of the source file being converted in a folder conversion; null outside one.
	/// </summary>
	public static string CurrentFile { get; set; }

	/// <summary>
	/// True for the whole run of a conversion; the runner clears it in its finally block.
	/// </summary>
	public static bool IsConverting { get; set; }

	/// <summary>
	/// True while a single file is converted into one merged output: method implementations that
	/// are not found are reported at once, and the final pass appends the methods still pending and
	/// adds no trial header and no trailing line break.
	/// </summary>
	public static bool IsMerging { get; set; }

	/// <summary>
	/// True while no licence is installed, which is always: the trial limits apply. Nothing can
	/// set it.
	/// </summary>
	public static bool IsTrialVersion => !_g2608.IsLicensed;

	/// <summary>
	/// The short name of the class being converted, "" outside classes.
	/// </summary>
	public string GetCurrentClassName()
	{
		return CustomScope.Current.GetCurrentTypeName();
	}

	public string currentFile => CurrentFile;

	public static bool Copyright_LorriVik_g36 => IsTrialVersion;
}
