using System.Reflection;
using System.Text;

/// <summary>
/// Application-wide state: the cancel flag polled by every pass, the product and the host that
/// runs the converter, and the trial limits that apply while no licence is installed.
/// </summary>
public static class AppCore
{
	/// <summary>
	/// The number of code lines (not comments or blank lines) the trial version converts in each
	/// file; the rest of the file is left out.
	/// </summary>
	public const int TrialLineLimit = 100;

	private static volatile bool _cancelRequested;

	/// <summary>
	/// Set to stop the conversion that is running: every long loop polls it and returns at once
	/// (with "", null or false), keeping what it already has. Nothing in the passes sets it; the
	/// host's cancel action does, and each new conversion must clear it first.
	/// </summary>
	public static bool CancelRequested
	{
		get => _cancelRequested;
		set => _cancelRequested = value;
	}

	public static bool Cancel { get => CancelRequested; set => CancelRequested = value; }
	public static bool IsCancelled { get => CancelRequested; set => CancelRequested = value; }
	public static bool CancellationRequested { get => CancelRequested; set => CancelRequested = value; }
	public static bool Stop { get => CancelRequested; set => CancelRequested = value; }
	public static bool conversionCanceled { get => CancelRequested; set => CancelRequested = value; }
	public static bool CancelConversion { get => CancelRequested; set => CancelRequested = value; }

	/// <summary>
	/// The product's display name, used inside note texts and dialogs; no trailing punctuation.
	/// </summary>
	public const string CurrentProductName = "Dorbevo";

	/// <summary>
	/// The product, which decides the years of the copyright line in generated helper classes.
	/// </summary>
	public static ConverterProduct _currentProductEnum = ConverterProduct.CPlusToCSharpConverter;

	/// <summary>
	/// The host that runs the converter, recorded once at start-up. A console cannot ask the user
	/// anything, so there a missing header file is always left out.
	/// </summary>
	public static AppKind CurrentAppKind { get; private set; } = AppKind.DesktopApp;

	/// <summary>
	/// Start-up: records the kind of host application, before anything else runs.
	/// </summary>
	public static void Initialize(AppKind appKind)
	{
		CurrentAppKind = appKind;
		CancelRequested = false;
	}

	/// <summary>
	/// The program version, for example "1.0.0"; never null.
	/// </summary>
	public static string CurrentVersion
	{
		get
		{
			Assembly assembly = typeof(AppCore).Assembly;
			string version = assembly.GetCustomAttribute<AssemblyInformationalVersionAttribute>()?.InformationalVersion;
			if (string.IsNullOrEmpty(version))
				version = assembly.GetName().Version?.ToString(3) ?? "1.0.0";
			// The build may append "+<source revision>".
			int plusIndex = version.IndexOf('+');
			return plusIndex > 0 ? version.Substring(0, plusIndex) : version;
		}
	}

	/// <summary>
	/// The comment block put at the top of every file converted by the trial version.
	/// </summary>
	public static string TrialHeader =>
		"// This file was converted by the trial version of " + CurrentProductName + ".\r\n" +
		"// The trial version converts only the first " + TrialLineLimit + " code lines of each file.\r\n" +
		"\r\n";

	/// <summary>
	/// True once the count of converted code lines of a file is over the trial limit. The final
	/// pass counts each file from 1.
	/// </summary>
	public static bool LineLimitReached(int convertedLineCount)
	{
		return convertedLineCount > TrialLineLimit;
	}

	/// <summary>
	/// Appends the notice that the trial limit was reached and the rest of the file was left out,
	/// closing the blocks still open so that the output still compiles.
	/// </summary>
	public static void AppendLineLimitNotice(StringBuilder output)
	{
		int openBlocks = CountOpenBraces(output.ToString());
		if (output.Length > 0)
			output.Append("\r\n");
		output.Append("// " + CurrentProductName + " trial version: the limit of " + TrialLineLimit + " converted code lines was reached.\r\n");
		output.Append("// The rest of this file was not converted.");
		for (int level = openBlocks - 1; level >= 0; level--)
			output.Append("\r\n" + new string('\t', level) + "}");
		output.Append("\r\n");
	}

	// The number of '{' not matched by a '}' in code, skipping comments and string and character
	// literals.
	private static int CountOpenBraces(string code)
	{
		int open = 0;
		int i = 0;
		while (i < code.Length)
		{
			char c = code[i];
			if (c == '/' && i + 1 < code.Length && code[i + 1] == '/')
			{
				while (i < code.Length && code[i] != '\n')
					i++;
				continue;
			}
			if (c == '/' && i + 1 < code.Length && code[i + 1] == '*')
			{
				int end = code.IndexOf("*/", i + 2, StringComparison.Ordinal);
				i = end == -1 ? code.Length : end + 2;
				continue;
			}
			if (c == '"' || c == '\'')
			{
				bool isVerbatim = c == '"' && i > 0 && code[i - 1] == '@';
				i++;
				while (i < code.Length)
				{
					if (!isVerbatim && code[i] == '\\')
						i++;
					else if (code[i] == c)
					{
						if (isVerbatim && i + 1 < code.Length && code[i + 1] == '"')
							i++;
						else
							break;
					}
					i++;
				}
				i++;
				continue;
			}
			if (c == '{')
				open++;
			else if (c == '}' && open > 0)
				open--;
			i++;
		}
		return open;
	}
}
