/*
 * Runs the console program's start-up and its interactive prompt. InitializeConsoleApp sets up the
 * app core and the settings folder, runs the version checks and two gating checks, then hands on
 * to ContinueAfterLicenseCheck, which registers encodings, loads saved settings and, optionally,
 * an options file named by the last argument. A false result tells Main to stop. ConsoleLoop then
 * reads lines until end of input or "exit", answers the help and version commands, and passes
 * anything else, split into arguments, to Program.PerformCommandLineConversion. The
 * _importedOptions flag is the state shared between argument parsing and that conversion method.
 */
using System;
using System.Text;
using System.Collections.Generic;
using System.Threading.Tasks;
using System.Linq;

internal static class ConsoleCommon
{
    /// <summary>
    /// Set only when the last command-line argument names a .opt file; PerformCommandLineConversion
    /// then leaves that argument out of the count. The prompt clears it, since a typed conversion
    /// names no options file.
    /// </summary>
    public static bool _importedOptions { get; private set; } = false;

    /// <summary>
    /// Prints the progress report for the specified conversion 'pass':
    /// </summary>
    public static void SetPass(string pass)
    {
        Console.WriteLine(pass + "...");
    }

    /// <summary>
    /// Returns false when start-up must stop, and each false path prints its own message before
    /// returning. AppCore.Initialize runs ahead of every other step.
    /// </summary>
    public static async Task<bool> InitializeConsoleApp(string[] args)
    {
        DiagnosticLog.Trace("+ InitializeConsoleApp");

        AppCore.Initialize(AppKind.ConsoleApp);
        await StartupTasks.PrepareSettingsFolderAsync();

        // The skipped version is loaded before the update check. The "version" command later
        // compares LatestVersion with both CurrentVersion and SkippedVersion.
        await StartupTasks.LoadSkippedVersionAsync();
        await StartupTasks.CheckForUpdateAsync();

        _g2608.Copyright_LorriVik_g2621(out string licenseExpirationDate);
        // A non-empty string from the call above is printed in parentheses inside a message, and
        // start-up ends with false. An empty string lets start-up go on.
        if ((licenseExpirationDate).Length > 0)
        {
            Console.WriteLine(_g1290.Copyright_LorriVik_g1291() + " (" + licenseExpirationDate + "). " + _g1290._g1303() + ".");
            return false;
        }
        // This is a second gate: when this flag is set, a message is printed and start-up stops.
        if (ConversionState.Copyright_LorriVik_g36)
        {
            Console.WriteLine(_g1290._g1304());
            return false;
        }

        return ContinueAfterLicenseCheck(args);
    }

    /// <summary>
    /// The start-up steps that follow the licence check: encodings, settings and the options file
    /// named by the last argument (false, with a message, when it is refused or missing).
    /// </summary>
    internal static bool ContinueAfterLicenseCheck(string[] args)
    {
        // Registering CodePagesEncodingProvider makes the legacy code pages, such as 1252,
        // available to Encoding.GetEncoding on .NET Core, which otherwise supplies only a few
        // encodings.
        Encoding.RegisterProvider(CodePagesEncodingProvider.Instance);

        // Saved settings are loaded on every run, whether or not an options file follows.
        OptionsFile.LoadSettings();

        // Only the last argument may define an options file to use
        if (args.Length > 1)
        {
            // These checks run only with two or more arguments, so a lone argument is never taken
            // as an options file. The argument is lower-cased first, so ".DAT" and ".Opt" match
            // too. A .dat file ends start-up with a message instead of being loaded.
            if (TextEdit.EndsWithCode(args[args.Length - 1].ToLower(), ".dat"))
            {
                Console.WriteLine(@"Command line conversion now only accepts the options file ('.opt' extension). You can generate this from the UI version of the converter via the File menu."); // to stdout stream
                return false;
            }
            if (TextEdit.EndsWithCode(args[args.Length - 1].ToLower(), ".opt"))
            {
                // The flag is set before the load is tried, so it stays true even when the load
                // then fails.
                _importedOptions = true;

                // The path is trimmed and then resolved against the current directory.
                string optionsFilePath = System.IO.Path.GetFullPath(args[args.Length - 1].Trim());

                if (!OptionsFile.Load(optionsFilePath))
                {
                    Console.WriteLine("The file " + optionsFilePath + " was not found."); // to stdout stream
                    return false;
                }
            }
        }

        DiagnosticLog.Trace("- InitializeConsoleApp");

        return true;
    }

    public static async Task ConsoleLoop()
    {
        // If the flag were left set, a typed "src dst" would be counted as one argument by
        // PerformCommandLineConversion and nothing would be converted.
        _importedOptions = false;
        while (true)
        {
            Console.Write("> "); 
            string input = Console.ReadLine(); 

            // ReadLine returns null at end of input, for example when redirected stdin runs out,
            // and that ends the loop.
            if (input == null)
            {
                break;
            }

            // "h", "help", "v" and "version" are matched case-sensitively, unlike "exit", which is
            // lower-cased before it is compared.
            if (input == "h" || input == "help")
            {
                Console.WriteLine("Available commands:");
                Console.WriteLine("  version or v      Display version information");
                Console.WriteLine("  exit or Ctrl-C    Close the application");
                Console.WriteLine("  [args]            Perform a new conversion with the specified arguments - examples below");
                Console.WriteLine();
                
                // Each pair of newlines in the examples text becomes one before the split, so the
                // examples print without blank lines between them.
                string[] lines = LineText.SplitOutsideBrackets(OutputConstants.CommandLineExamples.Replace("\n\n", "\n"), '\n', false).ToArray();
                foreach (var line in lines) 
                {
                    Console.WriteLine(line); 
                }
            }
            else if (input == "v" || input == "version")
            {
                string latestVersion = StartupTasks.LatestVersion;
                string currentVersion = AppCore.CurrentVersion;

                // The latest version is shown only when it is known (non-empty), differs from the
                // running version and is not the skipped version.
                if (latestVersion.Length > 0 && latestVersion != currentVersion && latestVersion != StartupTasks.SkippedVersion)
                {
                    Console.WriteLine(currentVersion + " (latest version: " + latestVersion + ")");
                }
                else
                {
                    Console.WriteLine(AppCore.CurrentVersion);
                }
            }
            else if (input.ToLower() == "exit") 
            {
                break; 
            }
            else
            {
                // Split the input into arguments, supporting quoted strings
                string[] inputArgs = SplitArguments(input);
                // Any other input goes to conversion, including an empty line. An empty line gives
                // zero arguments, which does not match the required count of two, so nothing
                // happens.
                await CPlusToCSharpConsole.Program.PerformCommandLineConversion(inputArgs);
            }
        }
    }

    /// <summary>
    /// Splits on whitespace outside double quotes. The quote characters toggle quoting and are
    /// dropped. Example: "C:\My Src" out gives ["C:\My Src", "out"]. An empty pair "" adds nothing.
    /// An unclosed quote keeps the rest of the line as one argument, and there is no way to write a
    /// literal quote.
    /// </summary>
    private static string[] SplitArguments(string input)
    {
        List<string> args = new List<string>();
        StringBuilder sb = new StringBuilder();
        bool inQuotes = false;

        foreach (char c in input)
        {
            if (c == '\"')
            {
                inQuotes = !inQuotes;
            }
            else if (char.IsWhiteSpace(c) && !inQuotes)
            {
                // Because only a non-empty buffer is added, runs of whitespace never produce empty
                // arguments.
                if (sb.Length > 0)
                {
                    args.Add(sb.ToString());
                    sb.Clear();
                }
            }
            else
            {
                sb.Append(c);
            }
        }

        // This flushes the last argument, which has no separator after it.
        if (sb.Length > 0)
        {
            args.Add(sb.ToString());
        }

        return args.ToArray();
    }
}
