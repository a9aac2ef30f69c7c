using System.Collections.Generic;

/// <summary>
/// Project information for a single-file conversion: the input with its #include'd headers
/// embedded as the Header File Options choose, and whether those headers declare file-scope
/// globals.
/// </summary>
internal static class _g2655
{
	internal sealed class _g2656
	{
		/// <summary>
		/// The text to convert: the input with the embedded headers in place of their #include lines.
		/// </summary>
		public string _g2657 = "";

		/// <summary>
		/// True when an embedded header declares functions or variables at file scope, so the
		/// conversion starts with the Globals class in use.
		/// </summary>
		public bool _g2658;
	}

	private static readonly List<string> embeddedFiles = new List<string>();

	/// <summary>
	/// The headers embedded by the last _g2675 call, as full paths.
	/// </summary>
	internal static IReadOnlyList<string> EmbeddedFiles => embeddedFiles;

	internal static void _g3()
	{
		embeddedFiles.Clear();
	}

	/// <summary>
	/// Embeds the headers of input (fileName is the source's name, basePath its folder) and
	/// returns the result; on cancel the input comes back as it was.
	/// </summary>
	internal static _g2656 _g2675(string input, string fileName, string basePath)
	{
		embeddedFiles.Clear();
		_g2656 information = new _g2656();
		information._g2657 = HeaderEmbedding.Embed(input, fileName, basePath, embeddedFiles);
		if (AppCore.CancelRequested)
		{
			information._g2657 = input;
			return information;
		}

		foreach (string header in embeddedFiles)
		{
			if (AppCore.CancelRequested)
				break;
			_g2749._g2758(header, out string headerText);
			bool hasGlobals = false;
			MultiLineStatementLogic.JoinStatements(headerText, true, false, header, ref hasGlobals, null, null);
			if (hasGlobals)
			{
				information._g2658 = true;
				break;
			}
		}
		return information;
	}
}
