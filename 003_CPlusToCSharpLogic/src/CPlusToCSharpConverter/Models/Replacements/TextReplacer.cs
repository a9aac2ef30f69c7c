using System;

// ReSharper disable All
namespace CPlusToCSharpConverter.Models.Replacements;

/// <summary>
/// A type that replaces a given piece of text in code being converted.
/// </summary>
public sealed class TextReplacer
{
	private readonly string _replacement, _searchText;

	/// <summary>
	/// Constructs an instance of the text replacement logic.
	/// </summary>
	/// <param name="replacement">The text to put in place of the searched text.</param>
	/// <param name="searchText">The text to search for.</param>
	public TextReplacer(string replacement, string searchText)
	{
		// The replacement comes first, before the search text.
		this._replacement = replacement;
		this._searchText = searchText;
	}

	/// <summary>
	/// Replaces every occurrence of the text specified in the constructor with the replacement text.
	/// </summary>
	///<param name="code">The conversion in progress.</param>
	public void Apply(ref string code)
	{
		// Ordinal, non-overlapping, left to right; inserted text is not searched again. A null or
		// empty search text throws here, and a null replacement removes each match.
		code = code.Replace(this._searchText, this._replacement);
	}
}
