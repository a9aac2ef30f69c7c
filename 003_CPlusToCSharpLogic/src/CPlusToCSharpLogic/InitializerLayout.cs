using System.Collections.Generic;
using System.Text;

namespace CPlusToCSharpLogic;

/// <summary>
/// Lays out the brace initializer that ends a converted declaration. A list of plain values stays
/// on the declaration's line, written "{1, 2, 3}". A list whose elements are themselves lists or
/// "new" expressions gets its braces on lines of their own at the declaration's indentation and
/// one element per line, one level deeper.
/// </summary>
internal static class InitializerLayout
{
	public static string Format(string statement)
	{
		if (statement.IndexOf('\n') > -1)
			return statement;
		int equals = IndexOfAssignment(statement);
		if (equals == -1)
			return statement;
		int open = IndexOfCode(statement, '{', equals + 1);
		if (open == -1)
			return statement;
		int close = FindClosingBrace(statement, open);
		if (close == -1)
			return statement;
		string tail = statement.Substring(close + 1);
		if (tail.Trim().TrimEnd(';').Trim().Length > 0)
			return statement;
		// Only a brace list that starts the initializer or follows a "new T(...)" / "new T[]" is a
		// collection initializer; a lambda body or anything else is left alone.
		string before = statement.Substring(equals + 1, open - equals - 1).Trim();
		if (before.Length > 0 && !(before.StartsWith("new ") && (before.EndsWith(')') || before.EndsWith(']'))))
			return statement;

		List<string> elements = SplitElements(statement.Substring(open + 1, close - open - 1));
		if (elements.Count == 0)
			return statement;
		bool nested = false;
		foreach (string element in elements)
		{
			if (element.StartsWith('{') || element.StartsWith("new "))
			{
				nested = true;
				break;
			}
		}
		string head = statement.Substring(0, open).TrimEnd();
		if (!nested)
			return head + " " + FormatFlat(elements) + tail.Trim();

		string indentation = statement.Substring(0, statement.Length - statement.TrimStart().Length);
		StringBuilder result = new StringBuilder(head);
		result.Append("\r\n").Append(indentation).Append('{');
		for (int i = 0; i < elements.Count; i++)
		{
			result.Append("\r\n").Append(indentation).Append(Layout.OutputLayout.Indent).Append(FormatNestedLists(elements[i]));
			if (i < elements.Count - 1)
				result.Append(',');
		}
		result.Append("\r\n").Append(indentation).Append('}').Append(tail.Trim());
		return result.ToString();
	}

	private static string FormatFlat(List<string> elements)
	{
		List<string> formatted = new List<string>();
		foreach (string element in elements)
			formatted.Add(FormatNestedLists(element));
		return "{" + string.Join(", ", formatted) + "}";
	}

	// Every brace list inside one element is written flat: "new int[] {1,2,3}" gives
	// "new int[] {1, 2, 3}".
	private static string FormatNestedLists(string element)
	{
		StringBuilder result = new StringBuilder();
		int i = 0;
		while (i < element.Length)
		{
			int next = SourceScan.SkipLiteral(element, i);
			if (next != i)
			{
				result.Append(element, i, next - i);
				i = next;
				continue;
			}
			if (element[i] == '{')
			{
				int close = FindClosingBrace(element, i);
				if (close > -1)
				{
					List<string> inner = SplitElements(element.Substring(i + 1, close - i - 1));
					result.Append(inner.Count == 0 ? "{}" : FormatFlat(inner));
					i = close + 1;
					continue;
				}
			}
			result.Append(element[i]);
			i++;
		}
		return result.ToString();
	}

	private static List<string> SplitElements(string inner)
	{
		List<string> elements = new List<string>();
		foreach (string part in SourceScan.SplitTopLevel(inner, ',', false))
		{
			if (part.Trim().Length > 0)
				elements.Add(part.Trim());
		}
		return elements;
	}

	// The '=' of the initializer: outside literals and brackets, not part of ==, <=, >=, != or
	// a compound assignment.
	private static int IndexOfAssignment(string text)
	{
		int depth = 0;
		int i = 0;
		while (i < text.Length)
		{
			int next = SourceScan.SkipLiteral(text, i);
			if (next != i)
			{
				i = next;
				continue;
			}
			char c = text[i];
			if (c == '(' || c == '[' || c == '{')
				depth++;
			else if (c == ')' || c == ']' || c == '}')
				depth--;
			else if (c == '=' && depth == 0)
			{
				bool partOfOperator = i + 1 < text.Length && text[i + 1] == '=' || i > 0 && "=<>!+-*/%&|^".IndexOf(text[i - 1]) > -1;
				if (!partOfOperator)
					return i;
				if (i + 1 < text.Length && text[i + 1] == '=')
					i++;
			}
			i++;
		}
		return -1;
	}

	private static int IndexOfCode(string text, char wanted, int start)
	{
		int i = start;
		while (i < text.Length)
		{
			int next = SourceScan.SkipLiteral(text, i);
			if (next != i)
			{
				i = next;
				continue;
			}
			if (text[i] == wanted)
				return i;
			i++;
		}
		return -1;
	}

	private static int FindClosingBrace(string text, int open)
	{
		int depth = 0;
		int i = open;
		while (i < text.Length)
		{
			int next = SourceScan.SkipLiteral(text, i);
			if (next != i)
			{
				i = next;
				continue;
			}
			char c = text[i];
			if (c == '(' || c == '[' || c == '{')
				depth++;
			else if (c == ')' || c == ']' || c == '}')
			{
				depth--;
				if (depth == 0)
					return c == '}' ? i : -1;
			}
			i++;
		}
		return -1;
	}
}
