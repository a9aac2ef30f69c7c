using System;
using System.Linq;
using System.Threading.Tasks;
using System.IO;

namespace CPlusToCSharpConsole
{
    internal class Program
    {
        static async Task Main(string[] args)
        {
            DiagnosticLog.Trace("+ Main method");
               
            // Initialize the console app:
            bool init = await ConsoleCommon.InitializeConsoleApp(args);
            if (!init)
            {
                return;
            }
                
            if (args.Length > 0)
            {
                await PerformCommandLineConversion(args);
            }
            else
            {
                Console.WriteLine("Called without arguments"); // to stdout stream
            }

            DiagnosticLog.Trace("- Main method");

            // Start the interactive loop if enabled with the options file or no arguments:
            if (Options.General.InteractiveConsole == true || args.Length == 0)
            {
                await ConsoleCommon.ConsoleLoop();
            }
        }

        public static async Task PerformCommandLineConversion(string[] args)
        {
            // Command line nuance - allow input from either an options file or from plain text args
            const int MIN_ARGS = 2;

            // Adjust if using an options file
            int count;
            // With an imported options file, its path is the last argument and is not counted.
            if (ConsoleCommon._importedOptions)
            {
                count = args.Length - 1;
            }
            else
            {
                count = args.Length;
            }

            // Nothing happens unless exactly a source and a target are given; an existing folder
            // as the source converts the whole tree, an existing file converts that file alone.
            if (count == MIN_ARGS)
            {
                if (Directory.Exists(args[0].Trim())) // expecting a source and a target path or file
                {
                    // Entire solution / project
                    string sourcePath = Path.GetFullPath(args[0].Trim());
                    string targetPath = Path.GetFullPath(args[1].Trim());

                    // Start the conversion
                    await FolderConversion.ConvertFolderAsync(sourcePath, targetPath, true, false);
                }
                else if (File.Exists(args[0].Trim()))
                {
                    // Only one input file 

                    string myOriginalFile = Path.GetFullPath(args[0].Trim());
                    string myFinalOutput = Path.GetFullPath(args[1].Trim());
                    string basePath = Path.GetDirectoryName(myOriginalFile);
                    RecentPaths.LastSourceFolder = basePath;
                    TextFiles.Read(myOriginalFile, out string sourceInput);
                    SingleFileConversion.ConversionResult result = await SingleFileConversion.ConvertAsync(sourceInput, Path.GetFileName(myOriginalFile), basePath);
                    // An empty result writes nothing and leaves any existing target file
                    // untouched.
                    if (result.OutputFileContent.Length > 0)
                    {
                        SingleFileConversion.SaveResult(myFinalOutput, result.OutputFileContent);
                        CPlusToCSharpLogic.ConversionHistory.Add("File", myOriginalFile, myFinalOutput);
                    }
                }
            }
        }
    }
}
