/*
 * Path helpers for folder conversion. GetOutputFilePath maps a source file under the source root
 * to a path under the target root with the target extension. It uses the list of paths already
 * produced to keep two sources off one name, and callers add each returned path to that list.
 * GetAbstractedIncludes, when either include option is on, scans the input files' #include
 * directives. It collects upper-cased names of includes whose split name equals the name of the
 * file that includes them. RemoveFilePaths drops the given entries from a list.
 */
using System.IO;
using System.Collections.Generic;

internal static class OutputPaths
{
    // Returns a concatenated path that doesn't duplicate any common prefixes (while the modified source path is only relative after the root project path):
    public static string GetOutputFilePath(string sourcePath, string sourceRootPath, string targetRootPath, List<string> existingPaths)
    {
        // The source root in the path is replaced by the target root, and the part below the root
        // is kept. Example: root C:\src, target D:\out, C:\src\a\Foo.h gives D:\out\a\Foo.h.
        string modifiedSourcePath = LineText.ReplaceText(sourcePath, sourceRootPath, targetRootPath, false, true);

        // Handle duplicate filenames due to .h extension noise
        int extensionIndex = modifiedSourcePath.LastIndexOf('.');
        // With no dot anywhere in the path, it is returned without the target extension.
        if (extensionIndex > -1)
        {
            string pathCs = modifiedSourcePath.Substring(0, extensionIndex) + Target.TargetFileExtension;
            // The check is a plain List.Contains, so paths that differ only in letter case count
            // as different. Example: if Foo.cpp was handled first and got D:\out\Foo.cs, a later
            // Foo.h finds that path taken and becomes Foo.h.cs.
            if (existingPaths.Contains(pathCs))
            {
                modifiedSourcePath += Target.TargetFileExtension; // e.g. 'MyDuplicateNamedClass.h.cs'
            }
            else
            {
                modifiedSourcePath = pathCs; // without any noise for the ".h" portion, so that the filename is 'MyClass.cs'
            }
        }

        return modifiedSourcePath;
    }

    /// <summary>
    /// Returns null, not an empty list, when a cancel is seen mid-scan. The list can hold the same
    /// name more than once, one entry per matching directive.
    /// </summary>
    public static List<string> GetAbstractedIncludes(List<string> inputFiles)
    {
        List<string> abstractedIncludes = new List<string>(); // keep track of any abstracted includes         

        if (Options.Current.IncludeAllNonSystemHeaderFiles == true || Options.Current.IncludeAllNonSystemHeaderFilesInQuotes == true)
        {
            for (int index = 0; index < inputFiles.Count; index++)
            {
                string sInputFile = inputFiles[index];

                if (!InputFileChecks.IsBinaryFile(sInputFile)) // will not load binary data
                {
                    // Read the file contents:
                    string FileContent;
                    TextFiles.Read(sInputFile, out FileContent);
                    int idx = -1;
                    // Each search starts one character past the previous match, so every directive
                    // in the file is visited once.
                    while ((idx = LineText.IndexOfWord(FileContent, "#include", idx + 1, true)) > -1)
                    {
                        if (AppCore.CancelRequested)
                        {
                            return null;
                        }

                        // test points just past "#include". The first non-space character after it
                        // picks the form: '<', '"', or anything else, which is skipped.
                        int test = idx + "#include".Length;
                        string includeText;
                        char testChar = LineText.NextNonSpaceChar(FileContent, test);
                        if (testChar == '<')
                        {
                            // Skip the include with <>'s if they aren't to be abstracted:
                            if (Options.Current.IncludeAllNonSystemHeaderFilesInQuotes == true)
                            {
                                continue;
                            }

                            int lt = FileContent.IndexOf('<', test);
                            int gt = FileContent.IndexOf('>', lt + 1);
                            // A directive with no closing bracket is skipped, and the search moves
                            // on.
                            if (gt == -1)
                            {
                                continue;
                            }

                            // The name between the brackets is trimmed. For example, #include <
                            // foo.h > gives "foo.h".
                            includeText = FileContent.Substring(lt + 1, gt - lt - 1).Trim();
                        }
                        else if (testChar == '"')
                        {
                            int quote = FileContent.IndexOf('"', test);
                            int endquote = FileContent.IndexOf('"', quote + 1);
                            if (endquote == -1)
                            {
                                continue;
                            }

                            includeText = FileContent.Substring(quote + 1, endquote - quote - 1).Trim();
                        }
                        else
                        {
                            continue;
                        }

                        // Only names containing a dot go on; a name such as "vector" is dropped.
                        if (includeText.IndexOf('.') > -1)
                        {
                            // Split the include text into the namespace and class:
                            string testNamespace, testClass;
                            InputFileChecks.SplitFileName(includeText, out testNamespace, out testClass);

                            FileInfo fi = new FileInfo(sInputFile);
                            string filenameonly;

                            // The including file's name loses its last extension and is compared
                            // case-insensitively with the namespace part from SplitFileName. If
                            // SplitFileName gives "foo" for "foo.h", then Foo.cpp including it
                            // adds "FOO".
                            int extensionIndex = fi.Name.LastIndexOf('.');
                            if (extensionIndex > -1)
                            {
                                filenameonly = fi.Name.Substring(0, extensionIndex);
                                if (TextEdit.EqualsIgnoreCase(filenameonly, testNamespace))
                                {
                                    abstractedIncludes.Add(testNamespace.ToUpper());
                                }
                            }
                        }
                    }
                }
            }
        }


        return abstractedIncludes;
    }

    /// <summary>
    /// List.Remove drops only the first match, so a path listed twice in filePaths keeps one copy
    /// after a single removal.
    /// </summary>
    public static void RemoveFilePaths(List<string> filePaths, IReadOnlyList<string> pathsToRemove)
    {
        foreach (string filePath in pathsToRemove)
        {
            if (filePaths.Contains(filePath))
            {
                filePaths.Remove(filePath);
            }
        }
    }
}
