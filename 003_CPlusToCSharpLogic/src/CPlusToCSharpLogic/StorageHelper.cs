namespace CPlusToCSharpLogic;

/// <summary>
/// Storage-class rewrites of declarations for C#.
/// </summary>
internal static class StorageHelper
{
    /// <summary>
    /// Removes a storage word C# does not allow on the declaration: "static" (C# locals cannot be
    /// static; a field's static is written again by the caller) and "thread_local". Indentation
    /// is kept.
    /// </summary>
    public static void ConvertStaticStorage(ref string statement)
    {
        string indentation = statement.Substring(0, statement.Length - statement.TrimStart().Length);
        string text = statement.TrimStart();
        bool changed = false;
        foreach (string word in new[] { "static", "thread_local" })
        {
            int index = SourceScan.IndexOfWord(text, word, 0);
            // Only a storage word in the type part counts, not one inside an initializer.
            int equals = text.IndexOf('=');
            if (index > -1 && (equals < 0 || index < equals))
            {
                int end = SourceScan.SkipSpaces(text, index + word.Length);
                text = text.Remove(index, end - index);
                changed = true;
            }
        }

        if (changed)
        {
            statement = indentation + text;
        }
    }
}
