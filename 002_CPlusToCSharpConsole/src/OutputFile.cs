using System.Text;

/// <summary>
/// One converted file that is ready to be written: its text, the encoding to write it in (the
/// source's own, or UTF-8) and its full target path.
/// </summary>
internal sealed class OutputFile
{
    public string Content { get; }
    public Encoding Encoding { get; }
    public string Path { get; }

    public OutputFile(string content, Encoding encoding, string path)
    {
        Content = content;
        Encoding = encoding;
        Path = path;
    }
}
