using System;
using System.Collections.Generic;
using System.IO;
using System.Text;
using System.Text.RegularExpressions;
using System.Threading.Tasks;
using CPlusToCSharpLogic;

/// <summary>
/// Converts a folder of C and C++ files into the same tree of C# files under a target folder.
/// </summary>
internal static class FolderConversion
{
    private static readonly Regex _token = new Regex("\"\"|[A-Za-z_][A-Za-z0-9_]*|::|[{}();<>=,:]", RegexOptions.CultureInvariant);

    /// <summary>
    /// Reads every C and C++ file under sourcePath (in subfolders too when includeSubfolders),
    /// embeds headers as the Header File Options choose, converts the files and writes each
    /// result, with the helper classes the conversion needs, under targetPath. With quiet set
    /// nothing but failures is printed; otherwise each pass and a summary go to stdout.
    /// </summary>
    public static async Task ConvertFolderAsync(string sourcePath, string targetPath, bool includeSubfolders, bool quiet)
    {
        AppCore.CancelRequested = false;
        // A new run starts from empty shared state, also when the prompt runs several in turn.
        SharedState.Reset();
        RecentPaths.LastSourceFolder = sourcePath;
        RecentPaths.LastTargetFolder = targetPath;
        PassProgress progress = new PassProgress(quiet);

        List<string> files = ListSourceFiles(sourcePath, includeSubfolders);
        if (files.Count == 0)
        {
            if (!quiet)
            {
                Console.WriteLine("No C or C++ source files were found in " + sourcePath + "."); // to stdout stream
            }
            return;
        }

        progress.Report("First pass");

        // Headers folded into the source file of the same name are not converted on their own.
        List<string> abstractedIncludes = new List<string>();
        if (Options.Current.IncludeAllNonSystemHeaderFiles || Options.Current.IncludeAllNonSystemHeaderFilesInQuotes)
        {
            abstractedIncludes = OutputPaths.GetAbstractedIncludes(files);
            if (abstractedIncludes == null)
            {
                ReportCancelled(quiet);
                return;
            }
        }

        Dictionary<string, string> readContents = new Dictionary<string, string>(StringComparer.Ordinal);
        Dictionary<string, Encoding> fileEncodings = new Dictionary<string, Encoding>(StringComparer.Ordinal);
        foreach (string file in files)
        {
            TextFiles.Read(file, out string content, out Encoding encoding);
            readContents[file] = content;
            // Only files that are not UTF-8 keep their own encoding; the rest are written as UTF-8.
            if (!(encoding is UTF8Encoding))
            {
                fileEncodings[file] = encoding;
            }
        }

        HashSet<string> embeddedFiles = new HashSet<string>(StringComparer.Ordinal);
        foreach (string file in files)
        {
            if (AppCore.CancelRequested)
            {
                ReportCancelled(quiet);
                return;
            }
            if (!IsHeader(file))
            {
                readContents[file] = HeaderEmbedding.Embed(readContents[file], Path.GetFileName(file), Path.GetDirectoryName(file), embeddedFiles);
            }
        }

        List<string> filesToDrop = new List<string>(embeddedFiles);
        foreach (string file in files)
        {
            if (IsHeader(file) && abstractedIncludes.Contains(Path.GetFileNameWithoutExtension(file).ToUpper()) && HasSourceOfSameName(file, files))
            {
                filesToDrop.Add(file);
            }
        }
        OutputPaths.RemoveFilePaths(files, filesToDrop);

        Dictionary<string, string> fileContents = new Dictionary<string, string>(StringComparer.Ordinal);
        foreach (string file in files)
        {
            fileContents.Add(file, readContents[file]);
        }
        Dictionary<string, string> globalNamespaces = CollectGlobalNamespaces(fileContents.Values);

        ProjectConversion conversion = new ProjectConversion(sourcePath, targetPath, fileContents, fileEncodings, globalNamespaces);
        conversion.SetProgress(progress);
        await conversion.ConvertAsync();
        if (AppCore.CancelRequested)
        {
            ReportCancelled(quiet);
            return;
        }

        int written = 0;
        HashSet<string> writtenPaths = new HashSet<string>(StringComparer.OrdinalIgnoreCase);
        foreach (OutputFile outputFile in conversion.OutputFiles)
        {
            if (Write(outputFile.Path, outputFile.Content, outputFile.Encoding))
            {
                written++;
            }
            writtenPaths.Add(outputFile.Path);
        }

        // The project conversion leaves the helper classes out of the files, so each one needed
        // is written beside them as a file of its own.
        if (conversion.OutputFiles.Count > 0)
        {
            foreach (HelperClassRegistry.HelperClassEntry helperClass in HelperClassRegistry.NeededHelperClasses)
            {
                string helperPath = Path.Combine(targetPath, helperClass.FileName);
                if (writtenPaths.Add(helperPath) && Write(helperPath, helperClass.OutputText, new UTF8Encoding(OutputFileSettings.WriteUtf8Bom)))
                {
                    written++;
                }
            }
        }

        if (written == 0)
        {
            if (!quiet)
            {
                Console.WriteLine("There are no conversion results to save at this time."); // to stdout stream
            }
            return;
        }

        ConversionHistory.Add("Folder", sourcePath, targetPath);
        if (!quiet)
        {
            Console.WriteLine(written + (written == 1 ? " file was" : " files were") + " written to " + targetPath + "."); // to stdout stream
        }
    }

    private static List<string> ListSourceFiles(string sourcePath, bool includeSubfolders)
    {
        List<string> files = new List<string>();
        EnumerationOptions options = new EnumerationOptions { RecurseSubdirectories = includeSubfolders, IgnoreInaccessible = true, AttributesToSkip = FileAttributes.Hidden | FileAttributes.System };
        foreach (string file in Directory.EnumerateFiles(sourcePath, "*", options))
        {
            if (InputFileChecks.IsSourceFile(file) && !InputFileChecks.IsBinaryFile(file))
            {
                files.Add(Path.GetFullPath(file));
            }
        }
        // A fixed order makes the output the same on every run.
        files.Sort(StringComparer.OrdinalIgnoreCase);
        return files;
    }

    private static bool IsHeader(string file)
    {
        return HeaderFileNames.IsHeaderExtension(Path.GetExtension(file).TrimStart('.'));
    }

    private static bool HasSourceOfSameName(string header, List<string> files)
    {
        string folder = Path.GetDirectoryName(header);
        string name = Path.GetFileNameWithoutExtension(header);
        foreach (string file in files)
        {
            if (!IsHeader(file) && string.Equals(Path.GetDirectoryName(file), folder, StringComparison.Ordinal) && string.Equals(Path.GetFileNameWithoutExtension(file), name, StringComparison.OrdinalIgnoreCase))
            {
                return true;
            }
        }
        return false;
    }

    private static bool Write(string path, string content, Encoding encoding)
    {
        try
        {
            TextFiles.Write(path, content, encoding);
            return true;
        }
        catch (Exception ex) when (ex is IOException || ex is UnauthorizedAccessException || ex is ArgumentException || ex is NotSupportedException)
        {
            Console.WriteLine("The file " + path + " could not be written: " + ex.Message); // to stdout stream
            return false;
        }
    }

    private static void ReportCancelled(bool quiet)
    {
        if (!quiet)
        {
            Console.WriteLine("The conversion was cancelled."); // to stdout stream
        }
    }

    /// <summary>
    /// Maps each type name declared directly inside a namespace (class, struct, union, enum,
    /// typedef or using alias) to that namespace in C++ form ("A::B"). Names declared in more
    /// than one namespace keep the first one found.
    /// </summary>
    internal static Dictionary<string, string> CollectGlobalNamespaces(IEnumerable<string> contents)
    {
        Dictionary<string, string> globalNamespaces = new Dictionary<string, string>(StringComparer.Ordinal);
        foreach (string content in contents)
        {
            List<string> tokens = new List<string>();
            foreach (Match match in _token.Matches(StripCommentsAndLiterals(content)))
            {
                tokens.Add(match.Value);
            }
            CollectFromTokens(tokens, globalNamespaces);
        }
        return globalNamespaces;
    }

    private static void CollectFromTokens(List<string> tokens, Dictionary<string, string> globalNamespaces)
    {
        // Each open brace records the namespace it opens, "" for a brace that is transparent
        // (extern "C") and null for any other block.
        List<string> scopes = new List<string>();
        string pendingNamespace = null;
        bool pendingTransparent = false;
        int statementStart = 0;
        for (int i = 0; i < tokens.Count; i++)
        {
            string token = tokens[i];
            if (token == "{")
            {
                scopes.Add(pendingNamespace ?? (pendingTransparent ? "" : null));
                pendingNamespace = null;
                pendingTransparent = false;
                statementStart = i + 1;
                continue;
            }
            if (token == "}")
            {
                if (scopes.Count > 0)
                {
                    scopes.RemoveAt(scopes.Count - 1);
                }
                statementStart = i + 1;
                continue;
            }
            if (token == ";")
            {
                if (IsNamespaceScope(scopes) && i > statementStart && tokens[statementStart] == "typedef" && IsIdentifier(tokens[i - 1]))
                {
                    Add(globalNamespaces, tokens[i - 1], scopes);
                }
                pendingNamespace = null;
                pendingTransparent = false;
                statementStart = i + 1;
                continue;
            }
            if (token == "namespace")
            {
                // namespace A { / namespace A::B { / namespace { (unnamed: no name to add)
                StringBuilder name = new StringBuilder();
                int j = i + 1;
                while (j < tokens.Count && (IsIdentifier(tokens[j]) || tokens[j] == "::"))
                {
                    name.Append(tokens[j]);
                    j++;
                }
                if (j < tokens.Count && tokens[j] == "{")
                {
                    pendingNamespace = name.ToString();
                    if (pendingNamespace.Length == 0)
                    {
                        pendingTransparent = true;
                        pendingNamespace = null;
                    }
                    i = j - 1;
                }
                continue;
            }
            if (token == "extern" && i + 2 < tokens.Count && tokens[i + 1] == "\"\"" && tokens[i + 2] == "{")
            {
                pendingTransparent = true;
                continue;
            }
            if (token == "template" && i + 1 < tokens.Count && tokens[i + 1] == "<")
            {
                // Template parameters ("class T") name no type of the namespace.
                int depth = 0;
                int j = i + 1;
                for (; j < tokens.Count; j++)
                {
                    if (tokens[j] == "<")
                    {
                        depth++;
                    }
                    else if (tokens[j] == ">" && --depth == 0)
                    {
                        break;
                    }
                }
                i = j;
                continue;
            }
            if (!IsNamespaceScope(scopes))
            {
                continue;
            }
            if ((token == "class" || token == "struct" || token == "union" || token == "enum") && i + 1 < tokens.Count)
            {
                int j = i + 1;
                if (token == "enum" && j < tokens.Count && (tokens[j] == "class" || tokens[j] == "struct"))
                {
                    j++;
                }
                if (j < tokens.Count && IsIdentifier(tokens[j]) && (j + 1 >= tokens.Count || tokens[j + 1] == "{" || tokens[j + 1] == ":" || tokens[j + 1] == ";" || tokens[j + 1] == "final"))
                {
                    Add(globalNamespaces, tokens[j], scopes);
                }
            }
            else if (token == "using" && i + 2 < tokens.Count && IsIdentifier(tokens[i + 1]) && tokens[i + 2] == "=")
            {
                Add(globalNamespaces, tokens[i + 1], scopes);
            }
        }
    }

    /// <summary>
    /// True inside at least one named namespace and no other kind of block.
    /// </summary>
    private static bool IsNamespaceScope(List<string> scopes)
    {
        bool named = false;
        foreach (string scope in scopes)
        {
            if (scope == null)
            {
                return false;
            }
            if (scope.Length > 0)
            {
                named = true;
            }
        }
        return named;
    }

    private static void Add(Dictionary<string, string> globalNamespaces, string name, List<string> scopes)
    {
        List<string> names = new List<string>();
        foreach (string scope in scopes)
        {
            if (!string.IsNullOrEmpty(scope))
            {
                names.Add(scope);
            }
        }
        if (!globalNamespaces.ContainsKey(name))
        {
            globalNamespaces.Add(name, string.Join("::", names));
        }
    }

    private static bool IsIdentifier(string token)
    {
        if (token.Length == 0 || !(char.IsLetter(token[0]) || token[0] == '_'))
        {
            return false;
        }
        switch (token)
        {
            case "class":
            case "struct":
            case "union":
            case "enum":
            case "namespace":
            case "typedef":
            case "using":
            case "template":
            case "final":
            case "public":
            case "private":
            case "protected":
                return false;
            default:
                return true;
        }
    }

    /// <summary>
    /// Blanks out comments, preprocessor lines and the text of string and character literals
    /// (a string becomes ""), so only code is scanned.
    /// </summary>
    private static string StripCommentsAndLiterals(string text)
    {
        StringBuilder result = new StringBuilder(text.Length);
        int i = 0;
        bool lineStart = true;
        while (i < text.Length)
        {
            char c = text[i];
            if (lineStart && c == '#')
            {
                // Skip the directive, with its continuation lines.
                while (i < text.Length && text[i] != '\n')
                {
                    if (text[i] == '\\' && i + 1 < text.Length && (text[i + 1] == '\n' || text[i + 1] == '\r'))
                    {
                        i++;
                        if (text[i] == '\r' && i + 1 < text.Length && text[i + 1] == '\n')
                        {
                            i++;
                        }
                    }
                    i++;
                }
                continue;
            }
            if (c == '/' && i + 1 < text.Length && text[i + 1] == '/')
            {
                while (i < text.Length && text[i] != '\n')
                {
                    i++;
                }
                continue;
            }
            if (c == '/' && i + 1 < text.Length && text[i + 1] == '*')
            {
                int end = text.IndexOf("*/", i + 2, StringComparison.Ordinal);
                i = end < 0 ? text.Length : end + 2;
                result.Append(' ');
                continue;
            }
            if (c == '"' || c == '\'')
            {
                int j = i + 1;
                while (j < text.Length && text[j] != c && text[j] != '\n')
                {
                    j += text[j] == '\\' ? 2 : 1;
                }
                result.Append(c == '"' ? " \"\" " : " ");
                i = Math.Min(j + 1, text.Length);
                lineStart = false;
                continue;
            }
            if (c == '\n')
            {
                lineStart = true;
            }
            else if (!char.IsWhiteSpace(c))
            {
                lineStart = false;
            }
            result.Append(c);
            i++;
        }
        return result.ToString();
    }

    /// <summary>
    /// Prints each pass at once on the calling thread; Progress&lt;T&gt; would post the reports to
    /// the thread pool, where they can come out of order.
    /// </summary>
    private sealed class PassProgress : IProgress<string>
    {
        private readonly bool _quiet;

        public PassProgress(bool quiet)
        {
            _quiet = quiet;
        }

        public void Report(string value)
        {
            if (!_quiet)
            {
                ConsoleCommon.SetPass(value);
            }
        }
    }
}
