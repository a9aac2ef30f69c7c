using System;
using System.Diagnostics;
using System.IO;
using System.Linq;
using System.Text;
using System.Threading.Tasks;
using CPlusToCSharpConsole;
using Xunit;

namespace CPlusToCSharp.Tests;

/// <summary>
/// The console program's jobs. No licence exists, so start-up stops at its licence check; every
/// other job begins behind that check, with the calls that follow it in ConsoleCommon and Program.
/// </summary>
public sealed class ConsoleTests : IDisposable
{
	private const string TwoClassSource =
		"class Counter\n{\npublic:\n\tint count;\n\tvoid Increment()\n\t{\n\t\tcount++;\n\t}\n};\n\n" +
		"class Printer\n{\npublic:\n\tvoid Print(int value)\n\t{\n\t}\n};\n";

	private readonly string _folder = Path.Combine(Path.GetTempPath(), "cpp2cs-console-" + Guid.NewGuid().ToString("N"));
	private readonly TextWriter _originalOut = Console.Out;
	private readonly TextReader _originalIn = Console.In;
	private readonly StringWriter _out = new StringWriter();

	public ConsoleTests()
	{
		Directory.CreateDirectory(_folder);
		Environment.SetEnvironmentVariable("DORBEVO_SETTINGS_DIR", Path.Combine(_folder, "settings"));
		// What InitializeConsoleApp does after its licence check, before any argument is read.
		Encoding.RegisterProvider(CodePagesEncodingProvider.Instance);
		OptionsFile.LoadSettings();
		Console.SetOut(_out);
	}

	public void Dispose()
	{
		// A run of the program reads at most one options file; the next test starts as a new run.
		typeof(ConsoleCommon).GetProperty(nameof(ConsoleCommon._importedOptions)).SetValue(null, false);
		Console.SetOut(_originalOut);
		Console.SetIn(_originalIn);
		OptionsFile.LoadSettings();
		Directory.Delete(_folder, true);
	}

	private string Write(string relativePath, string text)
	{
		string path = Path.Combine(_folder, relativePath);
		Directory.CreateDirectory(Path.GetDirectoryName(path));
		File.WriteAllText(path, text);
		return path;
	}

	/// <summary>
	/// A source folder with a .h/.cpp pair and a subfolder with one more file.
	/// </summary>
	private string WriteSourceTree()
	{
		Write("src/shapes.h", "class Shape\n{\npublic:\n\tint sides;\n\tint Sides();\n};\n");
		Write("src/shapes.cpp", "#include \"shapes.h\"\n\nint Shape::Sides()\n{\n\treturn sides;\n}\n");
		Write("src/util/printer.cpp", TwoClassSource);
		return Path.Combine(_folder, "src");
	}

	[Fact]
	public void StartupStopsWithTheLicenceMessage()
	{
		string source = Write("two.cpp", TwoClassSource);
		string target = Path.Combine(_folder, "two.cs");
		string program = Path.Combine(AppContext.BaseDirectory, "CPlusToCSharpConsole.dll");
		// The test host runs under the dotnet host, which also runs the program.
		string host = Path.GetFileNameWithoutExtension(Environment.ProcessPath) == "dotnet" ? Environment.ProcessPath : "dotnet";
		ProcessStartInfo start = new ProcessStartInfo(host) { RedirectStandardOutput = true, RedirectStandardInput = true, UseShellExecute = false };
		start.ArgumentList.Add(program);
		start.ArgumentList.Add(source);
		start.ArgumentList.Add(target);
		start.Environment["DORBEVO_SETTINGS_DIR"] = Path.Combine(_folder, "settings");

		using Process process = Process.Start(start);
		process.StandardInput.Close();
		string output = process.StandardOutput.ReadToEnd();
		Assert.True(process.WaitForExit(60000));

		Assert.Equal(0, process.ExitCode);
		Assert.Equal(_g1290._g1304() + Environment.NewLine, output);
		Assert.False(File.Exists(target));
	}

	[Fact]
	public void TwoClassFileConvertsToACsFile()
	{
		string source = Write("two.cpp", TwoClassSource);
		string target = Path.Combine(_folder, "out", "two.cs");
		string basePath = Path.GetDirectoryName(source);

		// The calls of Program and SingleFileConversion.ConvertAsync that follow the licence checks.
		TextFiles.Read(source, out string input);
		SharedState.Reset();
		SingleFileProject.Reset();
		var projectInformation = SingleFileProject.GetProjectInformation(input, "two.cpp", basePath);
		ConversionState.IsMerging = true;
		try
		{
			SharedState.Reset();
			SingleFileProject.Reset();
			var converter = new InputConverter(projectInformation.TextToConvert, false, "two.cpp", projectInformation.UseGlobalsClass);
			converter.Convert();
			SingleFileConversion.SaveResult(target, converter.Output);
		}
		finally
		{
			ConversionState.IsMerging = false;
		}

		string output = File.ReadAllText(target);
		Assert.DoesNotContain(AppCore.TrialHeader, output);
		Assert.Contains("public class Counter", output);
		Assert.Contains("public class Printer", output);
		Assert.Contains("public int count;", output);
		Assert.Contains("public void Increment()", output);
		Assert.Contains("public void Print(int value)", output);
		Assert.DoesNotContain("public:", output);
		Assert.DoesNotContain("};", output);
		Assert.DoesNotContain("\n", output.Replace("\r\n", ""));
	}

	[Fact]
	public async Task FolderConvertsIntoTheSameTree()
	{
		string source = WriteSourceTree();
		string target = Path.Combine(_folder, "out");

		await Program.PerformCommandLineConversion(new[] { source, target });

		// The header is embedded into the source of the same name, not converted on its own.
		string[] written = Directory.GetFiles(target, "*", SearchOption.AllDirectories).Select(path => Path.GetRelativePath(target, path)).Order().ToArray();
		Assert.Equal(new[] { "shapes.cs", Path.Combine("util", "printer.cs") }, written);
		string shapes = File.ReadAllText(Path.Combine(target, "shapes.cs"));
		string printer = File.ReadAllText(Path.Combine(target, "util", "printer.cs"));
		Assert.Contains("public class Shape", shapes);
		Assert.Contains("public int Sides()", shapes);
		Assert.Contains("public class Counter", printer);
		Assert.Contains("public class Printer", printer);
		Assert.Contains("written to " + target, _out.ToString());
	}

	[Fact]
	public async Task OptionsFileChangesTheOutput()
	{
		string source = WriteSourceTree();
		string target = Path.Combine(_folder, "out");
		string optionsFile = Write("my.opt", "# exported options\nOptions.General.FileHeader=// Copyright Example Ltd.%0D%0A\nOptions.General.InteractiveConsole=true\n");

		string missing = Path.Combine(_folder, "missing.opt");
		Assert.False(ConsoleCommon.ContinueAfterLicenseCheck(new[] { source, target, missing }));
		Assert.Contains("The file " + missing + " was not found.", _out.ToString());
		Assert.False(ConsoleCommon.ContinueAfterLicenseCheck(new[] { source, target, "old.dat" }));
		Assert.Contains("only accepts the options file ('.opt' extension)", _out.ToString());
		Assert.True(ConsoleCommon.ContinueAfterLicenseCheck(new[] { source, target, optionsFile }));
		await Program.PerformCommandLineConversion(new[] { source, target, optionsFile });

		string shapes = File.ReadAllText(Path.Combine(target, "shapes.cs"));
		Assert.StartsWith(AppCore.TrialHeader + "// Copyright Example Ltd.\r\n", shapes);
		// Imported options hold for this run only; the settings file keeps its own.
		Assert.DoesNotContain("Copyright Example", File.ReadAllText(OptionsFile.SettingsFilePath));

		// The options turn the prompt on; a typed source and target convert there too.
		Assert.True(Options.General.InteractiveConsole);
		Console.SetIn(new StringReader("\"" + source + "\" \"" + target + "2\"\nexit\n"));
		await ConsoleCommon.ConsoleLoop();
		Assert.True(File.Exists(Path.Combine(target + "2", "shapes.cs")));
	}

	[Fact]
	public async Task PromptAnswersHelpVersionExitAndConverts()
	{
		string source = WriteSourceTree();
		string target = Path.Combine(_folder, "typed target");
		Console.SetIn(new StringReader("help\nv\n\"" + source + "\" \"" + target + "\"\nexit\nversion\n"));

		await ConsoleCommon.ConsoleLoop();

		string output = _out.ToString();
		Assert.Contains("Available commands:", output);
		Assert.Contains("Convert a folder and all its subfolders", output);
		Assert.Contains("> " + AppCore.CurrentVersion + Environment.NewLine, output);
		Assert.True(File.Exists(Path.Combine(target, "util", "printer.cs")));
		// Four prompts: help, v, the paths and exit; nothing after exit is read.
		Assert.Equal(4, output.Split("> ").Length - 1);
	}
}
