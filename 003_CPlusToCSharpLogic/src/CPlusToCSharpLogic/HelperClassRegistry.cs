/*
 * Keeps one entry per helper class, recording the class name, output file name, source text and a
 * Needed flag. Conversion code marks entries as needed while it works. Output then either appends
 * every needed class to the converted text or returns the needed entries for separate files. Reset
 * clears the flags, and AppendNeededHelperClasses clears each flag as it emits a class.
 */
using System.Collections.Generic;

namespace CPlusToCSharpLogic;

public static class HelperClassRegistry
{
	/// <summary>
	/// Filled once by the static constructor; entries are mutated through their fields but never
	/// added or removed afterwards.
	/// </summary>
	private static readonly Dictionary<HelperClassType, HelperClassEntry> helperClasses;

	static HelperClassRegistry()
	{
		helperClasses = new Dictionary<HelperClassType, HelperClassEntry>();
		Initialize();
	}

	private static void Initialize()
	{
		helperClasses.Clear();
		helperClasses.Add(HelperClassType.ArrayHelper, new HelperClassEntry(HelperClasses.ArrayHelperClassName, "Contoso" + HelperClasses.ArrayHelperClassName + FileExtensions.CSharp, HelperClasses.ArrayHelperClassText));
		helperClasses.Add(HelperClassType.VectorHelper, new HelperClassEntry(HelperClasses.VectorHelperClassName, "Contoso" + HelperClasses.VectorHelperClassName + FileExtensions.CSharp, HelperClasses.VectorHelperText));
		helperClasses.Add(HelperClassType.RandomNumbersHelper, new HelperClassEntry(HelperClasses.RandomNumberClassName, "Contoso" + HelperClasses.RandomNumberClassName + FileExtensions.CSharp, HelperClasses.RandomNumberClassText));
		helperClasses.Add(HelperClassType.StringFunctionsHelper, new HelperClassEntry(HelperClasses.StringFunctionsClassName, "Contoso" + HelperClasses.StringFunctionsClassName + FileExtensions.CSharp, HelperClasses.StringFunctionsClassText));
		helperClasses.Add(HelperClassType.ConsoleInput, new HelperClassEntry(HelperClasses.ConsoleInputClassName, "Contoso" + HelperClasses.ConsoleInputClassName + FileExtensions.CSharp, HelperClasses.ConsoleInputClassText));
		helperClasses.Add(HelperClassType.GeneratedHelper, new HelperClassEntry(GeneratedHelper.ClassName, GeneratedHelper.FileName, ""));
	}

	/// <summary>
	/// A type missing from the dictionary is ignored rather than throwing.
	/// </summary>
	internal static void MarkNeeded(HelperClassType helperType)
	{
		if (helperClasses.ContainsKey(helperType))
		{
			helperClasses[helperType].MarkNeeded();
		}
	}

	/// <summary>
	/// Both aliases only set the Needed flag, exactly like MarkNeeded.
	/// </summary>
	internal static void Require(HelperClassType helperType) => MarkNeeded(helperType);
	internal static void MarkUsed(HelperClassType helperType) => MarkNeeded(helperType);

	internal static bool IsNeeded(HelperClassType helperType)
	{
		return helperClasses.ContainsKey(helperType) && helperClasses[helperType].Needed;
	}

	public static void Reset()
	{
		foreach (HelperClassType helperType in helperClasses.Keys)
		{
			helperClasses[helperType].Needed = false;
		}
	}


	/// <summary>
	/// Only field values of the entries change inside the loops, not the dictionary itself, so
	/// enumerating Keys while doing so does not throw.
	/// </summary>
	public static void AppendNeededHelperClasses(ref string text)
	{
		foreach (HelperClassType helperType in helperClasses.Keys)
		{
			if (helperClasses[helperType].Needed)
			{
				// OutputText is rebuilt on every call: a comment header naming the product, a
				// blank line, then the class source.
				helperClasses[helperType].OutputText = "\r\n\r\n" + Conversion.CommentsOut.Marker + " Helper class added by " + AppCore.CurrentProductName + ":";
				if (helperType == HelperClassType.GeneratedHelper)
				{
					HelperClassEntry entry = helperClasses[helperType];
					// The generated helper's text is read from GeneratedHelper.ClassCode at output
					// time, not from the text stored when the entry was created.
					entry.OutputText = entry.OutputText + "\r\n\r\n" + GeneratedHelper.ClassCode;
				}
				else
				{
					HelperClassEntry entry = helperClasses[helperType];
					entry.OutputText = entry.OutputText + "\r\n\r\n" + helperClasses[helperType].ClassText;
				}
				text = text + helperClasses[helperType].OutputText;
				// Clearing the flag means a second call appends nothing until the class is marked
				// again.
				helperClasses[helperType].Needed = false;
			}
		}
	}

	/// <summary>
	/// Unlike AppendNeededHelperClasses, this getter leaves the Needed flags set, and it overwrites
	/// each needed entry's OutputText with the bare class source ending in "\r\n".
	/// </summary>
	public static List<HelperClassEntry> NeededHelperClasses
	{
		get
		{
			List<HelperClassEntry> neededClasses = new List<HelperClassEntry>();
			foreach (HelperClassType helperType in helperClasses.Keys)
			{
				if (helperClasses[helperType].Needed)
				{
					if (helperType == HelperClassType.GeneratedHelper)
					{
						helperClasses[helperType].OutputText = GeneratedHelper.ClassCode;
					}
					else
					{
						helperClasses[helperType].OutputText = helperClasses[helperType].ClassText;
					}
					if (!helperClasses[helperType].OutputText.EndsWith("\r\n"))
					{
						helperClasses[helperType].OutputText += "\r\n";
					}
					neededClasses.Add(helperClasses[helperType]);
				}
			}
			return neededClasses;
		}
	}

	internal static bool AnyNeeded
	{
		get
		{
			foreach (HelperClassType helperType in helperClasses.Keys)
			{
				if (helperClasses[helperType].Needed)
				{
					return true;
				}
			}
			return false;
		}
	}

	/// <summary>
	/// One helper class's metadata, the flag the conversion sets, and the text last prepared for
	/// output.
	/// </summary>
	public sealed class HelperClassEntry
	{
		private readonly string className;
		public bool Needed;

		public string FileName
		{
			get;
		}

		public string ClassText
		{
			get;
		}

		public string OutputText = "";

		public HelperClassEntry(string className, string fileName, string classText)
		{
			this.className = className;
			FileName = fileName;
			// The stored texts end their lines with "\r" alone; the output uses "\r\n".
			ClassText = classText.ReplaceLineEndings("\r\n");
		}

		public void MarkNeeded()
		{
			Needed = true;
		}
	}
}
