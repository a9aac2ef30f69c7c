using System.Collections.Generic;

/// <summary>
/// Attribute lines that stand on their own.
/// </summary>
internal static class AttributeLines
{
	/// <summary>
	/// The line held only attributes. They are moved onto the next declaration line, where the
	/// attribute handling of that line writes them above it; when no declaration follows
	/// (the next code line is a directive, a brace or missing), they stay on this line.
	/// </summary>
	public static void MoveToNextDeclaration(ref string line, ref string attributes, List<string> lines, int lineIndex)
	{
		for (int next = lineIndex + 1; next < lines.Count; next++)
		{
			string candidate = lines[next].Trim();
			if (candidate.Length == 0 || candidate == "ignore" || candidate.StartsWith("//"))
				continue;
			if (candidate.StartsWith('#') || candidate.StartsWith('{') || candidate.StartsWith('}'))
				break;
			lines[next] = LineText.Indentation(lines[next]) + attributes.Trim() + " " + candidate;
			attributes = "";
			line = "";
			return;
		}
		line = LineText.Indentation(line) + attributes.Trim();
		attributes = "";
	}
}
