/// <summary>
/// Names four translation options; the enum carries only the names, not their values.
/// </summary>
enum TranslationOption
{
	BypassTypes,
	CPlusToCSharpStructTargets,
	DotNetSourceAssumedNamespaces,
	DotNetSourceIgnoredAssemblies
}
