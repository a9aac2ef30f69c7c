/// <summary>
/// Output layout names, and the command-line examples the console's help command prints.
/// </summary>
public static class OutputConstants
{
	public const string Indent = Layout.OutputLayout.Indent;
	public const string InitializeMethodName = Layout.OutputLayout.InitializeMethodName;
	public const string ParamsVariableName = Layout.OutputLayout.ParamsVariableName;

	/// <summary>
	/// Examples for the console's command line, one per line ("\n"); blank lines are written "\n\n".
	/// The arguments are a source and a target, and optionally an options file as the last argument.
	/// </summary>
	public const string CommandLineExamples =
		"Convert one file (the source is an existing file):\n" +
		"  C:\\MySource\\file.cpp C:\\MyTarget\\file.cs\n\n" +
		"Convert a folder and all its subfolders (the source is an existing folder):\n" +
		"  C:\\MySource C:\\MyTarget\n\n" +
		"Use the settings of an options file ('.opt', saved from the UI version) as the last argument:\n" +
		"  C:\\MySource C:\\MyTarget C:\\MySettings\\options.opt\n\n" +
		"Put quotes around a path that contains spaces:\n" +
		"  \"C:\\My Source\\file.cpp\" \"C:\\My Target\\file.cs\"";
}
