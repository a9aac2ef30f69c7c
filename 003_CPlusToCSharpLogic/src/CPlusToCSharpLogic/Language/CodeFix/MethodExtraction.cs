using System.Collections.Generic;

namespace CPlusToCSharpLogic.Language.CodeFix;

/// <summary>
/// Takes a method implementation out of the line list so that it can be written elsewhere.
/// </summary>
internal static class MethodExtraction
{
    /// <summary>
    /// Copies header and the method body that follows line lineNum (through the '}' that closes
    /// it) into body, header first, and overwrites those body lines in lines with the "ignore"
    /// placeholder, so that no later index moves. header itself is left for the caller.
    /// </summary>
    public static void ExtractMethodBody(ref string header, List<string> lines, int lineNum, List<string> body)
    {
        body.Add(header);
        int depth = CountBraces(header);
        bool bodyStarted = header.IndexOf('{') > -1;
        if (bodyStarted && depth <= 0)
        {
            return;
        }

        for (int i = lineNum + 1; i < lines.Count; i++)
        {
            string line = lines[i];
            // Only blank lines and comments may stand between a header and its opening brace.
            if (!bodyStarted && line.IndexOf('{') < 0 && line.Trim().Length > 0 && !line.TrimStart().StartsWith("//"))
            {
                return;
            }

            body.Add(line);
            lines[i] = "ignore";
            depth += CountBraces(line);
            bodyStarted |= line.IndexOf('{') > -1;
            if (bodyStarted && depth <= 0)
            {
                return;
            }
        }
    }

    /// <summary>
    /// Opening minus closing braces outside literals and line comments.
    /// </summary>
    private static int CountBraces(string line)
    {
        int count = 0;
        int i = 0;
        while (i < line.Length)
        {
            int next = SourceScan.SkipLiteral(line, i);
            if (next != i)
            {
                i = next;
                continue;
            }

            char c = line[i];
            if (c == '/' && i + 1 < line.Length && line[i + 1] == '/')
            {
                break;
            }

            if (c == '{')
            {
                count++;
            }
            else if (c == '}')
            {
                count--;
            }

            i++;
        }

        return count;
    }
}
