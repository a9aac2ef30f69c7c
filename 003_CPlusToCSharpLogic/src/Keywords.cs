/// <summary>
/// The plain text of the C++ and C# keywords the converter looks for or writes, with no spaces:
/// callers add " " themselves, compare a whole trimmed line with a keyword, or skip Length
/// characters after finding one.
/// </summary>
public static class Keywords
{
	public const string Abstract = "abstract";
	public const string Auto = "auto";
	public const string Base = "base";
	public const string Break = "break";
	public const string Case = "case";
	public const string Catch = "catch";
	public const string Class = "class";
	public const string Const = "const";
	public const string Default = "default";
	public const string Enum = "enum";
	public const string Extern = "extern";
	public const string Final = "final";
	public const string For = "for";
	public const string GetAccessor = "get";
	public const string Interface = "interface";
	public const string Internal = "internal";
	public const string Namespace = "namespace";
	public const string New = "new";
	public const string Null = "null";
	public const string Nullptr = "nullptr";
	public const string Operator = "operator";
	public const string Override = "override";
	/// <summary>
	/// The prefix of a by-reference parameter in a converted parameter list and of its argument
	/// in a forwarding call ("ref tempVar"), so it is "ref", not the params keyword.
	/// </summary>
	public const string Params = ReferenceMarker;
	public const string Private = "private";
	public const string Protected = "protected";
	public const string Public = "public";
	public const string Readonly = "readonly";
	public const string Return = "return";
	public const string Sealed = "sealed";
	public const string SetAccessor = "set";
	public const string Static = "static";
	public const string Struct = "struct";
	public const string Switch = "switch";
	public const string This = "this";
	public const string Throw = "throw";
	public const string Value = "value";
	public const string Var = "var";
	public const string Virtual = "virtual";
	public const string Void = "void";
	public const string While = "while";

	// C++/CLI property declaration.
	public const string Property = "__property";
	// Java only: the start of a static import line.
	public const string staticImport = "import static";

	/// <summary>
	/// The qualifier the parameter conversion looks for in a pointer or reference parameter: a
	/// const one ("const int&amp;", "const int*", "int* const") is read only and is not passed by
	/// reference, a non-const pointer or reference to a value type is.
	/// </summary>
	public const string PointerMarker = Const;
	/// <summary>
	/// The pointer declarator of a C++ type; a declaration holding it declares a pointer.
	/// </summary>
	public const string PointerTypeMarker = "*";
	/// <summary>
	/// The C# by-reference modifier; the C++ '&amp;' is already gone when the return type is checked.
	/// </summary>
	public const string ReferenceMarker = "ref";

	/// <summary>
	/// The member name given to unnamed members of an aggregate (such as unnamed bit-fields); these
	/// members take no value in an initializer list.
	/// </summary>
	public const string Unused = "unused";

	// Verbatim spellings used by the code fixes.
	public const string @class = Class;
	public const string @public = Public;
	public const string @virtual = Virtual;
	public const string @void = Void;

	// Upper-case spellings.
	public const string NEW = New;
	/// <summary>
	/// The prefix ExpressionUtility writes before an argument for a by-reference parameter
	/// ("ref x" for "&amp;x"), so it is "ref", not the null literal.
	/// </summary>
	public const string NULL = ReferenceMarker;
	public const string PRIVATE = Private;
	public const string PUBLIC = Public;

}
