using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Text;
using System.Text.RegularExpressions;
using System.Threading.Tasks;
using Xunit;

namespace CPlusToCSharp.Tests;

/// <summary>
/// The rules the conversion jobs rest on: header embedding, the encodings of source and output
/// files, the globals of a folder conversion and the preprocessor rules of the first pass.
/// </summary>
public sealed class RulesTests : IDisposable
{
	private readonly string _folder = Path.Combine(Path.GetTempPath(), "cpp2cs-rules-" + Guid.NewGuid().ToString("N"));
	private readonly TextWriter _originalOut = Console.Out;
	// The headers the last ConvertFile embedded, relative to the test folder.
	private string[] _embedded;

	public RulesTests()
	{
		Directory.CreateDirectory(_folder);
		Environment.SetEnvironmentVariable("DORBEVO_SETTINGS_DIR", Path.Combine(_folder, "settings"));
		OptionsFile.LoadSettings();
		Console.SetOut(new StringWriter());
	}

	public void Dispose()
	{
		Console.SetOut(_originalOut);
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
	/// The single-file path of Program and SingleFileConversion.ConvertAsync after the licence
	/// check: read, embed the headers, convert.
	/// </summary>
	private string ConvertFile(string path, out SingleFileProject.ProjectInformation projectInformation)
	{
		TextFiles.Read(path, out string input);
		SharedState.Reset();
		SingleFileProject.Reset();
		projectInformation = SingleFileProject.GetProjectInformation(input, Path.GetFileName(path), Path.GetDirectoryName(path));
		_embedded = SingleFileProject.EmbeddedFiles.Select(file => Path.GetRelativePath(_folder, file)).ToArray();
		SharedState.Reset();
		SingleFileProject.Reset();
		var converter = new InputConverter(projectInformation.TextToConvert, false, Path.GetFileName(path), projectInformation.UseGlobalsClass);
		converter.Convert();
		return converter.Output;
	}

	private string ConvertText(string source) => ConvertFile(Write("rules.cpp", source), out _);

	private static int Count(string text, string part) => Regex.Matches(text, Regex.Escape(part)).Count;

	[Fact]
	public void HeadersAreEmbeddedAsTheHeaderOptionsChoose()
	{
		Write("src/widget.h", "#include \"widget.h\"\nclass Widget\n{\npublic:\n\tint size;\n};\n");
		Write("src/other.h", "class Other\n{\npublic:\n\tint value;\n};\nint OtherCount();\n");
		Write("src/angle.h", "class Angle\n{\npublic:\n\tint degrees;\n};\n");
		// A header with a system header's name is never embedded, even where a file of that name exists.
		Write("src/vector.h", "class NotTheStandardVector\n{\n};\n");
		Write("inc/util.h", "#include \"widget.h\"\nclass Util\n{\npublic:\n\tint flags;\n};\n");
		string source = Write("src/widget.cpp",
			"#include <vector>\n#include \"vector.h\"\n#include \"widget.h\"\n#include \"other.h\"\n#include <angle.h>\n#include \"util.h\"\n#include \"widget.h\"\n\n" +
			"int OtherCount()\n{\n\treturn 1;\n}\n");

		// By default only the header with the source file's name.
		string output = ConvertFile(source, out var information);
		Assert.Equal(new[] { Path.Combine("src", "widget.h") }, _embedded);
		Assert.Equal(1, Count(information.TextToConvert, "class Widget"));
		Assert.DoesNotContain("\"widget.h\"", information.TextToConvert);
		Assert.Contains("#include \"other.h\"", information.TextToConvert);
		Assert.False(information.UseGlobalsClass);
		Assert.Contains("public class Widget", output);

		// Quoted headers, found in the source's folder, then in the include folders; each once.
		IncludeFolderSettings.SetFolders(new List<string> { Path.Combine(_folder, "inc") });
		Options.Current.IncludeAllNonSystemHeaderFilesInQuotes = true;
		ConvertFile(source, out information);
		Assert.Equal(new[] { Path.Combine("src", "widget.h"), Path.Combine("src", "other.h"), Path.Combine("inc", "util.h") }, _embedded);
		Assert.Equal(1, Count(information.TextToConvert, "class Widget"));
		Assert.Contains("class Util", information.TextToConvert);
		// other.h declares a free function, so the conversion starts with the Globals class in use.
		Assert.True(information.UseGlobalsClass);
		Assert.Contains("#include <angle.h>", information.TextToConvert);
		Assert.Contains("#include <vector>", information.TextToConvert);
		Assert.Contains("#include \"vector.h\"", information.TextToConvert);

		// All non-system headers, in angle brackets too; a header the user adds to the system
		// headers is left alone like the default ones.
		Options.Current.IncludeAllNonSystemHeaderFilesInQuotes = false;
		Options.Current.IncludeAllNonSystemHeaderFiles = true;
		SystemHeaderSettings.SetAdditionalSystemHeaders(new List<string> { "oth*" });
		ConvertFile(source, out information);
		Assert.Equal(new[] { Path.Combine("src", "widget.h"), Path.Combine("src", "angle.h"), Path.Combine("inc", "util.h") }, _embedded);
		Assert.Contains("class Angle", information.TextToConvert);
		Assert.DoesNotContain("NotTheStandardVector", information.TextToConvert);

		// A default system header the user unticks is treated like any other header.
		SystemHeaderSettings.SetExcludedDefaultHeaders(new List<string> { "vector" });
		ConvertFile(source, out information);
		Assert.Contains("class NotTheStandardVector", information.TextToConvert);
		Assert.Contains("#include <vector>", information.TextToConvert);
	}

	[Fact]
	public void TextFilesKeepTheirEncodingAndTheBomOption()
	{
		const string text = "// Größe: naïve café\r\nint x;\r\n";
		string utf16 = Path.Combine(_folder, "utf16.cpp");
		File.WriteAllText(utf16, text, new UnicodeEncoding(false, true));
		string utf8Bom = Path.Combine(_folder, "utf8bom.cpp");
		File.WriteAllText(utf8Bom, text, new UTF8Encoding(true));
		string ansi = Path.Combine(_folder, "ansi.cpp");
		File.WriteAllBytes(ansi, Encoding.Latin1.GetBytes(text));

		TextFiles.Read(utf16, out string fromUtf16, out Encoding utf16Encoding);
		TextFiles.Read(utf8Bom, out string fromUtf8Bom, out Encoding utf8Encoding);
		TextFiles.Read(ansi, out string fromAnsi);
		Assert.Equal(text, fromUtf16);
		Assert.IsType<UnicodeEncoding>(utf16Encoding);
		Assert.Equal(text, fromUtf8Bom);
		Assert.IsType<UTF8Encoding>(utf8Encoding);
		// Bytes that are not UTF-8 are read in a single-byte code page, not as replacement characters.
		Assert.Equal(text, fromAnsi);

		static byte[] Saved(string path, string content)
		{
			SingleFileConversion.SaveResult(path, content);
			return File.ReadAllBytes(path);
		}
		string target = Path.Combine(_folder, "out", "result.cs");
		byte[] withoutBom = Saved(target, "\nclass Größe\n{\n}\n");
		Assert.Equal(Encoding.UTF8.GetBytes("class Größe\r\n{\r\n}"), withoutBom);
		OutputFileSettings.WriteUtf8Bom = true;
		byte[] withBom = Saved(target, "class A\r\n{\r\n}\r\n");
		Assert.Equal(new byte[] { 0xEF, 0xBB, 0xBF }, withBom.Take(3).ToArray());
		Assert.Equal("class A\r\n{\r\n}", Encoding.UTF8.GetString(withBom, 3, withBom.Length - 3));
	}

	[Fact]
	public async Task FolderConversionGathersGlobalsAndDefineConstants()
	{
		string source = Path.Combine(_folder, "src");
		Write("src/alpha.cpp", "#define LIMIT 10\n\nint total = 0;\n\nint Add(int value)\n{\n\ttotal += value;\n\treturn total;\n}\n");
		Write("src/beta.cpp", "int calls = 0;\n\nint Twice(int value)\n{\n\tcalls++;\n\treturn Add(value) + Add(value) + LIMIT;\n}\n");
		// A file that is not UTF-8 is written back in its own encoding.
		File.WriteAllText(Path.Combine(source, "gamma.cpp"), "class Gamma\n{\npublic:\n\tint g;\n};\n", new UnicodeEncoding(false, true));

		// Off (the default): each file carries its own partial Globals class.
		string separate = Path.Combine(_folder, "separate");
		await FolderConversion.ConvertFolderAsync(source, separate, true, true);
		string alpha = File.ReadAllText(Path.Combine(separate, "alpha.cs"));
		string beta = File.ReadAllText(Path.Combine(separate, "beta.cs"));
		Assert.False(File.Exists(Path.Combine(separate, "ConversionGlobals.cs")));
		Assert.Contains("public partial class Globals", alpha);
		Assert.Contains("Add(int value)", alpha);
		Assert.DoesNotContain("Twice", alpha);
		Assert.Contains("public partial class Globals", beta);
		Assert.Contains("Twice(int value)", beta);
		Assert.DoesNotContain("total", beta);
		// A constant #define goes into its own file; a later file of the run uses it from there.
		Assert.Contains("DefineConstants.LIMIT", beta);
		string constants = File.ReadAllText(Path.Combine(separate, "DefineConstants.cs"));
		Assert.Contains("public const int LIMIT = 10;", constants);
		Assert.DoesNotContain("#define", alpha);
		byte[] gamma = File.ReadAllBytes(Path.Combine(separate, "gamma.cs"));
		Assert.Equal(new byte[] { 0xFF, 0xFE }, gamma.Take(2).ToArray());
		Assert.Contains("public class Gamma", Encoding.Unicode.GetString(gamma, 2, gamma.Length - 2));

		// On: the globals of every file go into one ConversionGlobals file, and none into the files.
		Options.OutputOptions.OutputOnlyOneFile = true;
		string single = Path.Combine(_folder, "single");
		await FolderConversion.ConvertFolderAsync(source, single, true, true);
		string globals = File.ReadAllText(Path.Combine(single, "ConversionGlobals.cs"));
		Assert.Equal(1, Count(globals, "class Globals"));
		Assert.Contains("Add(int value)", globals);
		Assert.Contains("Twice(int value)", globals);
		Assert.Contains("total", globals);
		Assert.Contains("calls", globals);
		Assert.Contains("DefineConstants.LIMIT", globals);
		// Files left with nothing but their globals are not written.
		Assert.False(File.Exists(Path.Combine(single, "alpha.cs")));
		Assert.False(File.Exists(Path.Combine(single, "beta.cs")));
		Assert.True(File.Exists(Path.Combine(single, "gamma.cs")));
	}

	[Fact]
	public void MemberRulesForStringConstantsAndTemplatedConstructorCalls()
	{
		const string source = "class Names\n{\npublic:\n\tstatic char label[] = \"b\";\n\tchar word[] = \"d\";\n\tint count = 3;\n};\n" +
			"template <typename T>\nclass Box\n{\npublic:\n\tBox(T v) : value(v) { }\n\tT get() { return value; }\n\tT value;\n};\n" +
			"void Use()\n{\n\tint a = Box<int>(1).get();\n}\n";
		static string[] Lines(string output) => output.Split("\r\n").Select(line => line.Trim()).ToArray();

		string[] lines = Lines(ConvertText(source));
		// A static string member given a literal becomes const, which is already static.
		Assert.Contains("public const string label = \"b\";", lines);
		// A templated constructor call followed by member access is wrapped like a plain one.
		Assert.Contains("int a = (new Box<int>(1)).get();", lines);

		// With auto properties on, a string member made const by its literal stays a const field.
		Options.ConversionOptions.UseAutoProperties = true;
		string[] properties = Lines(ConvertText(source));
		Assert.Contains("public const string word = \"d\";", properties);
		Assert.Contains("public int count { get; set; } = 3;", properties);
	}

	[Fact]
	public void OverrideRulesForParameterCounts()
	{
		const string source = "class B\n{\npublic:\n\tvirtual void F() {}\n\tvirtual void G(int a, int b = 2) {}\n};\n" +
			"class D : public B\n{\npublic:\n\tvoid F(int a, int b) {}\n\tvoid G(int a, int b) {}\n};\n";
		string[] lines = ConvertText(source).Split("\r\n").Select(line => line.Trim()).ToArray();
		// A method that only shares its name with a base virtual method, not its parameter count, overrides nothing.
		Assert.Contains("public void F(int a, int b)", lines);
		// A method with the base method's parameter count overrides it, also where the base gives a default.
		Assert.Contains("public override void G(int a, int b)", lines);
	}

	[Fact]
	public void FirstPassConvertsConditionsAndMacros()
	{
		const string source = "#if 0\n#elif 1\n#endif\n#if defined(A) && !defined B // both\n#endif\n" +
			"#define SIZE 4\n#define SQUARE(x) ((x) * (x))\n\n" +
			"void Use(Box box)\n{\n\tint a = SQUARE(SIZE);\n\tconst char* s = \"SIZE SQUARE(2)\";\n\tint b = box.SIZE;\n}\n" +
			"#undef SIZE\nvoid After()\n{\n\tint c = SIZE;\n}\n";
		static string[] Lines(string output) => output.Split("\r\n").Select(line => line.Trim()).ToArray();

		string[] lines = Lines(ConvertText(source));
		Assert.Contains("#if false", lines);
		Assert.Contains("#elif true", lines);
		Assert.Contains("#if A && !B // both", lines);
		// The constant moves into DefineConstants; the function-like macro is expanded, with a note.
		Assert.DoesNotContain("#define SIZE 4", lines);
		Assert.Contains("public const int SIZE = 4;", lines);
		Assert.Contains("int a = ((DefineConstants.SIZE) * (DefineConstants.SIZE));", lines);
		Assert.Contains("// ORIGINAL LINE: #define SQUARE(x) ((x) * (x))", lines);
		// Names inside literals, after a member access and after #undef are not macro uses.
		Assert.Contains("const string s = \"SIZE SQUARE(2)\";", lines);
		Assert.Contains("int b = box.SIZE;", lines);
		Assert.Contains("int c = SIZE;", lines);

		// With in-line replacement off the macro's uses stay as written and no note is made.
		Options.Current.ReplaceMacrosInline = false;
		string kept = ConvertText(source);
		Assert.Contains("int a = SQUARE(DefineConstants.SIZE);", Lines(kept));
		Assert.DoesNotContain("replaced in-line", kept);
	}

	[Fact]
	public void OrphanedMethodRulesForClassesNotInTheFile()
	{
		// As the console's single-file conversion runs, orphaned methods are appended to the file.
		ConversionState.IsMerging = true;
		try
		{
			// A definition whose class the file does not declare goes into a generated class of that name.
			string output = ConvertText("void Widget::Run()\n{\n\tint x = 1;\n}\n");
			Assert.Contains("public partial class Widget\r\n{\r\n\tpublic void Run()\r\n\t{\r\n\t\tint x = 1;\r\n\t}\r\n}", output);
			Assert.DoesNotContain("Widget.Run", output);
			// A namespace qualifier before the class name gives the generated class's namespace.
			output = ConvertText("void N::Widget::Run()\n{\n}\n");
			Assert.Contains("namespace N\r\n{\r\n\tpublic partial class Widget\r\n\t{\r\n\t\tpublic void Run()\r\n", output);
		}
		finally
		{
			ConversionState.IsMerging = false;
		}
	}

	[Fact]
	public void GlobalQualificationRulesForNamespaceMembers()
	{
		string output = ConvertText("namespace A { namespace B {\nint n = 0;\nclass C\n{\npublic:\n\tint m() { return A::B::n+n; }\n};\n} }\n");
		// A fully qualified global and the unqualified use right after it both go through Globals.
		Assert.Contains("return A.B.Globals.n+A.B.Globals.n;", output);
	}

	[Fact]
	public void ConversionRulesForNamespacesInitializersAndAbstractClasses()
	{
		string output = ConvertText("#include <vector>\nnamespace Outer { namespace Inner {\nvoid g();\n} }\n" +
			"namespace ns\n{\n\tvoid f();\n}\nvoid ns::f()\n{\n}\nextern \"C\" {\nint Api(int a);\n}\n" +
			"struct Point\n{\n\tint x;\n\tint y;\n};\nclass Holder\n{\npublic:\n\tstd::vector<int> v = {1,2,3};\n};\n" +
			"class Shape\n{\npublic:\n\tvirtual double Area() = 0;\n\tvirtual void Draw() = 0;\n};\n" +
			"class Base\n{\npublic:\n\tvirtual void Run() = 0;\n\tvoid Stop() { }\n};\n" +
			"void Use()\n{\n\tns::f();\n\tPoint p = {1, 2};\n\tstruct Point q;\n\tq.x = p.x;\n}\n" +
			"void Set(int* r)\n{\n\t*r = 1;\n}\n");
		// A qualified definition lands in its namespace unqualified; its call goes through that Globals.
		Assert.Contains("public static void f()", output);
		Assert.DoesNotContain("ns.f(", output);
		Assert.Contains("ns.Globals.f();", output);
		// A nested namespace the file declares itself is not imported.
		Assert.DoesNotContain("using Outer.Inner;", output);
		// extern "C" { } leaves no stray brace.
		Assert.Equal(Count(output, "{"), Count(output, "}"));
		// Brace initializers: a container's elements, an aggregate's members by name.
		Assert.Contains("public List<int> v = new List<int>() {1, 2, 3};", output);
		Assert.Contains("Point p = new Point() { x = 1, y = 2 };", output);
		// An elaborated local declaration is a local.
		Assert.Contains("Point q = new Point();", output);
		// Only pure virtual methods: an interface; some: an abstract class.
		Assert.Contains("public interface Shape", output);
		Assert.Contains("public abstract class Base", output);
		// A pointer parameter to a value type is "ref"; a statement's leading "*r" is "r".
		Assert.Matches(@"Set\(ref int r\)\s*\{\s*r = 1;", output);
	}

	[Fact]
	public void HeaderRulesForMainVariadicListsAndExceptionBases()
	{
		// A void main keeps the int of its argc parameter.
		string output = ConvertText("#include <stdio.h>\nvoid main(int argc, char* argv[])\n{\n\tprintf(\"%d\", argc);\n}\n");
		Assert.Contains("internal static void Main(int argc, string[] args)", output);

		// An int main that returns another value keeps its "return 0".
		output = ConvertText("int main(int argc, char* argv[])\n{\n\tif (argc > 1)\n\t{\n\t\treturn 2;\n\t}\n\treturn 0;\n}\n");
		Assert.Contains("internal static int Main(int argc, string[] args)", output);
		Assert.Contains("\t\treturn 0;\r\n", output);

		// An ellipsis after ", " becomes the params array, with no empty parameter before it.
		output = ConvertText("int Sum(int n, ...)\n{\n\treturn n;\n}\n");
		Assert.Contains("public static int Sum(int n, params object[] legacyParamArray)", output);

		// A thrown type with a destructor has one base list: Exception, then IDisposable.
		output = ConvertText("class Err\n{\npublic:\n\t~Err() {}\n};\nvoid F()\n{\n\tthrow Err();\n}\n");
		Assert.Contains("public class Err : Exception, IDisposable", output);
	}

	[Fact]
	public void DeclarationRulesForDefaultsOperatorsDelegatesAndUnions()
	{
		string output = ConvertText("class Logger\n{\npublic:\n\tvoid Log(int msg, bool newline = true);\n" +
			"\tvoid (*m_cb)(int, int);\n\ttypedef int (*Handler)(int);\n\tHandler m_handler;\n};\n" +
			"void Logger::Log(int msg, bool newline) { }\n");
		// An out-of-class definition takes the declaration's default values whole.
		Assert.Contains("public void Log(int msg, bool newline = true)", output);
		// A function pointer's delegate type is "nameDelegate"; a delegate field is not constructed.
		Assert.Contains("public delegate void m_cbDelegate(int unnamedParameter, int unnamedParameter2);", output);
		Assert.Contains("public m_cbDelegate m_cb;", output);
		Assert.Contains("public Handler m_handler;", output);

		// Every name of a multi-name field is a member that a member operator's body qualifies.
		output = ConvertText("struct Vec\n{\n\tfloat x, y;\n\tVec operator+(const Vec& o) const { return Vec(x + o.x, y + o.y); }\n};\n");
		Assert.Contains("impliedObject.x + o.x, impliedObject.y + o.y", output);

		// A file-scope operator function is a global: it goes into the Globals class.
		output = ConvertText("struct P { int x; };\nP operator+(const P& a, const P& b)\n{\n\treturn a;\n}\n");
		Assert.Matches(@"public static class Globals\s*\{\s*public static P operator \+", output);

		// A named union's header and braces are commented out, as for an anonymous one.
		output = ConvertText("union Value\n{\n\tint i;\n\tfloat f;\n};\n\nvoid Run()\n{\n}\n");
		Assert.Contains("//union Value", output);
		Assert.Equal(Count(output, "{"), Count(output, "}"));
	}

	[Fact]
	public void InputRulesForSetbaseGetDoWhileReadsAndEmptyArrayRows()
	{
		string output = ConvertText("#include <iostream>\n#include <iomanip>\n#include <string>\nusing namespace std;\nint main()\n{\n\tint n;\n\tchar c;\n\tstring w;\n" +
			"\tcin >> setbase(16) >> n;\n\tc = std::cin.get();\n\tdo\n\t{\n\t\tn++;\n\t} while (cin >> w);\n\treturn 0;\n}\n");
		// A setbase manipulator sets the base, noted as the hex flag is; it is not a read target.
		Assert.DoesNotContain("setbase(16) = ", output);
		Assert.Contains("The cin 'hex' flag", output);
		Assert.Contains("n = int.Parse(ConsoleInput.ReadToWhiteSpace(true));", output);
		// A qualified std::cin.get becomes Console.Read without a stray namespace.
		Assert.Contains("c = Console.Read();", output);
		// The read that ends a do-while stops before the semicolon and the closing parenthesis.
		Assert.Contains("while ((w = ConsoleInput.ReadToWhiteSpace(true)).Length > 0);", output);

		// An empty inner brace list of a nested array initializer is padded without a leading comma.
		string row = "b[2][2] = { {}, {1, 2} }";
		DeclarationConverter.ConvertArrayInitializer(ref row, "[2][2]", "int", "", false);
		Assert.Equal("b[2][2] = { {0, 0}, {1, 2} }", row);
	}

	[Fact]
	public void StatementRulesForConditionsPointersLongAndOutput()
	{
		string output = ConvertText("class Foo\n{\npublic:\n\tFoo(int x) {}\n};\nstruct Node\n{\n\tint value;\n\tNode* next;\n};\n" +
			"class MemberInit\n{\n\tFoo *m_pointer;\n\tMemberInit() : m_pointer(NULL) {}\n};\n" +
			"void F(int n, bool b)\n{\n\tif (!n) n--;\n\tif (b && n) n++;\n}\n" +
			"int Sum(Node* head)\n{\n\tint total = 0;\n\tfor (Node* p = head; p != nullptr; p = p->next) total += p->value;\n\treturn total;\n}\n" +
			"long Twice(long x, int n)\n{\n\tlong c = (long)n;\n\treturn x + c;\n}\n");
		// Integers in a negation or beside && are compared with zero.
		Assert.Contains("if (n == 0)", output);
		Assert.Contains("if (b && n != 0)", output);
		// A pointer member is assigned, not constructed.
		Assert.Contains("this.m_pointer = null;", output);
		// A class pointer declared in a for loop is a reference.
		Assert.Contains("for (Node p = head; p != null; p = p.next)", output);
		// A 32-bit long is int everywhere.
		Assert.Contains("int Twice(int x, int n)", output);
		Assert.Contains("int c = (int)n;", output);

		// The operands of an output chain are converted inside the holes of its interpolated string.
		output = ConvertText("#include <iostream>\n#include <string>\nusing namespace std;\nstruct P { string name; int Get(); };\n" +
			"void F(P* p, string s)\n{\n\tcout << \"n=\" << p->name << \" len=\" << s.length() << endl;\n" +
			"\tcout << \"d=\" << static_cast<double>(p->Get()) << \" t=\" << to_string(p->Get()) << endl;\n}\n");
		Assert.Contains("Console.WriteLine($\"n={p.name} len={s.Length}\");", output);
		Assert.Contains("Console.WriteLine($\"d={(double)p.Get()} t={Convert.ToString(p.Get())}\");", output);
	}

	[Fact]
	public async Task CallRulesForLibraryReceiversRangeForAndGuards()
	{
		// The std::string member rules rewrite calls on strings only.
		string output = ConvertText("#include <vector>\n#include <string>\nclass Table { public: void insert(int a, int b) { } };\n" +
			"void F(std::vector<int>& v, std::string s) { v.insert(v.begin(), 5); Table t; t.insert(1, 2); s.insert(0, \"ab\"); }\n");
		Assert.Contains("t.insert(1, 2);", output);
		Assert.DoesNotContain("v = v.Insert", output);
		Assert.Contains("s = s.Insert(0, \"ab\");", output);

		// A user class named like a C# container keeps its own calls.
		output = ConvertText("class Stack { public: void push(int x) { } int top() { return 0; } };\nvoid F() { Stack st; st.push(1); int x = st.top(); }\n");
		Assert.Contains("st.push(1);", output);
		Assert.Contains("int x = st.top();", output);

		// A pointer loop variable gets no default value inside foreach.
		output = ConvertText("#include <vector>\nstruct Item { int w; };\nvoid F(std::vector<Item*>& items) { int x = 0; for (Item* it : items) x += it->w; }\n");
		Assert.Contains("foreach (Item it in items)", output);

		// The include guard of a header embedded into its source goes, as in the header alone.
		Write("guard/Point.h", "#ifndef POINT_H\n#define POINT_H\nclass Point { public: int x; };\n#endif\n");
		Write("guard/Point.cpp", "#include \"Point.h\"\n#include <iostream>\nvoid Show(Point p) { std::cout << p.x << std::endl; }\n");
		await FolderConversion.ConvertFolderAsync(Path.Combine(_folder, "guard"), Path.Combine(_folder, "guardOut"), true, true);
		Assert.DoesNotContain("POINT_H", File.ReadAllText(Path.Combine(_folder, "guardOut", "Point.cs")));
	}

	[Fact]
	public async Task EnumRulesForConditionalsAndFolderState()
	{
		// The operand after a comparison ends at '?': the branches are not enum values.
		string output = ConvertText("enum class Mode { Fast, Slow };\nint F(Mode n)\n{\n\treturn n == Mode::Slow ? 3 : 0;\n}\n");
		Assert.Contains("return n == Mode.Slow ? 3 : 0;", output);

		// A type kind found in one file of a folder is not used for the next: main.cpp, which does
		// not see Shape.h, comes first, and Shape.cpp still returns its enum member as it is.
		Write("enums/Shape.h", "namespace geo { enum class Color { Red, Green }; class Shape { public: Color GetColor() const; private: Color m_color; }; }\n");
		Write("enums/Shape.cpp", "#include \"Shape.h\"\nnamespace geo { Color Shape::GetColor() const { return m_color; } }\n");
		Write("enums/main.cpp", "#include \"Shape.h\"\nusing namespace geo;\nvoid Paint(Color c) { }\n");
		await FolderConversion.ConvertFolderAsync(Path.Combine(_folder, "enums"), Path.Combine(_folder, "enumsOut"), true, true);
		Assert.Contains("return m_color;", File.ReadAllText(Path.Combine(_folder, "enumsOut", "Shape.cs")));
	}

	[Fact]
	public void BraceInitializerRulesForArrayMembersAndMemberOrder()
	{
		const string source = "struct Item\n{\n\tint id;\n\tint values[3];\n};\nstruct Pair\n{\n\tint xs[2];\n\tint tag;\n};\n" +
			"void Use()\n{\n\tItem a = {1, 2};\n\tPair c = {5, 6, 7};\n\tPair d = {5};\n}\n";
		static string[] Lines(string output) => output.Split("\r\n").Select(line => line.Trim()).ToArray();

		string[] lines = Lines(ConvertText(source));
		// An array member takes as many values as its size; the slots left keep their default.
		Assert.Contains("Item a = new Item() { id = 1, values = new[] { 2, default, default } };", lines);
		// The values fill the members in their declared order, an array member before a later one.
		Assert.Contains("Pair c = new Pair() { xs = new[] { 5, 6 }, tag = 7 };", lines);
		// Values that run out inside an array leave the members after it at their defaults.
		Assert.Contains("Pair d = new Pair() { xs = new[] { 5, default } };", lines);
	}

	[Fact]
	public void NegatedTestsRoundingNestedListsAndSprintfFormats()
	{
		// A negated char is compared equal to NUL; a negated isfinite call negates both of its
		// tests; a negated string empty() tests for a nonzero length.
		string output = ConvertText("#include <cmath>\n#include <string>\nint F(char c, double x, std::string s)\n{\n\tif (!c)\n\t\treturn 1;\n" +
			"\tif (!isfinite(x))\n\t\treturn 2;\n\tif (!s.empty())\n\t\treturn 3;\n\treturn 0;\n}\n");
		Assert.Contains("if (c == '\\0')", output);
		Assert.Contains("if (! (! Double.IsInfinity(x) && ! Double.IsNaN(x)))", output);
		Assert.Contains("if (s.Length != 0)", output);

		// round of a double rounds halves away from zero, as C does.
		output = ConvertText("#include <cmath>\ndouble F(double x)\n{\n\tdouble r = round(x);\n\treturn r;\n}\n");
		Assert.Contains("double r = Math.Round(x, MidpointRounding.AwayFromZero);", output);

		// A named list among the brace lists of a nested vector initializer is kept.
		output = ConvertText("#include <vector>\nint F()\n{\n\tstd::vector<int> row = {4, 5};\n\tstd::vector<std::vector<int>> grid = {{1, 2}, row, {3}};\n\treturn (int)grid.size();\n}\n");
		Assert.Contains("List<List<int>> grid = new List<List<int>>() {new List<int> {1, 2}, row, new List<int> {3}};", output);

		// A sprintf format without values still has its braces escaped and its %% collapsed;
		// std::sprintf takes its format second, as sprintf does.
		output = ConvertText("#include <cstdio>\nusing namespace std;\nvoid F(int n)\n{\n\tchar buf[64];\n\tint k = sprintf(buf, \"{100%%}\");\n" +
			"\tsprintf(buf, \"50%%\");\n\tstd::sprintf(buf, \"%d\", n);\n}\n");
		Assert.Contains("buf = string.Format(\"{{100%}}\");", output);
		Assert.Contains("buf = string.Format(\"50%\");", output);
		Assert.Contains("buf = string.Format(\"{0:D}\", n);", output);
	}

	[Fact]
	public void ConditionsConversionOperatorsAndTemporaries()
	{
		// A pointer to a class in a condition is compared with null; a class value is left as it is.
		string output = ConvertText("class Handle { public: bool ok; };\nstruct Node { int value; Node* next; };\n" +
			"int F(Node* head, Handle h)\n{\n\tint n = 0;\n\tif (h)\n\t\tn = 1;\n\tNode* p = head;\n\twhile (p)\n\t\tp = p->next;\n\tif (!head)\n\t\treturn 0;\n\tif (p && n > 2)\n\t\tn--;\n\treturn n;\n}\n");
		Assert.Contains("if (h)", output);
		Assert.Contains("while (p != null)", output);
		Assert.Contains("if (head == null)", output);
		Assert.Contains("if (p != null && n > 2)", output);

		// A conversion operator takes the object as its parameter, as the other member operators do.
		output = ConvertText("class Vec\n{\npublic:\n\tint x;\n\toperator int() const { return x; }\n};\n");
		Assert.Contains("public static implicit operator int(Vec impliedObject)", output);
		Assert.Contains("return impliedObject.x;", output);

		// A temporary of a user class is created with new, once; a member access on it is wrapped.
		output = ConvertText("class Vec\n{\npublic:\n\tint x;\n\tVec(int a) : x(a) {}\n\tint Get() const { return x; }\n};\nint Take(Vec v) { return v.x; }\n" +
			"Vec Make(int a)\n{\n\tVec v = Vec(a);\n\tint t = Take(Vec(3));\n\tint g = Vec(4).Get();\n\treturn Vec(a + t + g);\n}\n");
		Assert.Contains("public Vec(int a)", output);
		Assert.Contains("Vec v = new Vec(a);", output);
		Assert.Contains("int t = Take(new Vec(3));", output);
		Assert.Contains("int g = (new Vec(4)).Get();", output);
		Assert.Contains("return new Vec(a + t + g);", output);
	}

	[Fact]
	public void FormatPlaceholdersMovedDefinesAndVerbatimLiterals()
	{
		// A zero flag with a width and no alignment pads with zeros, as std::format does.
		string output = ConvertText("#include <format>\n#include <string>\nstd::string F(int n)\n{\n\treturn std::format(\"{:05d}\", n);\n}\n");
		Assert.Contains("return string.Format(\"{0,5:d5}\", n);", output);
		// A zero-filled fixed-point value, which composite format cannot pad with zeros, is not
		// converted to space padding.
		output = ConvertText("#include <format>\n#include <string>\nstd::string F(double x)\n{\n\treturn std::format(\"{:08.3f}\", x);\n}\n");
		Assert.DoesNotContain("{0,8:f3}", output);

		// A first placeholder with an index and no colon formats the argument it names.
		output = ConvertText("#include <format>\n#include <string>\nstd::string F(int a, int b)\n{\n\treturn std::format(\"{1} {0}\", a, b);\n}\n");
		Assert.Contains("return string.Format(\"{1} {0}\", a, b);", output);

		// Every held-back define that one #if tests is written at the top, not just the first.
		output = ConvertText("#define ALPHA\n#define BETA\n#if defined(ALPHA) && defined(BETA)\nint F() { return 1; }\n#endif\n");
		Assert.Contains("#define ALPHA\r\n#define BETA\r\n", output);

		// With verbatim strings on, a literal holding a newline escape besides an escaped
		// backslash stays an ordinary string.
		Options.Literals.UseVerbatimStrings = true;
		output = ConvertText("const char* F()\n{\n\treturn \"a\\\\b\\n\";\n}\n");
		Assert.Contains("return \"a\\\\b\\n\";", output);
	}

	[Fact]
	public void VectorConstructionsInitializersAndExceptions()
	{
		// Sized, filled, copied and temporary vectors become slices, helper calls or new lists.
		// A constructor of a user class named like a collection gets no new.
		string output = ConvertText("#include <vector>\n#include <string>\nint Count(std::vector<int> v) { return (int)v.size(); }\nclass Stack\n{\npublic:\n\tint n;\n\tStack(int a) : n(a) {}\n};\n" +
			"int Grid(int n, int m)\n{\n\tstd::vector<int> sized(n);\n\tstd::vector<int> zeros(n, 0);\n\tstd::vector<std::vector<int>> grid(n, std::vector<int>(m, 0));\n" +
			"\tstd::vector<int> copy(zeros.begin(), zeros.end());\n\tstd::vector<int> tail(zeros.begin() + 1, zeros.end());\n\tstd::string stars(5, '*');\n" +
			"\tstd::vector<int> v = std::vector<int>();\n\treturn Count(std::vector<int>(3)) + (int)grid.size() + (int)copy.size();\n}\n");
		Assert.Contains("List<int> sized = new List<int>(new int[n]);", output);
		Assert.Contains("List<int> zeros = VectorHelper.InitializedList(n, 0);", output);
		Assert.Contains("List<List<int>> grid = VectorHelper.NestedList(n, m, 0);", output);
		Assert.Contains("List<int> copy = new List<int>(zeros);", output);
		Assert.Contains("List<int> tail = new List<int>(zeros.GetRange(1, zeros.Count - 1));", output);
		Assert.Contains("string stars = new string('*', 5);", output);
		Assert.Contains("List<int> v = new List<int>();", output);
		Assert.Contains("return Count(new List<int>(new int[3])) +", output);
		Assert.Contains("internal static class VectorHelper", output);
		Assert.Contains("public Stack(int a)", output);

		// A local collection's brace initializer gets its constructor with a space indent too.
		output = ConvertText("#include <vector>\n#include <map>\nint F()\n{\n    std::vector<int> v = {3, 1, 2};\n    std::map<int, int> m = {{1, 2}};\n    return (int)v.size() + (int)m.size();\n}\n");
		Assert.Contains("List<int> v = new List<int>() {3, 1, 2};", output);
		Assert.Contains("SortedDictionary<int, int> m = new SortedDictionary<int, int>()", output);

		// Standard exceptions and std::pair get their System classes, and with them new, Message and Item1.
		output = ConvertText("#include <stdexcept>\n#include <utility>\nint Safe(int n)\n{\n\ttry\n\t{\n\t\tif (n < 0)\n\t\t\tthrow std::invalid_argument(\"negative\");\n\t\treturn n;\n\t}\n" +
			"\tcatch (const std::exception& e)\n\t{\n\t\tn = (int)e.what()[0];\n\t}\n\tstd::pair<int, int> p(1, 2);\n\treturn n + p.first;\n}\n");
		Assert.Contains("throw new ArgumentException(\"negative\");", output);
		Assert.Contains("catch (Exception e)", output);
		Assert.Contains("e.Message", output);
		Assert.Contains("Tuple<int, int> p = new Tuple<int, int>(1, 2);", output);
		Assert.Contains("return n + p.Item1;", output);
		Assert.Contains("using System;", output);
	}
}
