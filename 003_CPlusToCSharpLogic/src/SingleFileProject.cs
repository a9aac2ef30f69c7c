using System.Collections.Generic;

/// <summary>
/// Project information for a single-file conversion: the input with its #include'd headers
/// embedded as the Header File Options choose, and whether those headers declare file-scope
/// globals.
/// </summary>
internal static class SingleFileProject
{
	internal sealed class ProjectInformation
	{
		/// <summary>
		/// The text to convert: the input with the embedded headers in place of their #include lines.
		/// </summary>
		public string TextToConvert = "";

		/// <summary>
		/// True when an embedded header declares functions or variables at file scope, so the
		/// conversion starts with the Globals class in use.
		/// </summary>
		public bool UseGlobalsClass;
	}

	private static readonly List<string> embeddedFiles = new List<string>();

	/// <summary>
	/// The headers embedded by the last GetProjectInformation call, as full paths.
	/// </summary>
	internal static IReadOnlyList<string> EmbeddedFiles => embeddedFiles;

	internal static void Reset()
	{
		embeddedFiles.Clear();
	}

	/// <summary>
	/// Embeds the headers of input (fileName is the source's name, basePath its folder) and
	/// returns the result; on cancel the input comes back as it was.
	/// </summary>
	internal static ProjectInformation GetProjectInformation(string input, string fileName, string basePath)
	{
		embeddedFiles.Clear();
		ProjectInformation information = new ProjectInformation();
		information.TextToConvert = HeaderEmbedding.Embed(input, fileName, basePath, embeddedFiles);
		if (AppCore.CancelRequested)
		{
			information.TextToConvert = input;
			return information;
		}

		foreach (string header in embeddedFiles)
		{
			if (AppCore.CancelRequested)
				break;
			TextFiles.Read(header, out string headerText);
			bool hasGlobals = false;
			MultiLineStatementLogic.JoinStatements(headerText, true, false, header, ref hasGlobals, null, null);
			if (hasGlobals)
			{
				information.UseGlobalsClass = true;
				break;
			}
		}
		return information;
	}
}
