/*
 * Converts one source text and saves or reports the result. ConvertAsync resets shared state,
 * gathers project information and turns away C++/CLI input. It then runs an InputConverter on a
 * worker thread and returns the output inside a ConversionResult. A finally block passes that
 * result to ReportResultAsync, which prints the outcome. SaveResult trims the content and writes
 * it as UTF-8 with CRLF line endings.
 */
using System;
using System.Threading.Tasks;
using System.IO;
using System.Text;

internal static class SingleFileConversion
{
    // Save the converted results to the specified destination
    public static void SaveResult(string targetFile, string content)
    {
        // The target folder is recorded before writing. For a file at a drive root this is the
        // root itself.
        RecentPaths.LastTargetFolder = Path.GetDirectoryName(targetFile); // something like C:\ if it's a root item

        // Text that already contains any CRLF is written as it is, so a mix of CRLF and bare LF
        // keeps its bare LFs. Otherwise each LF becomes CRLF: "a\nb" is written as "a\r\nb". Both
        // branches trim the text.
        if (content.Contains("\r\n"))
        {
            TextFiles.Write(targetFile, content.Trim(), new UTF8Encoding(OutputFileSettings.WriteUtf8Bom));
        }
        else
        {
            TextFiles.Write(targetFile, content.Trim().Replace('\n'.ToString(), "\r\n"), new UTF8Encoding(OutputFileSettings.WriteUtf8Bom));
        }
    }


    // This method performs the conversion and returns the result.
    public static async Task<ConversionResult> ConvertAsync(string input, string fileName, string basePath, bool reserved = false)
    {
        // The result is created first so the finally block has something to report on every path.
        ConversionResult result = new ConversionResult();

        try
        {
            SharedState.Reset();
            SingleFileProject.Reset();

            var projectInformation = SingleFileProject.GetProjectInformation(input, fileName, basePath);
            if (AppCore.CancelRequested)
            {
                return null;
            }
            input = projectInformation.TextToConvert;
            string cliMarker = null;
            // C++/CLI input returns at once with only a message and empty output, and no
            // conversion runs.
            if (MultiLineStatementLogic.IsCppCliCode(input, ref cliMarker))
            {
                result.Message = "C++/CLI code is not handled by this converter.";
                return result;
            }

            // IsMerging is true only around the conversion itself, and the inner finally clears
            // it.
            ConversionState.IsMerging = true;
            try
            {
                // State is reset a second time after GetProjectInformation, so the conversion
                // starts from freshly reset state rather than what the information step left.
                SharedState.Reset();
                SingleFileProject.Reset();
                // When this flag is set, the output is the text returned by the call below, and no
                // conversion runs.
                if (_g2608._g2617)
                {
                    result.OutputFileContent = _g1290._g1294();
                    return result;
                }

                var converter = new InputConverter(input, false, fileName, projectInformation.UseGlobalsClass);
                // Convert runs on a thread-pool thread, and Output is read only after that task
                // has finished.
                await Task.Run(converter.Convert);
                if (AppCore.CancelRequested)
                {
                    // After a cancel, OutputFileContent stays empty, which the report prints as no
                    // results.
                    return result;
                }
                result.OutputFileContent = converter.Output;
            }
            finally
            {
                ConversionState.IsMerging = false;
            }

            return result;
        }
        finally
        {
            await ReportResultAsync(result);
        }
    }

    private static async Task ReportResultAsync(ConversionResult result)
    {
        // The message, when there is one, prints first. Then either the no-results line or the
        // conversion summary follows, and whitespace-only output counts as no results.
        if (result.Message.Length > 0)
        {
            Console.WriteLine(result.Message); // to stdout stream
        }

        if (string.IsNullOrWhiteSpace(result.OutputFileContent))
        {
            Console.WriteLine("There are no conversion results to save at this time.");
        }
        else
        {
            Console.WriteLine(ConversionComments.Summary);
        }
    }

    /// <summary>
    /// Both fields start as empty strings, which the report checks rely on.
    /// </summary>
    internal class ConversionResult
    {
        public string OutputFileContent = string.Empty;
        public string Message = string.Empty;
    }
}
