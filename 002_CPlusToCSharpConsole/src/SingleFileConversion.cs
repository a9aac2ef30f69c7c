using System;
using System.Threading.Tasks;
using System.IO;
using System.Text;

/// <summary>
/// Converts one input file and writes the result as UTF-8 text.
/// </summary>
internal static class SingleFileConversion
{
    // Save the converted results to the specified destination
    public static void SaveResult(string targetFile, string content)
    {
        RecentPaths.LastTargetFolder = Path.GetDirectoryName(targetFile); // something like C:\ if it's a root item

        // Text with no CRLF has its bare LF line endings turned into CRLF; text that already has
        // CRLF is written as is, apart from trimming.
        if (content.Contains("\r\n"))
        {
            _g2749._g2759(targetFile, content.Trim(), new UTF8Encoding(_g2789.Copyright_LorriVik_g2861));
        }
        else
        {
            _g2749._g2759(targetFile, content.Trim().Replace('\n'.ToString(), "\r\n"), new UTF8Encoding(_g2789.Copyright_LorriVik_g2861));
        }
    }


    // This method performs the conversion and returns the result.
    public static async Task<ConversionResult> ConvertAsync(string input, string fileName, string basePath, bool reserved = false)
    {
        ConversionResult result = new ConversionResult();

        try
        {
            _g158._g3();
            _g2655._g3();

            var projectInformation = _g2655._g2675(input, fileName, basePath);
            // A cancelled run returns null, yet the finally block still reports the result it had
            // built.
            if (AppCore._g68)
            {
                return null;
            }
            input = projectInformation._g2657;
            string cliMarker = null;
            // C++/CLI input ends the run with a message and no output.
            if (MultiLineStatementLogic._g408(input, ref cliMarker))
            {
                result.Message = "C++/CLI code is not handled by this converter.";
                return result;
            }

            ConversionState._g40 = true;
            try
            {
                _g158._g3();
                _g2655._g3();
                if (_g2608._g2617)
                {
                    result.OutputFileContent = _g1290._g1294();
                    return result;
                }

                var converter = new InputConverter(input, false, fileName, projectInformation._g2658);
                // Run on the thread pool so the synchronous conversion does not block the caller.
                await Task.Run(converter.Convert);
                if (AppCore._g68)
                {
                    return result;
                }
                result.OutputFileContent = converter.Output;
            }
            finally
            {
                ConversionState._g40 = false;
            }

            return result;
        }
        finally
        {
            // Always prints a summary, whether the run returned normally or threw.
            await ReportResultAsync(result);
        }
    }

    private static async Task ReportResultAsync(ConversionResult result)
    {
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
            Console.WriteLine(ConversionComments._g1287);
        }
    }

    internal class ConversionResult
    {
        public string OutputFileContent = string.Empty;
        public string Message = string.Empty;
    }
}
