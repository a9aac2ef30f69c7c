/*
 * Supplies fixed pairs of example C++ input and the expected C# output for each topic, plus a
 * display label for each topic. A caller picks a Sample value, calls DisplayedName for its label
 * and calls GetSourceAndTarget for the two texts. Both methods switch over the same eleven enum
 * members and fall back to empty strings for any other value. Each pair comes from two private
 * methods that only return string literals, so there is no shared state and no required call
 * order. Lines inside every literal are separated by a lone carriage return "\r" rather than
 * "\r\n", so code that splits on '\n' sees a single line.
 */
using CPlusToCSharpLogic;

/// <summary>
/// The declared order gives Arrays the value 0 through DefinesSample the value 10. The switches
/// below list their cases alphabetically by name instead, so a new member needs a case added in
/// both methods, or it falls into their defaults.
/// </summary>
public enum Sample 
{
	Arrays, Collections, DefaultParameterValues, TypeDefSamples, ConstructorsAndDestructors, 
	Indexers, Inheritance, OperatorOverloading, DeclspecProperties, PureVirtualMethods, DefinesSample
}
public static class Samples 
{
	/// <summary>
	/// Maps each member to a readable label, for example (Sample)3 is TypeDefSamples and returns
	/// "TypeDef". A value outside the enum, such as (Sample)11, reaches the default and gets an
	/// empty string instead of an exception.
	/// </summary>
	public static string DisplayedName(Sample sample)
	{
		switch (sample)
		{
			case Sample.Arrays:
				return "Arrays";
			case Sample.Collections:
				return "Collections";
			case Sample.ConstructorsAndDestructors:
				return "Constructors and Destructors";
			case Sample.DeclspecProperties:
				return "Declspec Properties";
			case Sample.DefaultParameterValues:
				return "Default Parameter Values";
			// The label drops the "Sample" suffix of the member name, as the TypeDefSamples label
			// does below.
			case Sample.DefinesSample:
				return "Defines";
			case Sample.Indexers:
				return "Indexers";
			case Sample.Inheritance:
				return "Inheritance";
			case Sample.OperatorOverloading:
				return "Operator Overloading";
			case Sample.PureVirtualMethods:
				return "Pure Virtual Methods";
			case Sample.TypeDefSamples:
				return "TypeDef";
			default:
				return "";
		}
	}
	/// <summary>
	/// Fills both out parameters from the matching Source and Target methods, so the two texts
	/// always describe the same topic. C# requires every path to assign both out values, which is
	/// why the default branch sets them too.
	/// </summary>
	public static void GetSourceAndTarget(Sample sample, out string source, out string target)
	{
		switch (sample)
		{
			case Sample.Arrays:
				source = ArraysSource();
				target = ArraysTarget();
				break;
			case Sample.Collections:
				source = CollectionsSource();
				target = CollectionsTarget();
				break;
			case Sample.ConstructorsAndDestructors:
				source = ConstructorsAndDestructorsSource();
				target = ConstructorsAndDestructorsTarget();
				break;
			case Sample.DeclspecProperties:
				source = DeclspecPropertiesSource();
				target = DeclspecPropertiesTarget();
				break;
			case Sample.DefaultParameterValues:
				source = DefaultParameterValuesSource();
				target = DefaultParameterValuesTarget();
				break;
			case Sample.DefinesSample:
				source = DefinesSource();
				target = DefinesTarget();
				break;
			case Sample.Indexers:
				source = IndexersSource();
				target = IndexersTarget();
				break;
			case Sample.Inheritance:
				source = InheritanceSource();
				target = InheritanceTarget();
				break;
			case Sample.OperatorOverloading:
				source = OperatorOverloadingSource();
				target = OperatorOverloadingTarget();
				break;
            case Sample.PureVirtualMethods:
                source = PureVirtualMethodsSource();
                target = PureVirtualMethodsTarget();
                break;
			case Sample.TypeDefSamples:
				source = TypeDefSource();
				target = TypeDefTarget();
				break;
			// An undefined value yields two empty strings, so the caller gets an empty pair rather
			// than an error and cannot tell it apart from a sample with no text.
			default:
				source = "";
				target = "";
				break;
		}
	}
	/// <summary>
	/// A C++ class whose only members are public pure virtual methods, written both as "()=0" and
	/// as "() = 0" to cover both spacings.
	/// </summary>
	private static string PureVirtualMethodsSource()
	{
        return "class PureVirtualMethods\r{\rpublic:\r\tvirtual void A()=0;\r\tvirtual void B() = 0;\r};";
	}
	/// <summary>
	/// The expected result is an interface with the same two methods, no access modifiers and no
	/// semicolon after the closing brace.
	/// </summary>
	private static string PureVirtualMethodsTarget()
	{
        return "public interface PureVirtualMethods\r{\r\tvoid A();\r\tvoid B();\r}";
	}
	/// <summary>
	/// Covers object-like defines (empty, symbol, string, int, double, char), a function-like
	/// macro, token pasting with ##, stringizing with #, charizing with #@ and variadic
	/// __VA_ARGS__. It also covers #if defined with and without parentheses, #undef and #ifndef,
	/// and value comparisons. FOO is defined twice, first as 5 and later as AAA. The "\\n" escape
	/// puts a backslash and an n into the text, so the sample shows '\n' as it is written in code.
	/// </summary>
	private static string DefinesSource()
	{
        return "#define BLANK_TEXT\r#define XX YY\r#define TEST_STRING \"abc\"\r#define FOO 5\r#define PI 3.14159\r#define NEWLINE '\\n'\r#define MAX_TEST(y, z)y>z?y:z\r\rvoid Defines()\r{\r\tXX;\r\tx = PI * 3;\r\tx = s + NEWLINE;\r\tint i = MAX_TEST(2, 3);\r\r\t#if defined(XX)\r\t\t// ...\r\t#elif defined(FOO)\r\t\t// ...\r\t#elif defined(MAX_TEST)\r\t\t// ...\r\t#endif\r}\r\r#define CONCAT(x,y) x##y\rvoid Concat()\r{\r\ty = CONCAT(A, B);\r}\r\r#define STRINGIZE(s) #s\rvoid Stringize()\r{\r\ty = STRINGIZE(test);\r}\r\r#define CHARIZE(a) #@a\rvoid Charize()\r{\r\tx = CHARIZE(c);\r}\r\r#define VARIADIC(a, ...) SomeFunction(a, __VA_ARGS__)\rvoid Variadic()\r{\r\tVARIADIC(x, y, z);\r}\r\r#define FOO AAA\r\r#ifdef FOO\r\t// ...\r#elif defined(FOOBAR)\r\t// ...\r#elif ! defined(FOO)\r\t// ...\r#endif\r\r// don't need parentheses for the 'defined' arg:\r#if defined FOOBAR\r\t// ...\r#elif ! defined FOOBAR\r\t// ...\r#endif\r\r#undef FOO\r\r#ifndef FOO\r\t// ...\r#endif\r\r// testing specific values of the replacement-style defines:\r#if FOO == AAA\r\t// ...\r#elif FOO == BBB\r\t// ...\r#endif";
	}
	/// <summary>
	/// Symbols tested in conditions become bare #define lines at the top, and value defines are
	/// gathered into the DefineConstants class and referenced through it, as in DefineConstants.PI.
	/// Macro uses are expanded in place: MAX_TEST(2, 3) becomes "2 &gt; 3?2:3", CONCAT(A, B)
	/// becomes AB and STRINGIZE(test) becomes "test". Each replaced macro is recorded as a note
	/// comment line. Constructs C# cannot express, such as comparing define values, keep a task
	/// comment line above them.
	/// </summary>
	private static string DefinesTarget()
	{
        return "#define XX\r#define FOO\r#define MAX_TEST\r\r// C++ TO C# CONVERTER NOTE: The following #define macro was replaced in-line:\r// ORIGINAL LINE: #define XX YY\r// C++ TO C# CONVERTER NOTE: The following #define macro was replaced in-line:\r// ORIGINAL LINE: #define MAX_TEST(y, z)y>z?y:z\r\rprivate void Defines()\r{\r\tYY;\r\tx = DefineConstants.PI * 3;\r\tx = s + DefineConstants.NEWLINE;\r\tint i = 2 > 3?2:3;\r\r\t#if XX\r\t\t// ...\r\t#elif FOO\r\t\t// ...\r\t#elif MAX_TEST\r\t\t// ...\r\t#endif\r}\r\r// C++ TO C# CONVERTER NOTE: The following #define macro was replaced in-line:\r// ORIGINAL LINE: #define CONCAT(x,y) x##y\rprivate void Concat()\r{\r\ty = AB;\r}\r\r// C++ TO C# CONVERTER NOTE: The following #define macro was replaced in-line:\r// ORIGINAL LINE: #define STRINGIZE(s) #s\rprivate void Stringize()\r{\r\ty = \"test\";\r}\r\r// C++ TO C# CONVERTER NOTE: The following #define macro was replaced in-line:\r// ORIGINAL LINE: #define CHARIZE(a) #@a\rprivate void Charize()\r{\r\tx = 'c';\r}\r\r// C++ TO C# CONVERTER NOTE: The following #define macro was replaced in-line:\r// ORIGINAL LINE: #define VARIADIC(a, ...) SomeFunction(a, __VA_ARGS__)\rprivate void Variadic()\r{\r\tSomeFunction(x, y, z);\r}\r\r// C++ TO C# CONVERTER NOTE: The following #define macro was replaced in-line:\r// ORIGINAL LINE: #define FOO AAA\r// C++ TO C# CONVERTER TASK: A test for this #define occurs before this statement, so this statement cannot be moved to the top of the file:\r#define FOO\r\r#if FOO\r\t// ...\r#elif FOOBAR\r\t// ...\r#elif ! FOO\r\t// ...\r#endif\r\r// don't need parentheses for the 'defined' arg:\r#if FOOBAR\r\t// ...\r#elif ! FOOBAR\r\t// ...\r#endif\r\r// C++ TO C# CONVERTER TASK: A test for this #define occurs before this statement, so this statement cannot be moved to the top of the file:\r#undef FOO\r\r#if ! FOO\r\t// ...\r#endif\r\r// testing specific values of the replacement-style defines:\r// C++ TO C# CONVERTER TASK: C# does not allow setting or comparing #define constants:\r#if FOO == AAA\r\t// ...\r// C++ TO C# CONVERTER TASK: C# does not allow setting or comparing #define constants:\r#elif FOO == BBB\r\t// ...\r#endif\r\rinternal static class DefineConstants\r{\r\tpublic const string TEST_STRING = \"abc\";\r\tpublic const int FOO = 5;\r\tpublic const double PI = 3.14159;\r\tpublic const char NEWLINE = '\\n';\r}";
	}
	/// <summary>
	/// Shows member arrays with fixed sizes, the four parameter array forms, char arrays set from
	/// braces or from literals with and without a size, a char pointer, and one- and
	/// two-dimensional int arrays with and without initializers.
	/// </summary>
	private static string ArraysSource()
	{
        return "class Arrays\r{\r\tint x1[2];\r\tint x2[2][3];\r\r\tvoid LocalArrays(int p1[], int p2[2], int p3[][2], int p4[2][3])\r\t{\r\t\tchar c1[] = {'s', 'a', 'm', 'p', 'l', 'e', '\\0'};\r\t\tchar c2[7] = {'s', 'a', 'm', 'p', 'l', 'e', '\\0'};\r\t\tchar c3[] = \"sample string\";\r\t\tchar c4[14] = \"sample string\";\r\t\tchar *c5 = \"sample string\";\r\r\t\tint x1[3];\r\t\tint y1[3] = {1,2,3};\r\t\tint z1[] = {1,2};\r\r\t\tint w1[2][3];\r\t\tint w2[2][3] = {{1,2,3}, {4,5,6}};\r\t\tint w3[][3] = {{1,2,3}, {4,5,6}};\r\t}\r};";
	}
	/// <summary>
	/// C arrays become int[], and two-dimensional ones become jagged int[][] with one row per outer
	/// element, so x2[2][3] becomes two "new int[3]" rows. Char arrays become const strings, and
	/// the brace form ending in '\\0' becomes "sample" without the terminator. The char pointer
	/// becomes a non-const string.
	/// </summary>
	private static string ArraysTarget()
	{
        return "public class Arrays\r{\r\tprivate int[] x1 = new int[2];\r\tprivate int[][] x2 =\r\t{\r\t\tnew int[3],\r\t\tnew int[3]\r\t};\r\r\tprivate void LocalArrays(int[] p1, int[] p2, int[][] p3, int[][] p4)\r\t{\r\t\tconst string c1 = \"sample\";\r\t\tconst string c2 = \"sample\";\r\t\tconst string c3 = \"sample string\";\r\t\tconst string c4 = \"sample string\";\r\t\tstring c5 = \"sample string\";\r\r\t\tint[] x1 = new int[3];\r\t\tint[] y1 = {1, 2, 3};\r\t\tint[] z1 = {1, 2};\r\r\t\tint[][] w1 =\r\t\t{\r\t\t\tnew int[3],\r\t\t\tnew int[3]\r\t\t};\r\t\tint[][] w2 =\r\t\t{\r\t\t\tnew int[] {1, 2, 3},\r\t\t\tnew int[] {4, 5, 6}\r\t\t};\r\t\tint[][] w3 =\r\t\t{\r\t\t\tnew int[] {1, 2, 3},\r\t\t\tnew int[] {4, 5, 6}\r\t\t};\r\t}\r}";
	}
	/// <summary>
	/// A class with a public base, one "virtual ... override" method and one "virtual ... final
	/// override" method.
	/// </summary>
	private static string InheritanceSource()
	{
        return "class DerivedClass : public BaseClass\r{\rpublic:\r\tvirtual void MethodOverrideOne() override\r\t{\r\t}\r\tvirtual void MethodOverrideTwo() final override\r\t{\r\t}\r};";
	}
	/// <summary>
	/// The "public" base specifier is dropped, "virtual ... override" becomes "public override",
	/// and "final override" becomes "public override sealed".
	/// </summary>
	private static string InheritanceTarget()
	{
        return "public class DerivedClass : BaseClass\r{\r\tpublic override void MethodOverrideOne()\r\t{\r\t}\r\tpublic override sealed void MethodOverrideTwo()\r\t{\r\t}\r}";
	}
	/// <summary>
	/// Default values on a constructor and on methods with one, two or trailing defaults, plus a
	/// pointer parameter that defaults to NULL.
	/// </summary>
	private static string DefaultParameterValuesSource()
	{
        return "class Sample\r{\rpublic:\r\tSample(int i = 0)\r\t{\r\t}\r\r\tvoid Method1(int i = 0)\r\t{\r\t}\r\r\tvoid Method2(int i = 0, int j = 1)\r\t{\r\t}\r\r\tvoid Method3(int i, int j = 1, int k = 2)\r\t{\r\t}\r};\r\rclass OptionalRefParameters\r{\r\tvoid Foo(int* retVal = NULL)\r\t{\r\t}\r};";
	}
	/// <summary>
	/// Plain int defaults carry over as C# optional parameters. C# does not allow a default on a
	/// ref parameter, so the pointer parameter becomes "ref Nullable&lt;int&gt;" and a
	/// parameterless overload passes a temporary variable set to null. "using System" is added for
	/// Nullable.
	/// </summary>
	private static string DefaultParameterValuesTarget()
	{
        return "using System;\r\rpublic class Sample\r{\r\tpublic Sample(int i = 0)\r\t{\r\t}\r\r\tpublic void Method1(int i = 0)\r\t{\r\t}\r\r\tpublic void Method2(int i = 0, int j = 1)\r\t{\r\t}\r\r\tpublic void Method3(int i, int j = 1, int k = 2)\r\t{\r\t}\r}\r\rpublic class OptionalRefParameters\r{\r\tprivate void Foo()\r\t{\r\t\tNullable<int> tempVar = null;\r\t\tFoo(ref tempVar);\r\t}\r\tprivate void Foo(ref Nullable<int> retVal)\r\t{\r\t}\r}";
	}
	/// <summary>
	/// Uses std::vector and std::unordered_map with wide strings, including push_back, indexing,
	/// insert with make_pair, size, empty and erase, as well as brace initialization, including
	/// empty braces.
	/// </summary>
	private static string CollectionsSource()
	{
        return "#include <string>\r#include <unordered_map>\r#include <vector>\r\rclass CollectionsDemo\r{\rprivate:\r\tvoid VectorsAndMaps()\r\t{\r\t\tstd::vector<int> myList = std::vector<int>();\r\t\tmyList.push_back(1);\r\t\tint i = 1;\r\t\tmyList[0] = i;\r\t\ti = myList[0];\r\r\t\tstd::unordered_map<std::wstring, int> myDictionary = std::unordered_map<std::wstring, int>();\r\t\tstd::wstring s = L\"test\";\r\t\tmyDictionary.insert(std::make_pair(s, 1));\r\t\tmyDictionary[s] = 2;\r\t\tint j = myDictionary[s];\r\t\tj = myDictionary.size();\r\t\tbool b = myDictionary.empty();\r\t\tmyDictionary.erase(s);\r\t}\r\r\tvoid VectorAndMapInitialization()\r\t{\r\t\tstd::vector<int> v1 = { 1, 2, 3 };\r\t\tvector<int> v2 = {}; // no elements\r\r\t\tstd::unordered_map<string, string> map1 = { {\"Key1\", \"Value1\"}, {\"Key2\", \"Value2\"} };\r\t\tunordered_map<string, string> map2 = {}; // no elements\r\t}\r};";
	}
    /// <summary>
    /// vector maps to List and unordered_map maps to Dictionary, std::wstring and L"test" become a
    /// plain string, push_back and insert(make_pair) become Add, size() becomes Count, empty()
    /// becomes "Count == 0" and erase becomes Remove. The #include lines are replaced by a single
    /// "using System.Collections.Generic".
    /// </summary>
    private static string CollectionsTarget()
	{
        return "using System.Collections.Generic;\r\rpublic class CollectionsDemo\r{\r\tprivate void VectorsAndMaps()\r\t{\r\t\tList<int> myList = new List<int>();\r\t\tmyList.Add(1);\r\t\tint i = 1;\r\t\tmyList[0] = i;\r\t\ti = myList[0];\r\r\t\tDictionary<string, int> myDictionary = new Dictionary<string, int>();\r\t\tstring s = \"test\";\r\t\tmyDictionary.Add(s, 1);\r\t\tmyDictionary[s] = 2;\r\t\tint j = myDictionary[s];\r\t\tj = myDictionary.Count;\r\t\tbool b = myDictionary.Count == 0;\r\t\tmyDictionary.Remove(s);\r\t}\r\r\tprivate void VectorAndMapInitialization()\r\t{\r\t\tList<int> v1 = new List<int>() {1, 2, 3};\r\t\tList<int> v2 = new List<int>(); // no elements\r\r\t\tDictionary<string, string> map1 = new Dictionary<string, string>()\r\t\t{\r\t\t\t{\"Key1\", \"Value1\"},\r\t\t\t{\"Key2\", \"Value2\"}\r\t\t};\r\t\tDictionary<string, string> map2 = new Dictionary<string, string>(); // no elements\r\t}\r}";
	}
    /// <summary>
    /// Constructors and destructors defined inline and out of line, member initializer lists
    /// including a const member and a pointer set to NULL, and a nested class built by direct
    /// initialization, including one declaration with several declarators.
    /// </summary>
    private static string ConstructorsAndDestructorsSource()
	{
        return "class ClassOne\r{\rpublic:\r\tClassOne()\r\t{\r\t}\r\t~ClassOne()\r\t{\r\t}\r};\rclass ClassTwo\r{\rpublic:\r\tClassTwo();\r\t~ClassTwo();\r};\r\rClassTwo::ClassTwo()\r{\r}\rClassTwo::~ClassTwo()\r{\r}\r\r// member initialization syntax:\rclass MemberInit\r{\r\tint m_val1;\r\tint m_val2;\r\tFoo m_obj1;\r\tFoo *m_pointer;\r\tconst int constant;\r\r\tMemberInit(int value1) : m_val1(value1), m_val2(2)\r\t{\r\t}\r\r\tMemberInit() : m_obj1(1,2), m_val1(1), m_val2(2)\r\t{\r\t}\r\r\tMemberInit() : m_pointer(NULL), constant( 1 )\r\t{\r\t}\r};\r\r// calling constructors\rclass ExternalFoo\r{\r\tclass InternalFoo\r\t{\r\t\tint m_value;\r\tpublic:\r\t\tInternalFoo(int x): m_value(x)\r\t\t{\r\t\t}\r\t};\r\tvoid CallInternalFoo()\r\t{\r\t\t// short version:\r\t\tInternalFoo y(1);\r\t\t// long version:\r\t\tInternalFoo z = InternalFoo(1);\r\r\t\t// multiple variables declared, some using constructor, some not:\r\t\tInternalFoo u(1), v, w(2), x = f(g);\r\t}\r};";
	}
	/// <summary>
	/// Destructors become Dispose methods, so the classes implement IDisposable and "using System"
	/// is added. Initializer lists turn into "this.field = ..." assignments in the constructor
	/// body, and the const member becomes readonly. The Foo object member gets a "new Foo()" field
	/// initializer. "InternalFoo y(1)" becomes "new InternalFoo(1)", and the bare declarator v
	/// becomes "new InternalFoo()".
	/// </summary>
	private static string ConstructorsAndDestructorsTarget()
	{
        return "using System;\r\rpublic class ClassOne : IDisposable\r{\r\tpublic ClassOne()\r\t{\r\t}\r\tpublic void Dispose()\r\t{\r\t}\r}\rpublic class ClassTwo : IDisposable\r{\r\tpublic ClassTwo()\r\t{\r\t}\r\r\tpublic void Dispose()\r\t{\r\t}\r}\r\r// member initialization syntax:\rpublic class MemberInit\r{\r\tprivate int m_val1;\r\tprivate int m_val2;\r\tprivate Foo m_obj1 = new Foo();\r\tprivate Foo m_pointer;\r\tprivate readonly int constant;\r\r\tprivate MemberInit(int value1)\r\t{\r\t\tthis.m_val1 = value1;\r\t\tthis.m_val2 = 2;\r\t}\r\r\tprivate MemberInit()\r\t{\r\t\tthis.m_obj1 = new Foo(1,2);\r\t\tthis.m_val1 = 1;\r\t\tthis.m_val2 = 2;\r\t}\r\r\tprivate MemberInit()\r\t{\r\t\tthis.m_pointer = null;\r\t\tthis.constant = 1;\r\t}\r}\r\r// calling constructors\rpublic class ExternalFoo\r{\r\tprivate class InternalFoo\r\t{\r\t\tprivate int m_value;\r\t\tpublic InternalFoo(int x)\r\t\t{\r\t\t\tthis.m_value = x;\r\t\t}\r\t}\r\tprivate void CallInternalFoo()\r\t{\r\t\t// short version:\r\t\tInternalFoo y = new InternalFoo(1);\r\t\t// long version:\r\t\tInternalFoo z = new InternalFoo(1);\r\r\t\t// multiple variables declared, some using constructor, some not:\r\t\tInternalFoo u = new InternalFoo(1);\r\t\tInternalFoo v = new InternalFoo();\r\t\tInternalFoo w = new InternalFoo(2);\r\t\tInternalFoo x = f(g);\r\t}\r}";
	}
	/// <summary>
	/// A typedef of unsigned long int used for a field, a parameter and a local, plus typedefs
	/// placed redundantly in front of a struct and an enum.
	/// </summary>
	private static string TypeDefSource()
	{
        return "typedef unsigned long int ULONG;\rclass TypeDef\r{\r\tULONG thisfield;\r\tvoid Method(ULONG thisparam)\r\t{\r\t\tULONG thislocal;\r\t}\r};\r\r// typedef used in a redundant manner:\rtypedef struct SomeStruct\r{\r\tint a;\r\tint b;\r};\rtypedef enum SomeEnum:int\r{\r\ta, b, c\r};";
	}
    /// <summary>
    /// ULONG is replaced by uint at every use and the typedef line itself disappears. The struct
    /// becomes a public class with public fields, and the enum keeps its ":int" base with one
    /// member per line.
    /// </summary>
    private static string TypeDefTarget()
	{
        return "public class TypeDef\r{\r\tprivate uint thisfield;\r\tprivate void Method(uint thisparam)\r\t{\r\t\tuint thislocal;\r\t}\r}\r\r// typedef used in a redundant manner:\rpublic class SomeStruct\r{\r\tpublic int a;\r\tpublic int b;\r}\rpublic enum SomeEnum:int\r{\r\ta,\r\tb,\r\tc\r}";
	}
	/// <summary>
	/// Declares a wide range of operators inside the class: arithmetic, comparison, unary, call,
	/// arrow, dereference, comma, new and delete, compound assignment, logical, and copy
	/// assignment. The bodies are then defined out of line with "OpSample::" qualifiers.
	/// </summary>
	private static string OperatorOverloadingSource()
	{
        return "class OpSample\r{\rpublic:\r\t// operator declarations:\r\tOpSample operator+(OpSample other_instance);\r\tOpSample operator-(OpSample other_instance);\r\tOpSample operator*(OpSample other_instance);\r\tOpSample operator/(OpSample other_instance);\r\tbool operator ==(OpSample other_instance);\r\tOpSample operator ++();\r\tOpSample operator --();\r\tOpSample operator %(OpSample other_instance);\r\tOpSample operator ^(OpSample other_instance);\r\tbool operator &(OpSample other_instance);\r\tbool operator |(OpSample other_instance);\r\tOpSample operator <<(OpSample other_instance);\r\tOpSample operator >>(OpSample other_instance);\r\tbool operator >(OpSample other_instance);\r\tbool operator <(OpSample other_instance);\r\tbool operator !=(OpSample other_instance);\r\tbool operator >=(OpSample other_instance);\r\tbool operator <=(OpSample other_instance);\r\tOpSample operator ~();\r\tbool operator !();\r\tdouble operator()(int a);\r\tOpSample operator->();\r\tOpSample operator*();\r\tOpSample operator,(OpSample other_instance);\r\tvoid *operator new(size_t size);\r\tvoid operator delete(void *p);\r\tOpSample operator +=(OpSample other_instance);\r\tOpSample operator -=(OpSample other_instance);\r\tOpSample operator *=(OpSample other_instance);\r\tOpSample operator /=(OpSample other_instance);\r\tbool operator &&(OpSample other_instance);\r\tbool operator ||(OpSample other_instance);\r\tOpSample operator ^=(OpSample other_instance);\r\tOpSample operator %=(OpSample other_instance);\r\tOpSample operator &=(OpSample other_instance);\r\tOpSample operator |=(OpSample other_instance);\r\r\t// the copy assignment operator is a special case:\r\tOpSample operator =(OpSample other_instance);\r};\r\r// operator implementations:\rOpSample OpSample::operator+(OpSample other){}\rOpSample OpSample::operator-(OpSample other){}\rOpSample OpSample::operator*(OpSample other){}\rOpSample OpSample::operator/(OpSample other){}\rbool OpSample::operator ==(OpSample other){}\rOpSample OpSample::operator ++(){}\rOpSample OpSample::operator --(){}\rOpSample OpSample::operator %(OpSample other){}\rOpSample OpSample::operator ^(OpSample other){}\rbool OpSample::operator &(OpSample other){}\rbool OpSample::operator |(OpSample other){}\rOpSample OpSample::operator <<(OpSample other){}\rOpSample OpSample::operator >>(OpSample other){}\rbool OpSample::operator >(OpSample other){}\rbool OpSample::operator <(OpSample other){}\rbool OpSample::operator !=(OpSample other){}\rbool OpSample::operator >=(OpSample other){}\rbool OpSample::operator <=(OpSample other){}\rOpSample OpSample::operator ~(){}\rbool OpSample::operator !(){}\rOpSample OpSample::operator->(){}\rOpSample OpSample::operator*(){}\rOpSample OpSample::operator,(OpSample other){}\rdouble OpSample::operator()(int a){}\rvoid *OpSample::operator new(size_t size){}\rvoid OpSample::operator delete(void *p){}\rOpSample OpSample::operator +=(OpSample other){}\rOpSample OpSample::operator -=(OpSample other){}\rOpSample OpSample::operator *=(OpSample other){}\rOpSample OpSample::operator /=(OpSample other){}\rbool OpSample::operator &&(OpSample other){}\rbool OpSample::operator ||(OpSample other){}\rOpSample OpSample::operator ^=(OpSample other){}\rOpSample OpSample::operator %=(OpSample other){}\rOpSample OpSample::operator &=(OpSample other){}\rOpSample OpSample::operator |=(OpSample other){}\rOpSample OpSample::operator =(OpSample other){}";
	}
	/// <summary>
	/// Binary member operators become public static with an added first parameter impliedObject, so
	/// operator+(other) becomes "operator + (OpSample impliedObject, OpSample other)". The unary
	/// ++, --, ~ and ! take only impliedObject. operator() becomes functorMethod, -&gt; becomes
	/// dereference and unary * becomes indirection. Comma, new, delete, compound assignments,
	/// &amp;&amp; and || keep their operator form behind a "cannot be overloaded" task comment, and
	/// operator= becomes the instance method CopyFrom. The declarations section is left empty
	/// because the bodies sit under the implementations heading.
	/// </summary>
	private static string OperatorOverloadingTarget()
	{
        return "public class OpSample\r{\r\t// operator declarations:\r\r\t// operator implementations:\r\tpublic static OpSample operator + (OpSample impliedObject, OpSample other)\r\t{\r\t}\r\r\tpublic static OpSample operator - (OpSample impliedObject, OpSample other)\r\t{\r\t}\r\r\tpublic static OpSample operator * (OpSample impliedObject, OpSample other)\r\t{\r\t}\r\r\tpublic static OpSample operator / (OpSample impliedObject, OpSample other)\r\t{\r\t}\r\r\tpublic static bool operator == (OpSample impliedObject, OpSample other)\r\t{\r\t}\r\r\tpublic static OpSample operator ++(OpSample impliedObject)\r\t{\r\t}\r\r\tpublic static OpSample operator --(OpSample impliedObject)\r\t{\r\t}\r\r\tpublic static OpSample operator % (OpSample impliedObject, OpSample other)\r\t{\r\t}\r\r\tpublic static OpSample operator ^ (OpSample impliedObject, OpSample other)\r\t{\r\t}\r\r\tpublic static bool operator & (OpSample impliedObject, OpSample other)\r\t{\r\t}\r\r\tpublic static bool operator | (OpSample impliedObject, OpSample other)\r\t{\r\t}\r\r\tpublic static OpSample operator << (OpSample impliedObject, OpSample other)\r\t{\r\t}\r\r\tpublic static OpSample operator >> (OpSample impliedObject, OpSample other)\r\t{\r\t}\r\r\tpublic static bool operator > (OpSample impliedObject, OpSample other)\r\t{\r\t}\r\r\tpublic static bool operator < (OpSample impliedObject, OpSample other)\r\t{\r\t}\r\r\tpublic static bool operator != (OpSample impliedObject, OpSample other)\r\t{\r\t}\r\r\tpublic static bool operator >= (OpSample impliedObject, OpSample other)\r\t{\r\t}\r\r\tpublic static bool operator <= (OpSample impliedObject, OpSample other)\r\t{\r\t}\r\r\tpublic static OpSample operator ~(OpSample impliedObject)\r\t{\r\t}\r\r\tpublic static bool operator !(OpSample impliedObject)\r\t{\r\t}\r\r\tpublic double functorMethod(int a)\r\t{\r\t}\r\r\tpublic OpSample dereference()\r\t{\r\t}\r\r\tpublic OpSample indirection()\r\t{\r\t}\r\r// C++ TO C# CONVERTER TASK: The , operator cannot be overloaded in C#:\r\tpublic static OpSample operator ,(OpSample other)\r\t{\r\t}\r\r// C++ TO C# CONVERTER TASK: The new operator cannot be overloaded in C#:\r\tpublic static object operator new(uint size)\r\t{\r\t}\r\r// C++ TO C# CONVERTER TASK: The delete operator cannot be overloaded in C#:\r\tpublic static void operator delete(object p)\r\t{\r\t}\r\r// C++ TO C# CONVERTER TASK: The += operator cannot be overloaded in C#:\r\tpublic static OpSample operator += (OpSample other)\r\t{\r\t}\r\r// C++ TO C# CONVERTER TASK: The -= operator cannot be overloaded in C#:\r\tpublic static OpSample operator -= (OpSample other)\r\t{\r\t}\r\r// C++ TO C# CONVERTER TASK: The *= operator cannot be overloaded in C#:\r\tpublic static OpSample operator *= (OpSample other)\r\t{\r\t}\r\r// C++ TO C# CONVERTER TASK: The /= operator cannot be overloaded in C#:\r\tpublic static OpSample operator /= (OpSample other)\r\t{\r\t}\r\r// C++ TO C# CONVERTER TASK: The && operator cannot be overloaded in C#:\r\tpublic static bool operator && (OpSample other)\r\t{\r\t}\r\r// C++ TO C# CONVERTER TASK: The || operator cannot be overloaded in C#:\r\tpublic static bool operator || (OpSample other)\r\t{\r\t}\r\r// C++ TO C# CONVERTER TASK: The ^= operator cannot be overloaded in C#:\r\tpublic static OpSample operator ^= (OpSample other)\r\t{\r\t}\r\r// C++ TO C# CONVERTER TASK: The %= operator cannot be overloaded in C#:\r\tpublic static OpSample operator %= (OpSample other)\r\t{\r\t}\r\r// C++ TO C# CONVERTER TASK: The &= operator cannot be overloaded in C#:\r\tpublic static OpSample operator &= (OpSample other)\r\t{\r\t}\r\r// C++ TO C# CONVERTER TASK: The |= operator cannot be overloaded in C#:\r\tpublic static OpSample operator |= (OpSample other)\r\t{\r\t}\r\r\t// the copy assignment operator is a special case:\r// C++ TO C# CONVERTER NOTE: This 'CopyFrom' method was converted from the original copy assignment operator:\r// ORIGINAL LINE: OpSample operator =(OpSample other)\r\tpublic OpSample CopyFrom(OpSample other)\r\t{\r\t}\r}";
	}
    /// <summary>
    /// Property declarations written with __declspec(property(get=..., put=...)), once in a class
    /// with the declspec before the type and once in a struct with it after, each naming two
    /// accessor methods.
    /// </summary>
    private static string DeclspecPropertiesSource()
	{
        return "class X\r{\rpublic:\r   int __declspec(property(get=get_Size, put=set_Size)) Size;\r\r   int get_Size()\r   {\r      return size_;\r   }\r   void set_Size(int size)\r   {\r      size_ = size;\r   }\r\rprivate:\r   int size_;\r};\r\rstruct S {\r   int i;\r   void putprop(int j) { \r      i = j;\r   }\r   int getprop() {\r      return i;\r   }\r\r   __declspec(property(get = getprop, put = putprop)) int the_prop;\r};";
	}
	/// <summary>
	/// Each declspec becomes a C# property whose get and set bodies are taken from the named
	/// accessor methods, with the setter's parameter replaced by value, so "size_ = size" becomes
	/// "size_ = value". The accessor methods themselves are removed. Struct S becomes a public
	/// class, and its accessors keep the order the methods had, with set before get.
	/// </summary>
	private static string DeclspecPropertiesTarget()
	{
        return "public class X\r{\r\r   public int Size\r   {\r\t   get\r\t   {\r\t\t  return size_;\r\t   }\r\t   set\r\t   {\r\t\t  size_ = value;\r\t   }\r   }\r\r   private int size_;\r}\r\rpublic class S\r{\r   public int i;\r   public int the_prop\r   {\r\t   set\r\t   {\r\t\t  i = value;\r\t   }\r\t   get\r\t   {\r\t\t  return i;\r\t   }\r   }\r\r}";
	}
    /// <summary>
    /// Three forms of operator[]: returning by value, returning int&amp; (a writable element), and
    /// a declaration whose body is defined out of line with an "indexers::" qualifier.
    /// </summary>
    private static string IndexersSource()
	{
        return "class indexers\r{\rpublic:\r\t// default indexer via operator overload:\r\tint z[10];\r\tint operator[](int i)\r\t{\r\t\treturn z[i];\r\t}\r\r\t// writable indexer:\r\tint &operator[](int i)\r\t{\r\t\treturn z[i];\r\t}\r\r\t// default indexer via operator overload with separate declaration and implementation:\r\tint operator[](int i);\r};\r\rint indexers::operator[](int i)\r{\r\treturn z[i];\r}";
	}
    /// <summary>
    /// Each operator[] becomes a "this[int i]" indexer. The by-value forms get only a getter, the
    /// reference-returning form also gets a setter writing "z[i] = value", and the out-of-line body
    /// is merged into its declaration. "int z[10]" becomes "new int[10]".
    /// </summary>
    private static string IndexersTarget()
	{
        return "public class indexers\r{\r\t// default indexer via operator overload:\r\tpublic int[] z = new int[10];\r\tpublic int this[int i]\r\t{\r\t\tget\r\t\t{\r\t\t\treturn z[i];\r\t\t}\r\t}\r\r\t// writable indexer:\r\tpublic int this[int i]\r\t{\r\t\tget\r\t\t{\r\t\t\treturn z[i];\r\t\t}\r\t\tset\r\t\t{\r\t\t\tz[i] = value;\r\t\t}\r\t}\r\r\t// default indexer via operator overload with separate declaration and implementation:\r\tpublic int this[int i]\r\t{\r\t\tget\r\t\t{\r\t\t\treturn z[i];\r\t\t}\r\t}\r}";
	}
}
