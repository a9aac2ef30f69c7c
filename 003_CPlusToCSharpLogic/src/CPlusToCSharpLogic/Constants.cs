namespace CPlusToCSharpLogic;

/// <summary>
/// Token text used to build and test generated code, and the facts about the target language.
/// Files import the tokens with "using static", so a name declared here must not also be declared
/// in Tokens or STL.Constants.
/// </summary>
internal static class Constants
{
	public const string Open_Brace = "{";
	public const string Close_Brace = "}";
	public const string Open_Parenthesis = "(";
	public const string Close_Parenthesis = ")";
	public const string Statement_Terminator = ";";
	public const string Statement_Keyword_Return = Keywords.Return;
	public const string Increment_Operator = "++";
	public const string Literal_Zero = "0";
	public const string Modifier_NullLower = Keywords.Null;

	public static bool TargetLanguageIsJava => Options.TargetLanguageIsJava;

	/// <summary>
	/// True for targets with C-like syntax, which index a string with [i]; false for Visual Basic,
	/// which uses .Chars(i).
	/// </summary>
	public static bool TargetLanguageIsCLike => !Options.TargetLanguageIsVisualBasic;

	/// <summary>
	/// The target language of this product. The conversion code is shared with converters to other
	/// languages, so it still asks; here C# is the only target, and nothing can change it.
	/// </summary>
	public static class Options
	{
		public static bool TargetLanguageIsCSharp => true;
		public static bool TargetLanguageIsJava => false;
		public static bool TargetLanguageIsPython => false;
		public static bool TargetLanguageIsVisualBasic => false;

		public static bool IsJava => TargetLanguageIsJava;
		public static bool IsPython => TargetLanguageIsPython;
		public static bool IsVisualBasic => TargetLanguageIsVisualBasic;

		// A destructor becomes Dispose() in C# and close() in Java.
		public static bool ConvertToDispose => TargetLanguageIsCSharp;
		public static bool ConvertToClose => TargetLanguageIsJava;


		/// <summary>
		/// True only for a sibling product whose output uses VB-like defaults ("private protected"
		/// as one access modifier, "0R" for a double); never true for C# output.
		/// </summary>
		public static bool UsesVisualBasicDefaults => false;

		public static string TargetLanguageName => LanguageNames.TargetLanguage;
		public static string TargetFileExtension => FileExtensions.CSharp;
	}
}
