/*
 * Checks that the first argument names a known dialog, and otherwise prints the usage text and
 * returns 2. For a known dialog it sets up Avalonia with a classic desktop lifetime and makes the
 * chosen dialog its main window. CreateDialog also returns, through an out parameter, a closure
 * that reads the dialog's outcome. Main runs that closure only after Start returns, so it sees the
 * state the dialog was left in.
 */
using System;
using System.Collections.Generic;
using System.IO;
using Avalonia;
using Avalonia.Controls;
using Avalonia.Controls.ApplicationLifetimes;

namespace Dorbevo.Example
{
    /// <summary>
    /// Starts Avalonia with the Dorbevo application and opens the dialog named on the command
    /// line; when it closes, prints how it ended.
    /// </summary>
    internal static class Program
    {
        /// <summary>
        /// Written to standard error, unchanged, whenever the dialog name is missing or unknown.
        /// </summary>
        private const string Usage =
            "usage: Dorbevo.Example <dialog> [argument]\n" +
            "  FileSelection [source folder]   files to include (default: the current folder)\n" +
            "  Headers                         header file options\n" +
            "  SystemHeaders                   system headers\n" +
            "  ItemName                        the new-item name prompt\n" +
            "  Help [text]                     the help window\n" +
            "Settings are read from and saved to the Dorbevo settings file (folder: $DORBEVO_SETTINGS_DIR when set).";

        [STAThread]
        public static int Main(string[] args)
        {
            // IsKnownDialog and CreateDialog must list the same names. CreateDialog sends every
            // name it does not match to its Help case, so only this check keeps an unknown name
            // from opening the help window.
            if (args.Length == 0 || !IsKnownDialog(args[0]))
            {
                Console.Error.WriteLine(Usage);
                return 2;
            }

            // With OnMainWindowClose, closing the dialog ends Start, which is what lets the report
            // run afterwards.
            ClassicDesktopStyleApplicationLifetime lifetime = new ClassicDesktopStyleApplicationLifetime
            {
                Args = args,
                ShutdownMode = ShutdownMode.OnMainWindowClose
            };
            // The application is set up on the lifetime before CreateDialog builds any window,
            // since Avalonia controls need the application to exist first.
            BuildAvaloniaApp().SetupWithLifetime(lifetime);

            Action report;
            lifetime.MainWindow = CreateDialog(args, out report);
            int exitCode = lifetime.Start(args);
            // Runs after the window has closed, so the omitted-items list and DialogResult are
            // read in their final state.
            report();
            return exitCode;
        }

        /// <summary>
        /// Also used by the Avalonia designer.
        /// </summary>
        public static AppBuilder BuildAvaloniaApp()
        {
            // Picks the platform backend at run time and sends Avalonia's log output to Trace.
            return AppBuilder.Configure<App>().UsePlatformDetect().LogToTrace();
        }

        private static bool IsKnownDialog(string name)
        {
            // Compared in lower case, so "Headers" and "HEADERS" both pass.
            switch (name.ToLowerInvariant())
            {
                case "fileselection":
                case "headers":
                case "systemheaders":
                case "itemname":
                case "help":
                    return true;
                default:
                    return false;
            }
        }

        private static Window CreateDialog(string[] args, out Action report)
        {
            // The optional second argument, or an empty string when absent; the FileSelection and
            // Help cases replace an empty one with their own default.
            string argument = args.Length > 1 ? args[1] : "";
            switch (args[0].ToLowerInvariant())
            {
                case "fileselection":
                    {
                        string sourcePath = Path.GetFullPath(argument.Length > 0 ? argument : Directory.GetCurrentDirectory());
                        // Starts empty. The same list object is given to the dialog and later
                        // printed by report, so whatever the dialog leaves in it shows as Omitted
                        // lines.
                        List<string> itemsToOmit = new List<string>();
                        winCPlusSourceFileSelection dialog = new winCPlusSourceFileSelection(sourcePath, itemsToOmit);
                        report = () =>
                        {
                            Console.WriteLine("Continue: " + dialog.ContinueConversion);
                            foreach (string item in itemsToOmit)
                                Console.WriteLine("Omitted: " + item);
                        };
                        return dialog;
                    }
                case "headers":
                    {
                        winCPlusSourceHeaders dialog = new winCPlusSourceHeaders();
                        report = () => Console.WriteLine("Result: " + dialog.DialogResult);
                        return dialog;
                    }
                case "systemheaders":
                    {
                        winCPlusSourceSystemHeaders dialog = new winCPlusSourceSystemHeaders();
                        report = () => Console.WriteLine("Result: " + dialog.DialogResult);
                        return dialog;
                    }
                case "itemname":
                    {
                        // The dialog gets a new list copied from the saved additional headers, so
                        // changes to its list do not touch the settings collection itself.
                        winItemName dialog = new winItemName("Add System Header", "System header", new List<string>(SystemHeaderSettings.AdditionalSystemHeaders), false);
                        report = () => Console.WriteLine("Result: " + dialog.DialogResult + (dialog.DialogResult == PromptResult.OK ? ", item: " + dialog.NewItem : ""));
                        return dialog;
                    }
                default:
                    {
                        // Reached only for "help": the argument, when given, becomes the window
                        // text.
                        string text = argument.Length > 0 ? argument : AppCore.CurrentProductName + " dialogs example.\n\n• Each dialog of the desktop version can be opened from the command line.";
                        winHelp dialog = new winHelp(AppCore.CurrentProductName, text);
                        report = () => Console.WriteLine("Closed");
                        return dialog;
                    }
            }
        }
    }
}
