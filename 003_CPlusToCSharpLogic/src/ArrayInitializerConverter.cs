using System.Collections.Generic;
using System.Text;

/// <summary>
/// Rewrites the nested brace lists of a C++ aggregate initializer for a C# jagged array or a
/// List.
/// </summary>
internal static class ArrayInitializerConverter
{
	/// <summary>
	/// Converts the elements of the brace list at [openBrace, closeBrace] of text. For an
	/// ArrayType of rank n each nested "{...}" row becomes "new T[]...[] {...}" with one "[]" less
	/// per level (elementType is T); for a ListType each nested list becomes a collection or
	/// constructor expression of elementType. The outer braces stay; closeBrace is moved to the
	/// new position of the closing brace.
	/// </summary>
	public static void Convert(ref string text, string elementType, CollectionKind kind, int rank, bool isPointer, int openBrace, ref int closeBrace)
	{
		if (openBrace < 0 || closeBrace <= openBrace || closeBrace >= text.Length)
			return;
		string inner = text.Substring(openBrace + 1, closeBrace - openBrace - 1);
		string converted = kind == CollectionKind.ListType ? ConvertListElements(inner, elementType) : ConvertArrayRows(inner, elementType.Trim(), rank);
		if (converted == inner)
			return;
		text = text.Substring(0, openBrace + 1) + converted + text.Substring(closeBrace);
		closeBrace = openBrace + 1 + converted.Length;
	}

	private static string ConvertArrayRows(string inner, string elementType, int rank)
	{
		if (rank < 2)
			return inner;
		string rowType = elementType + string.Concat(System.Linq.Enumerable.Repeat("[]", rank - 1));
		return RewriteNestedBraces(inner, (row) => "new " + rowType + " " + "{" + ConvertArrayRows(row, elementType, rank - 1) + "}");
	}

	private static string ConvertListElements(string inner, string elementType)
	{
		string type = elementType.Trim();
		if (type.Length == 0)
			return inner;
		bool isCollection = type.EndsWith('>') || type.EndsWith(']');
		string nestedElementType = "";
		if (type.EndsWith('>'))
		{
			int open = SourceScan.FindOpening(type, type.Length - 1);
			if (open > -1)
			{
				List<string> arguments = SourceScan.SplitTopLevel(type.Substring(open + 1, type.Length - open - 2), ',', true);
				if (arguments.Count == 1)
					nestedElementType = arguments[0].Trim();
			}
		}
		return RewriteNestedBraces(inner, (element) =>
		{
			if (isCollection)
			{
				string elements = nestedElementType.Length > 0 ? ConvertListElements(element, nestedElementType) : element;
				return "new " + type + (type.EndsWith(']') ? " " : "() ") + "{" + elements + "}";
			}
			// A brace list for a class or struct element is its constructor arguments.
			return "new " + type + "(" + element.Trim() + ")";
		});
	}

	/// <summary>
	/// Replaces each top-level "{...}" of inner with rewrite(contents).
	/// </summary>
	private static string RewriteNestedBraces(string inner, System.Func<string, string> rewrite)
	{
		StringBuilder result = new();
		int i = 0;
		while (i < inner.Length)
		{
			int next = SourceScan.SkipLiteral(inner, i);
			if (next != i)
			{
				result.Append(inner, i, next - i);
				i = next;
				continue;
			}
			char c = inner[i];
			if (c == '(' || c == '[')
			{
				int close = SourceScan.FindClosing(inner, i);
				if (close < 0)
					close = inner.Length - 1;
				result.Append(inner, i, close - i + 1);
				i = close + 1;
				continue;
			}
			if (c == '{' && !PrecededByNew(result))
			{
				int close = SourceScan.FindClosing(inner, i);
				if (close < 0)
				{
					result.Append(inner, i, inner.Length - i);
					break;
				}
				result.Append(rewrite(inner.Substring(i + 1, close - i - 1)));
				i = close + 1;
				continue;
			}
			if (c == '{')
			{
				// An element that already is a "new T {...}" expression is kept as written.
				int close = SourceScan.FindClosing(inner, i);
				if (close < 0)
					close = inner.Length - 1;
				result.Append(inner, i, close - i + 1);
				i = close + 1;
				continue;
			}
			result.Append(c);
			i++;
		}
		return result.ToString();
	}

	private static bool PrecededByNew(StringBuilder text)
	{
		string before = text.ToString();
		int element = System.Math.Max(before.LastIndexOf(','), before.LastIndexOf('{')) + 1;
		return SourceScan.IndexOfWord(before.Substring(element), "new", 0) > -1;
	}
}
