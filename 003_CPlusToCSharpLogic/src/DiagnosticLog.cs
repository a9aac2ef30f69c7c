using System.Diagnostics;

/// <summary>
/// Trace and timing log of the passes, for finding where a conversion hangs or fails. It is off
/// unless the environment variable DORBEVO_TRACE_FILE names a file to append to. It never writes
/// to standard output, which carries the console's results.
/// </summary>
public static class DiagnosticLog
{
	public const string TraceFileVariable = "DORBEVO_TRACE_FILE";

	private static readonly object _lock = new object();
	private static readonly string _traceFile = Environment.GetEnvironmentVariable(TraceFileVariable);

	/// <summary>
	/// True when tracing is on; callers read it once per pass and skip the log calls otherwise.
	/// </summary>
	public static bool IsEnabled => !string.IsNullOrWhiteSpace(_traceFile);

	public static bool Enabled => IsEnabled;

	/// <summary>
	/// Records the line a pass is about to process, with the pass (location) and the file.
	/// statementsOnly marks a pass over statements only (a snippet or a lambda body).
	/// </summary>
	public static void LogLine(string line, string location, string fileName, bool statementsOnly = false)
	{
		if (!IsEnabled)
			return;
		Write(location + (statementsOnly ? " [statements]" : "") + " " + fileName + ": " + line);
	}

	public static void Trace(string line, string location, string fileName, bool statementsOnly) => LogLine(line, location, fileName, statementsOnly);

	/// <summary>
	/// Records how long a pass took over a file; passCode names the pass ("MP" main pass, "FP"
	/// final pass, "ASIP" source information pass).
	/// </summary>
	public static void LogTiming(string fileName, int elapsedMilliseconds, string passCode)
	{
		if (!IsEnabled)
			return;
		Write(passCode + " " + fileName + ": " + elapsedMilliseconds + " ms");
	}

	public static void Record(string fileName, int elapsedMilliseconds, string passCode) => LogTiming(fileName, elapsedMilliseconds, passCode);

	/// <summary>
	/// Records a marker such as "+ Main method" on entering and "- Main method" on leaving.
	/// </summary>
	public static void Trace(string message)
	{
		if (!IsEnabled)
			return;
		Write(message);
	}


	private static void Write(string text)
	{
		string entry = DateTime.Now.ToString("HH:mm:ss.fff") + " " + text.Replace("\r", "\\r").Replace("\n", "\\n") + Environment.NewLine;
		lock (_lock)
		{
			try
			{
				File.AppendAllText(_traceFile, entry);
			}
			catch (Exception exception) when (exception is IOException || exception is UnauthorizedAccessException)
			{
				// A trace file that cannot be written must not stop a conversion.
				Debug.WriteLine(entry);
			}
		}
	}
}
