/*
 * Turns a set of already-read source files into in-memory output files for a folder conversion.
 * ConvertAsync walks _fileContents and sends each file through the same join, macro, information,
 * main and final passes used for a single input. For each non-blank result it records an
 * OutputFile with a target path and the source's encoding. After the loop it may add a combined
 * ConversionGlobals file, a DefineConstants file, and one file per type listed by
 * CodeFixMethods.MethodImplementationNotFoundKeys. partialClassNames and outputFilePaths are
 * shared across every file in one run. SetProgress must be called first, because ConvertAsync
 * reports through the progress object with no null check.
 */
using System;
using System.Collections.Generic;
using System.Text;
using System.Threading.Tasks;
using System.IO;

internal sealed class ProjectConversion
{
    /// <summary>
    /// The two roots map each source path to its target path, and the target root also holds the
    /// extra generated files.
    /// </summary>
    private readonly string _sourceRootPath;
    private readonly string _targetRootPath;
    
    // File to its input content:
    private readonly Dictionary<string, string> _fileContents;

    // File to its encoding (only if the encoding is not UTF-8):
    private readonly Dictionary<string, Encoding> _fileEncodings;

    /// <summary>
    /// Passed to GetFileUsings to work out the usings each file needs.
    /// </summary>
    private readonly Dictionary<string, string> _globalNamespaces;

    /// <summary>
    /// Filled by ConvertAsync. Nothing in this class writes these files to disk.
    /// </summary>
    public List<OutputFile> OutputFiles { get; } = new List<OutputFile>();

    private IProgress<string> _progress = null;
    public ProjectConversion(string sourceRootPath, string targetRootPath, Dictionary<string, string> fileContents, Dictionary<string, Encoding> fileEncodings, Dictionary<string, string> globalNamespaces)
    {
        _sourceRootPath = sourceRootPath;
        _targetRootPath = targetRootPath;
        _fileContents = fileContents;
        _fileEncodings = fileEncodings;
        _globalNamespaces = globalNamespaces;
    }

    public void SetProgress(IProgress<string> progress)
    {
        _progress = progress;
    }

    public async Task ConvertAsync()
    {
        ConversionState.IsConverting = true;
        
        // The helper-class registry is reset once per project, while SharedState is reset per file
        // inside the loop.
        HelperClassRegistry.Reset();
        
        // Kept for the whole run, so partial class names met in one file are known when later
        // files reach MainPass and FinalPass.
        HashSet<string> partialClassNames = new HashSet<string>();
        // Grows with each path handed out, so a later source with the same base name gets the
        // doubled-extension name, for example Foo.h.cs.
        List<string> outputFilePaths = new List<string>();
        
        _progress.Report("Second pass");

        try
        {
            // Each pass checks AppCore.CancelRequested and returns at once, so a cancelled run keeps only the
            // outputs gathered so far.
            foreach (string sourceFile in _fileContents.Keys) // iterate the dictionary keys that are the complete file paths
            {
                if (AppCore.CancelRequested)
                {
                    return;
                }

                // A short await on each file gives other work waiting on the caller's context a
                // chance to run during a long loop.
                await Task.Delay(5);
                
                // CurrentFile names the file being converted and is set back to null in finally.
                ConversionState.CurrentFile = sourceFile;
                SharedState.ResetForNewFile();
                
                string sourceFileName = Path.GetFileName(sourceFile);

                string inputContent = _fileContents[sourceFile];
                
                // need the usings for this particular file
                string fileOnlyUsings = MultiLineStatementLogic.GetFileUsings(inputContent, _globalNamespaces);

                // The usings are prepended only when this file needs some, wrapped between start
                // and end markers built from Comments.SourceLineComment.
                if (fileOnlyUsings.Length > 0)
                {
                    inputContent = Comments.SourceLineComment + "Dorbevo Process Only Start\r\n" + fileOnlyUsings + "\r\n" + Comments.SourceLineComment + "Dorbevo Process Only End\r\n" + inputContent;
                }

                // Starts false for each file. JoinStatements may set it, and the result reaches
                // the PreferStringView pass and MainPass.
                bool useGlobalsClass = false;
                // New per file, so include-guard and conditional-macro tracking never leaks from one
                // file into the next.
                MixedRealResults includeGuards = new MixedRealResults();
                MixedRealContext conditionalMacros = new MixedRealContext();

                string modifiedInput = MultiLineStatementLogic.JoinStatements(inputContent, false, false, sourceFileName, ref useGlobalsClass, includeGuards, conditionalMacros);
                if (AppCore.CancelRequested)
                {
                    return;
                }
                modifiedInput = MultiLineStatementLogic.ProcessMacros(modifiedInput, sourceFileName);
                if (AppCore.CancelRequested)
                {
                    return;
                }
                AcquireSourceInfo.AcquireSourceInfoPass(modifiedInput, ConversionPass.OptimizeCode, false, false, sourceFileName);
                if (AppCore.CancelRequested)
                {
                    return;
                }
                AcquireSourceInfo.AcquireSourceInfoPass(modifiedInput, ConversionPass.PreferChar, false, false, sourceFileName);
                if (AppCore.CancelRequested)
                {
                    return;
                }
                AcquireSourceInfo.AcquireSourceInfoPass(modifiedInput, ConversionPass.PreferStringView, false, useGlobalsClass, sourceFileName);
                if (AppCore.CancelRequested)
                {
                    return;
                }
                AcquireSourceInfo.AcquireSourceInfoPass(modifiedInput, ConversionPass.VbUpgradeComments, false, false, sourceFileName);
                if (AppCore.CancelRequested)
                {
                    return;
                }
                AcquireSourceInfo.AcquireSourceInfoPass(modifiedInput, ConversionPass.AddDorbevoCommentToCodeLines, false, false, sourceFileName);
                if (AppCore.CancelRequested)
                {
                    return;
                }
                modifiedInput = MainPass.Execute(modifiedInput, false, false, false, useGlobalsClass, sourceFileName, partialClassNames, includeGuards, conditionalMacros);
                if (AppCore.CancelRequested)
                {
                    return;
                }

                // When files are written separately, this file's global class text is appended to
                // it and the global state is cleared. In one-file mode the text keeps building up
                // for the combined file after the loop.
                if (!Options.OutputOptions.OutputOnlyOneFile)
                {
                    modifiedInput = modifiedInput + "\r\n\r\n" + GlobalClassConversion.AddClasslessGlobalClassesToCode();
                    GlobalClassConversion.ClearState();
                }

                // Leading newlines are trimmed. A blank result adds no output file and claims no
                // path.
                modifiedInput = FinalPass.Execute(modifiedInput, partialClassNames, sourceFileName, false).TrimStart('\n', '\r');
                
                if (!string.IsNullOrWhiteSpace(modifiedInput))
                {
                    // The path is worked out only for emitted files, so duplicate-name handling
                    // sees only paths that are really used.
                    string outputFilePath = OutputPaths.GetOutputFilePath(sourceFile, _sourceRootPath, _targetRootPath, outputFilePaths);
                    outputFilePaths.Add(outputFilePath);
                    
                    OutputFiles.Add(new OutputFile(modifiedInput, GetFileEncoding(_fileEncodings, sourceFile), outputFilePath));
                }
            }
            
            // Reached only when the loop completes; after a cancel the caller's dictionary keeps
            // its contents. Otherwise the caller's dictionary is emptied.
            _fileContents.Clear(); // release memory during long task
            
            // Each global class goes through FinalPass on its own, with no partial class names,
            // and the joined result becomes ConversionGlobals in the target root.
            if (Options.OutputOptions.OutputOnlyOneFile && GlobalClassConversion.ContainsClasslessClassScopeDeclarations == true)
            {
                string updatedGlobalDefinitions = "";
                foreach (string globalDefinition in GlobalClassConversion.GlobalClassNamespaceKeys)
                {
                    string updatedDefinition = GlobalClassConversion.GetClasslessGlobalClass(globalDefinition, false);
                    updatedDefinition = FinalPass.Execute(updatedDefinition, null, "ConversionGlobals", false).TrimStart('\n', '\r');

                    if (updatedGlobalDefinitions.Length > 0)
                    {
                        updatedGlobalDefinitions += "\r\n\r\n";
                    }
                    updatedGlobalDefinitions += updatedDefinition;
                }
                StringBuilder sbGlobalUsings = GlobalClassConversion.AddGlobalClassReferences(updatedGlobalDefinitions);

                string globalFilePath = "ConversionGlobals" + Target.TargetFileExtension;
                globalFilePath = _targetRootPath + Path.DirectorySeparatorChar + globalFilePath;
                OutputFiles.Add(new OutputFile(sbGlobalUsings.ToString(), new UTF8Encoding(OutputFileSettings.WriteUtf8Bom), globalFilePath));
            }

            // A DefineConstants file in the target root is added only when the store holds text.
            string definitions = DefineConstantsStore.ClassText;
            if (definitions.Length > 0)
            {
                definitions = FinalPass.Execute(definitions, null, "DefineConstants", false).TrimStart('\n', '\r');

                // Add the new file to the output files collection:
                string definitionsFilePath = "DefineConstants" + Target.TargetFileExtension;
                definitionsFilePath = _targetRootPath + Path.DirectorySeparatorChar + definitionsFilePath;

                OutputFiles.Add(new OutputFile(definitions, new UTF8Encoding(OutputFileSettings.WriteUtf8Bom), definitionsFilePath));
            }

            foreach (string globalTypeName in CodeFixMethods.MethodImplementationNotFoundKeys)
            {
                if (AppCore.CancelRequested)
                {
                    return;
                }

                // Generate an output file for each global type:
                int sepIndex = globalTypeName.LastIndexOf('.');
                string globalClassName;
                string globalNamespaceName;
                string namespaceDefinition = "";
                string indent = "";
                if (sepIndex > -1)
                {
                    globalClassName = globalTypeName.Substring(sepIndex + 1);
                    globalNamespaceName = globalTypeName.Substring(0, sepIndex);
                    namespaceDefinition += "namespace " + globalNamespaceName;
                    namespaceDefinition += "\r\n{";
                    indent += OutputConstants.Indent;
                    namespaceDefinition += "\r\n";
                }
                else
                {
                    globalClassName = globalTypeName;
                    globalNamespaceName = "";
                }
                namespaceDefinition += "\r\n" + indent + "public class " + globalClassName;
                namespaceDefinition += "\r\n" + indent + "{";
                // GetMethodMismatches appends the members into the class text through the ref
                // parameter, using the current indent.
                CodeFixMethods.GetMethodMismatches(ref namespaceDefinition, globalTypeName, indent);
                namespaceDefinition += "\r\n" + indent + "}";
                if (globalNamespaceName.Length > 0)
                {
                    namespaceDefinition += "\r\n}";
                }

                namespaceDefinition = FinalPass.Execute(namespaceDefinition, partialClassNames, "", false).TrimStart('\n', '\r');

                // Add the new file to the output files collection:
                string globalFilePath = OutputPaths.GetOutputFilePath(_sourceRootPath + Path.DirectorySeparatorChar + globalTypeName + Target.TargetFileExtension, _sourceRootPath, _targetRootPath, outputFilePaths);
                outputFilePaths.Add(globalFilePath);

                OutputFiles.Add(new OutputFile(namespaceDefinition, new UTF8Encoding(OutputFileSettings.WriteUtf8Bom), globalFilePath));
            }
            // Reached only when every type file was built, since a cancel inside the loop returns
            // before this line.
            CodeFixMethods.ClearState();
        }
        finally
        {
            ConversionState.IsConverting = false;
            ConversionState.CurrentFile = null;
        }
    }

    /// <summary>
    /// Files with no recorded encoding get UTF-8, with or without a BOM as
    /// OutputFileSettings.WriteUtf8Bom says.
    /// </summary>
    private static Encoding GetFileEncoding(Dictionary<string, Encoding> fileEncodings, string sourceFile)
    {
        if (!fileEncodings.TryGetValue(sourceFile, out Encoding value))
        {
            return new UTF8Encoding(OutputFileSettings.WriteUtf8Bom);
        }
        return value;
    }
}
