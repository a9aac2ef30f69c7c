using System.Collections.Generic;

/// <summary>
/// Readable names of the C runtime conversions (scanf, gets, strtok_s, iterator calls) that the
/// standard library conversion uses; the work is done in LibraryCallConversion.
/// </summary>
internal static class CRuntimeConversion
{
	public static bool ConvertScanf(ref string line, string functionName, List<string> lines, ref int lineIndex) => LibraryCallConversion.ConvertScanf(ref line, functionName, lines, ref lineIndex);

	public static bool ConvertGets(ref string line, string functionName) => LibraryCallConversion.ConvertGets(ref line, functionName);

	public static bool ConvertCgets(ref string line, string functionName) => LibraryCallConversion.ConvertCgets(ref line, functionName);

	/// <summary>
	/// Drops the third (context) argument of every call of functionName, as strtok_s and wcstok_s
	/// take one that strtok does not.
	/// </summary>
	public static void RemoveContextArgument(ref string line, string functionName) => LibraryCallConversion.RemoveContextArgument(ref line, functionName);

	public static bool TrySplitPointerOffset(string expression, out string baseExpression, out string offsetExpression) => LibraryCallConversion.TrySplitPointerOffset(expression, out baseExpression, out offsetExpression);

	/// <summary>
	/// Turns a sort over "rbegin()"/"rend()" of listName into a descending forward sort.
	/// </summary>
	public static void ConvertEndIterator(ref string line, string listName, int start, int end) => LibraryCallConversion.ConvertReverseSort(ref line, listName, start, end);

	public static void ConvertIteratorMembers(ref string line, string listName, ref int start, ref int end) => LibraryCallConversion.ConvertIteratorMembers(ref line, listName, ref start, ref end);
}
