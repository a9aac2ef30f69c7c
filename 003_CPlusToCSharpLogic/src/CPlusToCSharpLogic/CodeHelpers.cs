/*
 * Static text helpers used during conversion: measuring runs of double quotes, dropping the
 * repeated type name after an assignment's new, recognizing access modifiers, and producing
 * default-value literals. The string overload of GetDefaultValue tries the PrimitiveType overload
 * first, then known enums, then pointer or reference types. Several results depend on the Target
 * language flags.
 */
using System;
using System.Collections.Generic;

namespace CPlusToCSharpLogic;

internal static class CodeHelpers
{
    public static int GetLongestQuoteRun(string text)
    {
		int longestConsecutiveQuotes = 0;

		int i = -1;
		// Each pass counts one run of quotes and advances i to the run's last quote, so the next
		// search starts after the run; for a""b" the runs are 2 and 1 and the result is 2, and
		// text with no quotes gives 0.
		while ((i = text.IndexOf('"', i + 1)) > -1)
		{
			int tempCount = 1;
			for (int j = i + 1; j < text.Length; j++)
			{
				if (text[j] != '"')
					break;

				i++;
				tempCount++;
			}

			if (tempCount > longestConsecutiveQuotes)
				longestConsecutiveQuotes = tempCount;
		}

		return longestConsecutiveQuotes;
    }

    public static void UseTargetTypedNew(ref string line)
    {
		if (Options.ConversionOptions.UseTargetTypedNew)
		{
			int assignmentNewPos = LineText.IndexOfWord(line, "new", 0, true);

			// Only an assignment qualifies: the nearest non-space character before new must be
			// '='. The text between new and '(' is taken as the type and is cut out when
			// TextEdit.IndexOfText places it before new, so Foo x = new Foo(1); becomes Foo x =
			// new(1);.
			if (assignmentNewPos > 0 && LineText.PreviousNonSpaceChar(line, assignmentNewPos - 1) == '=')
			{
				int bracketPos = line.IndexOf('(', assignmentNewPos);

				if (bracketPos > -1)
				{
					int nameEnds = assignmentNewPos + "new".Length;

					string potentialTypeName = line.Substring(nameEnds, bracketPos - nameEnds).Trim();

					if (TextEdit.IndexOfText(line, potentialTypeName) < assignmentNewPos)
						line = line.Remove(nameEnds, bracketPos - nameEnds);
				}
			}
		}
    }

    public static bool StartsWithAccessModifier(string line)
    {
        string input = line.TrimStart();

		return TextEdit.StartsWithCode(input, "private ") || TextEdit.StartsWithCode(input, "public ") || TextEdit.StartsWithCode(input, "protected ") || TextEdit.StartsWithCode(input, "internal ");
    }

    public static bool IsAccessModifier(string word)
    {
        // 'private protected' is accepted only when Target.UsesVisualBasicDefaults is set; both
        // word orders of protected internal are always accepted.
        return word == "public" || word == "private" || word == "internal" || word == "protected" ||
            (Target.UsesVisualBasicDefaults && word == "private protected") || word == "protected internal" || word == "internal protected";
    }

    public static string GetDefaultValue(PrimitiveType typeCode)
    {
		// Integral types are handled before the switch, so they all give "0"; types with no case
		// below give null.
		if (TypeInference.IsIntegral(typeCode))
			return "0";

		switch (typeCode)
		{
			case PrimitiveType.String:
				return "null";
			case PrimitiveType.Double:
					if (Target.UsesVisualBasicDefaults)
						return "0R";
					return "0D";
			case PrimitiveType.Float:
				return "0F";
			case PrimitiveType.Boolean:
				return "false";
			case PrimitiveType.Object:
				return "null";
			case PrimitiveType.Char:
					if (Target.TargetLanguageIsVisualBasic)
						return "Microsoft.VisualBasic.ControlChars.NullChar";
					return "'\\0'";
			case PrimitiveType.Decimal:
					return "0";
			case PrimitiveType.Date:
					if (Target.UsesVisualBasicDefaults)
						return "default(System.DateTime)";
					return "default(DateTime)";
			case PrimitiveType.IntPtr:
				return "System.IntPtr.Zero";
			case PrimitiveType.UIntPtr:
				return "System.UIntPtr.Zero";
		}

		return "null";
    }

    public static string GetDefaultValue(string typeName, string context, bool skipTypeCode)
    {
        if (!skipTypeCode)
        {
			PrimitiveType initializerTypeCode = TypeInference.ParseTypeName(typeName);

			if (initializerTypeCode != PrimitiveType.None)
				return GetDefaultValue(initializerTypeCode);
		}

		if (AppData.Instance.IsKnownEnumType(typeName))
			return "0";

		GenericTypeInfo info = new GenericTypeInfo(typeName, context);

		if (info.pointerIndirectionLevel > -1 || info.ReferencePosition > -1)
			return "default(" + typeName + ")";

		return "null";
    }
}
