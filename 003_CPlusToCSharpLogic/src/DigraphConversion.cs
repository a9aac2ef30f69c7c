using System.Collections.Generic;
using System.Text;

/// <summary>
/// The first rewrite of every source line: C++ alternative spellings of punctuation.
/// </summary>
internal static class DigraphConversion
{
	private static readonly (string Sequence, string Replacement)[] Trigraphs =
	{
		("??=", "#"), ("??/", "\\"), ("??'", "^"), ("??(", "["), ("??)", "]"), ("??!", "|"), ("??<", "{"), ("??>", "}"), ("??-", "~")
	};

	private static readonly (string Sequence, string Replacement)[] Digraphs =
	{
		("%:%:", "##"), ("<%", "{"), ("%>", "}"), ("<:", "["), (":>", "]"), ("%:", "#")
	};

	/// <summary>
	/// Replaces trigraphs ("??=" for '#', ...) and digraphs ("&lt;%" for '{', "&lt;:" for '[', ...)
	/// outside literals and comments. "&lt;::" is not a digraph ("std::vector&lt;::X&gt;").
	/// </summary>
	public static void ReplaceTrigraphsAndDigraphs(ref string line)
	{
		if (line.IndexOf("??", System.StringComparison.Ordinal) == -1 && line.IndexOf('%') == -1 && line.IndexOf("<:", System.StringComparison.Ordinal) == -1 && line.IndexOf(":>", System.StringComparison.Ordinal) == -1)
			return;

		StringBuilder result = new StringBuilder(line.Length);
		for (int i = 0; i < line.Length; i++)
		{
			char c = line[i];
			if (c == '"' || c == '\'')
			{
				int end = CodeScan.SkipLiteral(line, i);
				result.Append(line, i, end - i + 1);
				i = end;
				continue;
			}
			if (c == '/' && i + 1 < line.Length && line[i + 1] == '/')
			{
				result.Append(line, i, line.Length - i);
				break;
			}
			string? replacement = null;
			int length = 0;
			foreach ((string sequence, string value) in Trigraphs)
			{
				if (string.CompareOrdinal(line, i, sequence, 0, sequence.Length) == 0)
				{
					replacement = value;
					length = sequence.Length;
					break;
				}
			}
			if (replacement == null)
			{
				foreach ((string sequence, string value) in Digraphs)
				{
					if (string.CompareOrdinal(line, i, sequence, 0, sequence.Length) != 0)
						continue;
					// "<::" stays: C++11 reads it as '<' followed by "::".
					if (sequence == "<:" && i + 2 < line.Length && line[i + 2] == ':' && !(i + 3 < line.Length && (line[i + 3] == ':' || line[i + 3] == '>')))
						break;
					// ":>" after a scope operator ("A::>") is no digraph either.
					if (sequence == ":>" && i > 0 && line[i - 1] == ':')
						break;
					// "%" followed by ':' or '>' in "a %> b" cannot occur in valid code, but a
					// modulo before a digraph-like pair in a format literal is inside quotes anyway.
					replacement = value;
					length = sequence.Length;
					break;
				}
			}
			if (replacement != null)
			{
				result.Append(replacement);
				i += length - 1;
				continue;
			}
			result.Append(c);
		}
		line = result.ToString();
	}
}
