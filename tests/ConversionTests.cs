using System;
using System.IO;
using System.Linq;
using System.Text;
using System.Threading.Tasks;
using CPlusToCSharpConsole;
using Xunit;

namespace CPlusToCSharp.Tests;

/// <summary>
/// The library's conversion job, and the rules the console's jobs rest on: the licence refusal of
/// single-file conversion, the trial line limit and header of the final pass, and the queue that
/// writes the converter's notes.
/// </summary>
public sealed class ConversionTests : IDisposable
{
	private readonly string _folder = Path.Combine(Path.GetTempPath(), "cpp2cs-conversion-" + Guid.NewGuid().ToString("N"));
	private readonly TextWriter _originalOut = Console.Out;
	private readonly StringWriter _out = new StringWriter();

	public ConversionTests()
	{
		Directory.CreateDirectory(_folder);
		Environment.SetEnvironmentVariable("DORBEVO_SETTINGS_DIR", Path.Combine(_folder, "settings"));
		OptionsFile.LoadSettings();
		// The per-run reset the program makes before each conversion.
		SharedState.Reset();
		Console.SetOut(_out);
	}

	public void Dispose()
	{
		Console.SetOut(_originalOut);
		OptionsFile.LoadSettings();
		Directory.Delete(_folder, true);
	}

	/// <summary>
	/// Converts one file's text as SingleFileConversion does once its licence check is passed.
	/// </summary>
	private static string Convert(string source, string fileName = "sample.cpp")
	{
		SharedState.Reset();
		SingleFileProject.Reset();
		var projectInformation = SingleFileProject.GetProjectInformation(source, fileName, Path.GetTempPath());
		InputConverter converter = new InputConverter(projectInformation.TextToConvert, false, fileName, projectInformation.UseGlobalsClass);
		converter.Convert();
		return converter.Output;
	}

	[Fact]
	public void SamplesConvertToTheirTargets()
	{
		static string WithoutWhitespace(string text) => System.Text.RegularExpressions.Regex.Replace(text, @"\s+", "");
		foreach (Sample sample in Enum.GetValues<Sample>())
		{
			Samples.GetSourceAndTarget(sample, out string source, out string target);
			string output = Convert(source);
			// Without a licence every conversion carries the trial header.
			Assert.StartsWith(AppCore.TrialHeader, output);
			string expected = WithoutWhitespace(target);
			if (sample == Sample.DefinesSample)
			{
				// A file has no place for free functions: the conversion gathers them into the
				// generated Globals class (GlobalClassConversion), where the target shows them bare.
				expected = expected.Replace("privatevoid", "publicstaticvoid");
				int firstFunction = expected.IndexOf("publicstaticvoid");
				int constants = expected.IndexOf("internalstaticclassDefineConstants");
				expected = expected.Substring(0, firstFunction) + "publicstaticclassGlobals{" + expected.Substring(firstFunction, constants - firstFunction) + "}" + expected.Substring(constants);
			}
			Assert.True(expected == WithoutWhitespace(output.Substring(AppCore.TrialHeader.Length)),
				sample + " differs from its target:\n" + output);
		}
	}

	[Fact]
	public async Task SingleFileConversionIsRefusedWithoutALicence()
	{
		string source = Path.Combine(_folder, "one.cpp");
		string target = Path.Combine(_folder, "one.cs");
		File.WriteAllText(source, "class One\n{\npublic:\n\tint value;\n};\n");

		await Program.PerformCommandLineConversion(new[] { source, target });

		Assert.True(ConversionState.IsTrialVersion);
		Assert.True(_g2608._g2617);
		string written = File.ReadAllText(target);
		Assert.Equal(_g1290._g1294().Trim(), written);
		// The refusal replaces the whole output and is itself valid C#: comment lines only.
		Assert.All(written.Split("\r\n"), line => Assert.StartsWith("//", line));
		Assert.DoesNotContain("class One", written);
		Assert.False(ConversionState.IsMerging);
	}

	[Fact]
	public void FinalPassKeepsTheTrialLineLimitAndHeader()
	{
		StringBuilder source = new StringBuilder();
		for (int i = 0; i < 5; i++)
			source.Append("// comment lines are not counted\r\n\r\n");
		source.Append("public class Big\r\n{\r\n");
		for (int i = 0; i < 150; i++)
			source.Append("\tprivate int f" + i + ";\r\n");
		source.Append("}\r\n");
		Options.General.FileHeader = "// File header\r\n";

		string limited = FinalPass.Execute(source.ToString(), new(), "big.cs");
		string snippet = FinalPass.Execute(source.ToString(), new(), "big.cs", ignoreLineLimit: true);

		// The trial header comes first, before the file header.
		Assert.StartsWith(AppCore.TrialHeader + "// File header\r\n", limited);
		// The class line and f0 to f98 are the 100 code lines converted.
		Assert.Contains("private int f98;", limited);
		Assert.DoesNotContain("private int f99;", limited);
		Assert.Contains(AppCore.TrialLineLimit + " converted code lines was reached", limited);
		// The blocks left open are closed, so the output still compiles.
		Assert.Equal(limited.Count(c => c == '{'), limited.Count(c => c == '}'));

		Assert.StartsWith(AppCore.TrialHeader, snippet);
		Assert.Contains("private int f149;", snippet);
		Assert.DoesNotContain("converted code lines was reached", snippet);
	}

	[Fact]
	public void NotesQueueWritesConverterCommentLines()
	{
		ConversionState.CurrentOriginalLine = "int* p = q + 1;";
		ConversionComments.AddPendingComment(ConversionIssue.PointerArithmeticDetectedOnParameter, "q");
		ConversionComments.AddPendingComment(ConversionIssue.PointerArithmeticDetectedOnParameter, "q");
		ConversionComments.AddPendingComment(ConversionIssue.MacroReplacedInLine);
		MessageSettings.SetMessageActive(ConversionIssue.StatementNotRecognized, false);
		ConversionComments.AddPendingComment(ConversionIssue.StatementNotRecognized);
		StringBuilder output = new StringBuilder("x = 1;");

		ConversionComments.WritePendingComments(output);
		ConversionComments.WritePendingComments(output);

		string[] lines = output.ToString().Split("\r\n");
		Assert.Equal(4, lines.Length);
		// The repeated note is written once, the switched-off one not at all, and the one that asks
		// for it is followed by the statement's source line.
		Assert.StartsWith("// C++ TO C# CONVERTER TASK: ", lines[1]);
		Assert.Contains("'q'", lines[1]);
		Assert.Equal("// C++ TO C# CONVERTER NOTE: The following #define macro was replaced in-line:", lines[2]);
		Assert.Equal("// ORIGINAL LINE: int* p = q + 1;", lines[3]);
		Assert.Contains("1 task, 0 warnings and 1 note", ConversionComments.Summary);
	}
}
