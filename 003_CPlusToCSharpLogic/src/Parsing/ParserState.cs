using CPlusToCSharpLogic.Custom.Scope;

namespace Parsing;

/// <summary>
/// Where the parser is now.
/// </summary>
internal sealed class ParserState
{
	private ParserState()
	{
	}

	public static ParserState Current { get; } = new ParserState();

	/// <summary>
	/// The template arity of the type being converted now: with the fully qualified name it keys
	/// the type, so a variable built at its declaration copies it.
	/// </summary>
	public int NestingLevel => CustomScope.Current.CurrentTemplateArity;
}
