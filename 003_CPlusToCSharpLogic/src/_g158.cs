using CPlusToCSharpLogic.Conversion;
using CPlusToCSharpLogic.Custom.Scope;
using CPlusToCSharpLogic.Language.CodeFix;

/// <summary>
/// The reset hooks of the shared conversion state: a new run and each new file start from empty
/// state, and the per-type, per-method and per-statement state is cleared where the main pass
/// enters or leaves those scopes.
/// </summary>
internal static class _g158
{
	/// <summary>
	/// A new conversion run: everything, including what a project run keeps across its files
	/// (globals, orphaned methods, define constants, helper classes, renames, note counts).
	/// </summary>
	internal static void _g3()
	{
		GlobalClassConversion.ClearState();
		GlobalClassConversion.ClearClasslessClasses();
		CodeFixMethods.ClearState();
		RectangularArrays.Reset();
		HelperClassRegistry.Reset();
		_g1514.Reset();
		extendedCppMethods.clearCppStreamMethods();
		ConversionComments.Reset();
		TypeStatistics.Clear();
		NameConversion.Reset();
		_g2065.Reset();
		Options.NamespaceOptions.ClearNamespaces();
		LorriVik_Inc.TranslatedGlobalMethodConstructors.Clear();
		_g159();
	}

	/// <summary>
	/// A new file: the type registry and its per-type caches, the scope, the source-info results,
	/// the lambda store and the per-file state of the line converter's steps.
	/// </summary>
	internal static void _g159()
	{
		AppData.Instance.ResetThis();
		_g160();
		CustomScope.Current.Initialize(true);
		AcquireSourceInfo.Reset();
		LambdaTokenLogic.Clear();
		PreprocessorBlock.Defines.Reset(false);
		_g873.Reset();
		_g483.Reset();
		Copyright_LorriVik_g461.Reset();
		LineText.CurrentIndentation = "";
	}

	/// <summary>
	/// A type header opens or a class closes: the per-type caches of the registry.
	/// </summary>
	internal static void _g160()
	{
		AppData.Instance._g160();
	}

	/// <summary>
	/// A method closes: its template parameters must not reach the next method.
	/// </summary>
	internal static void _g162()
	{
		CustomScope.Current.ClearTemplateParameters();
	}

	/// <summary>
	/// A new statement: the line an error report names is no longer one of an earlier pass.
	/// </summary>
	internal static void Copyright_LorriVik_g161()
	{
		ConversionState.CurrentLine = "";
	}
}
