using CPlusToCSharpLogic.Conversion;
using CPlusToCSharpLogic.Custom.Scope;
using CPlusToCSharpLogic.Language.CodeFix;

/// <summary>
/// The reset hooks of the shared conversion state: a new run and each new file start from empty
/// state, and the per-type, per-method and per-statement state is cleared where the main pass
/// enters or leaves those scopes.
/// </summary>
internal static class SharedState
{
	/// <summary>
	/// A new conversion run: everything, including what a project run keeps across its files
	/// (globals, orphaned methods, define constants, helper classes, renames, note counts).
	/// </summary>
	internal static void Reset()
	{
		GlobalClassConversion.ClearState();
		GlobalClassConversion.ClearClasslessClasses();
		CodeFixMethods.ClearState();
		RectangularArrays.Reset();
		HelperClassRegistry.Reset();
		DefineConstantsStore.Reset();
		extendedCppMethods.clearCppStreamMethods();
		ConversionComments.Reset();
		TypeStatistics.Clear();
		NameConversion.Reset();
		TypeNameRegistry.Reset();
		Options.NamespaceOptions.ClearNamespaces();
		LorriVik_Inc.TranslatedGlobalMethodConstructors.Clear();
		ResetForNewFile();
	}

	/// <summary>
	/// A new file: the type registry and its per-type caches, the scope, the source-info results,
	/// the lambda store and the per-file state of the line converter's steps.
	/// </summary>
	internal static void ResetForNewFile()
	{
		AppData.Instance.ResetThis();
		ResetTypeState();
		CustomScope.Current.Initialize(true);
		AcquireSourceInfo.Reset();
		LambdaTokenLogic.Clear();
		PreprocessorBlock.Defines.Reset(false);
		ControlStatementParser.Reset();
		CoutConverter.Reset();
		LineConversionSteps.Reset();
		LineText.CurrentIndentation = "";
	}

	/// <summary>
	/// A type header opens or a class closes: the per-type caches of the registry.
	/// </summary>
	internal static void ResetTypeState()
	{
		AppData.Instance.ResetTypeState();
	}

	/// <summary>
	/// A method closes: its template parameters must not reach the next method.
	/// </summary>
	internal static void ClearMethodState()
	{
		CustomScope.Current.ClearTemplateParameters();
	}

	/// <summary>
	/// A new statement: the line an error report names is no longer one of an earlier pass.
	/// </summary>
	internal static void ResetForNewStatement()
	{
		ConversionState.CurrentLine = "";
	}
}
