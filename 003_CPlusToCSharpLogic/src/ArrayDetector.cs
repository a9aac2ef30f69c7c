using System.Collections.Generic;
using System.Linq;

/// <summary>
/// Decides from the code that uses a pointer whether it can become a C# array.
/// </summary>
internal static class ArrayDetector
{
	/// <summary>
	/// True when name is indexed ("name[i]") in the code that follows lineIndex: the method body
	/// for a parameter, the rest of the enclosing block when isLocal is set. An initializer
	/// "new T[n]" in declaration counts as well. arrayLevels is the largest number of index
	/// levels used at once ("p[i][j]" gives 2), i.e. how many pointer levels can become "[]".
	/// </summary>
	public static bool IsUsedAsArray(string name, List<string> lines, int lineIndex, string typeName, string declaration, bool isLocal, out int arrayLevels)
	{
		arrayLevels = 0;
		if (string.IsNullOrEmpty(name))
			return false;
		if (!string.IsNullOrEmpty(declaration))
		{
			int newIndex = SourceScan.IndexOfWord(declaration, "new", 0);
			if (newIndex > -1 && declaration.IndexOf('[', newIndex) > -1)
				arrayLevels = 1;
		}
		foreach (string line in CodeAfter(lines, lineIndex, isLocal))
			arrayLevels = System.Math.Max(arrayLevels, IndexLevels(line, name));
		return arrayLevels > 0;
	}

	/// <summary>
	/// True when the method body after lineIndex returns a pointer that the body itself uses as
	/// an array (a returned name that is indexed, or a returned "new T[n]").
	/// </summary>
	public static bool ReturnsArray(List<string> lines, int lineIndex)
	{
		List<string> body = CodeAfter(lines, lineIndex, false).ToList();
		foreach (string line in body)
		{
			int returnIndex = SourceScan.IndexOfWord(line, "return", 0);
			if (returnIndex < 0)
				continue;
			string value = line.Substring(returnIndex + "return".Length).Trim().TrimEnd(';').Trim();
			if (value.StartsWith("new ") && value.IndexOf('[') > -1)
				return true;
			if (value.Length > 0 && value.All(SourceScan.IsIdentifierChar) && body.Any(bodyLine => IndexLevels(bodyLine, value) > 0))
				return true;
		}
		return false;
	}

	/// <summary>
	/// One "[]" per pointer level: "int** f" returns "int[][]".
	/// </summary>
	public static string GetArrayClause(int pointerCount) => string.Concat(Enumerable.Repeat("[]", System.Math.Max(pointerCount, 0)));

	/// <summary>
	/// The most index levels applied directly to name in line.
	/// </summary>
	private static int IndexLevels(string line, string name)
	{
		int most = 0;
		int index = SourceScan.IndexOfWord(line, name, 0);
		while (index > -1)
		{
			int before = index - 1;
			while (before >= 0 && line[before] == ' ')
				before--;
			// A member of another object with the same name is not this variable.
			bool isMember = before >= 0 && (line[before] == '.' || (line[before] == '>' && before > 0 && line[before - 1] == '-'));
			int levels = 0;
			int next = SourceScan.SkipSpaces(line, index + name.Length);
			while (!isMember && next < line.Length && line[next] == '[')
			{
				int close = SourceScan.FindClosing(line, next);
				if (close < 0)
					break;
				levels++;
				next = SourceScan.SkipSpaces(line, close + 1);
			}
			most = System.Math.Max(most, levels);
			index = SourceScan.IndexOfWord(line, name, index + name.Length);
		}
		return most;
	}

	/// <summary>
	/// The lines of the body that opens at or after lineIndex (up to its closing brace), or with
	/// isLocal the lines after lineIndex up to the end of the enclosing block.
	/// </summary>
	private static IEnumerable<string> CodeAfter(List<string> lines, int lineIndex, bool isLocal)
	{
		int depth = 0;
		bool started = isLocal;
		for (int i = System.Math.Max(lineIndex + (isLocal ? 1 : 0), 0); i < lines.Count; i++)
		{
			string line = lines[i];
			// A declaration without a body (a prototype) ends at its ';'.
			if (!started && line.IndexOf(';') > -1 && (line.IndexOf('{') < 0 || line.IndexOf(';') < line.IndexOf('{')))
				yield break;
			if (started && i > lineIndex)
				yield return line;
			else if (!started && line.IndexOf('{') > -1)
				yield return line.Substring(line.IndexOf('{'));
			foreach (char c in line)
			{
				if (c == '{')
				{
					depth++;
					started = true;
				}
				else if (c == '}')
					depth--;
			}
			if (started && (isLocal ? depth < 0 : depth <= 0))
				yield break;
		}
	}
}
