using System.Collections.Generic;
using System.Text;

/// <summary>
/// The C# spelling of C++ type names.
/// </summary>
internal static class TypeConversionHelpers
{
	/// <summary>
	/// Converts the type text that starts at position (-1: the whole text): built-in names become
	/// C# keywords, STL containers their collections, "::" becomes '.', and "std::" is dropped.
	/// Template arguments are converted the same way; pointer, reference and array marks stay.
	/// </summary>
	public static string ConvertType(string cppType, int position)
	{
		if (string.IsNullOrWhiteSpace(cppType))
			return "";
		string text = position > 0 && position < cppType.Length ? cppType.Substring(position) : cppType;
		text = text.Trim();

		// The marks after the type are kept as they are.
		int suffixStart = text.Length;
		int depth = 0;
		for (int i = 0; i < text.Length; i++)
		{
			char c = text[i];
			if (c == '<')
				depth++;
			else if (c == '>')
				depth--;
			else if (depth == 0 && (c == '*' || c == '&' || c == '['))
			{
				suffixStart = i;
				break;
			}
		}
		string typeText = text.Substring(0, suffixStart).Trim();
		string suffix = text.Substring(suffixStart).Replace(" ", "");

		PrimitiveType primitiveType = TypeInference.ParseTypeName(typeText);
		if (primitiveType != PrimitiveType.None)
			return TypeInference.ToCSharpName(primitiveType) + suffix;

		string baseName = typeText;
		string arguments = "";
		int open = typeText.IndexOf('<');
		if (open > -1)
		{
			baseName = typeText.Substring(0, open).Trim();
			arguments = TypeArguments.ExtractTypeArguments(typeText);
		}
		foreach (string qualifier in new[] { "const ", "volatile ", "typename ", "struct ", "class ", "enum " })
			if (baseName.StartsWith(qualifier))
				baseName = baseName.Substring(qualifier.Length).Trim();
		baseName = (CollectionTypes.SystemTypeName(baseName) ?? baseName).Replace("::", ".");
		if (baseName.StartsWith("std."))
			baseName = baseName.Substring(4);

		StlContainerKind kind = CollectionTypes.GetCollectionKind(baseName);
		if (kind != StlContainerKind.None && open > -1)
			baseName = CollectionTypes.CSharpName(kind);

		if (open == -1)
			return baseName + suffix;

		StringBuilder converted = new StringBuilder(baseName).Append('<');
		List<string> argumentList = GenericArgumentHelpers.SplitArguments(arguments);
		for (int i = 0; i < argumentList.Count; i++)
		{
			if (i > 0)
				converted.Append(", ");
			converted.Append(ConvertType(argumentList[i], -1));
		}
		return converted.Append('>').Append(suffix).ToString();
	}
}
