namespace CPlusToCSharpLogic;

internal static class HelperClasses
{
	/// <summary>
	/// Also used by HelperClassRegistry as the key part of the helper's output file name.
	/// </summary>
	public static string VectorHelperClassName
	{
		get
		{
			return "VectorHelper";
		}
	}

	/// <summary>
	/// Emitted source of extension and factory methods for List&lt;T&gt;. Resize trims with
	/// RemoveRange or pads with copies of value; e.g. a 5-item list resized to 3 loses indices 3
	/// and 4, and resized to 7 gains two copies of value. Swap copies list1 into a temporary list
	/// before clearing it, so its items survive the exchange. InitializedList adds value size
	/// times, so for a reference type every slot holds the same instance. The two-argument
	/// NestedList only sets each inner list's capacity to innerSize, leaving it empty; the
	/// three-argument overload fills each inner list through InitializedList.
	/// </summary>
	public static string VectorHelperText
	{
		get
		{
			return "// ----------------------------------------------------------------------------------------\r" +
				"// Copyright © " + CopyrightInfo.CopyrightYearRange(AppCore._currentProductEnum) + " Contoso Tools Ltd.\r" +
				"// This class can be used by anyone provided that the copyright notice remains intact.\r" +
				"//\r" +
				"// This class is used to convert some of the C++ std::vector methods to C#.\r" +
				"// ----------------------------------------------------------------------------------------\r" +
				"using System.Collections.Generic;\r" +
				"\r" +
				"internal static class " + VectorHelperClassName + "\r" +
				"{\r" +
				"\tpublic static void Resize<T>(this List<T> list, int newSize, T value = default(T))\r" +
				"\t{\r" +
				"\t\tif (list.Count > newSize)\r" +
				"\t\t\tlist.RemoveRange(newSize, list.Count - newSize);\r" +
				"\t\telse if (list.Count < newSize)\r" +
				"\t\t{\r" +
				"\t\t\tfor (int i = list.Count; i < newSize; i++)\r" +
				"\t\t\t{\r" +
				"\t\t\t\tlist.Add(value);\r" +
				"\t\t\t}\r" +
				"\t\t}\r" +
				"\t}\r" +
				"\r" +
				"\tpublic static void Swap<T>(this List<T> list1, List<T> list2)\r" +
				"\t{\r" +
				"\t\tList<T> temp = new(list1);\r" +
				"\t\tlist1.Clear();\r" +
				"\t\tlist1.AddRange(list2);\r" +
				"\t\tlist2.Clear();\r" +
				"\t\tlist2.AddRange(temp);\r" +
				"\t}\r" +
				"\r" +
				"\tpublic static List<T> InitializedList<T>(int size, T value)\r" +
				"\t{\r" +
				"\t\tList<T> temp = new();\r" +
				"\t\tfor (int count = 1; count <= size; count++)\r" +
				"\t\t{\r" +
				"\t\t\ttemp.Add(value);\r" +
				"\t\t}\r" +
				"\r" +
				"\t\treturn temp;\r" +
				"\t}\r" +
				"\r" +
				"\tpublic static List<List<T>> NestedList<T>(int outerSize, int innerSize)\r" +
				"\t{\r" +
				"\t\tList<List<T>> temp = new();\r" +
				"\t\tfor (int count = 1; count <= outerSize; count++)\r" +
				"\t\t{\r" +
				"\t\t\ttemp.Add(new List<T>(innerSize));\r" +
				"\t\t}\r" +
				"\r" +
				"\t\treturn temp;\r" +
				"\t}\r" +
				"\r" +
				"\tpublic static List<List<T>> NestedList<T>(int outerSize, int innerSize, T value)\r" +
				"\t{\r" +
				"\t\tList<List<T>> temp = new();\r" +
				"\t\tfor (int count = 1; count <= outerSize; count++)\r" +
				"\t\t{\r" +
				"\t\t\ttemp.Add(InitializedList(innerSize, value));\r" +
				"\t\t}\r" +
				"\r" +
				"\t\treturn temp;\r" +
				"\t}\r" +
				"}";
		}
	}

	public static string ArrayHelperClassName
	{
		get
		{
			return "Arrays";
		}
	}

	/// <summary>
	/// The method-name properties are spliced into ArrayHelperClassText, so renaming one renames
	/// the matching generated method.
	/// </summary>
	public static string InitializeWithDefaultInstancesMethodName
	{
		get
		{
			return "InitializeWithDefaultInstances";
		}
	}

	public static string InitializeStringArrayWithDefaultInstancesMethodName
	{
		get
		{
			return "InitializeStringArrayWithDefaultInstances";
		}
	}

	public static string PadValueTypeArrayWithDefaultInstancesMethodName
	{
		get
		{
			return "PadValueTypeArrayWithDefaultInstances";
		}
	}

	public static string PadReferenceTypeArrayWithDefaultInstancesMethodName
	{
		get
		{
			return "PadReferenceTypeArrayWithDefaultInstances";
		}
	}

	public static string PadStringArrayWithDefaultInstancesMethodName
	{
		get
		{
			return "PadStringArrayWithDefaultInstances";
		}
	}

	public static string PadWithNullMethodName
	{
		get
		{
			return "PadWithNull";
		}
	}

	public static string DeleteArrayMethodName
	{
		get
		{
			return "DeleteArray";
		}
	}

	/// <summary>
	/// Emitted source for array helpers. The Initialize methods fill a new array with new T() or ""
	/// per slot. Each Pad method grows an array only when length exceeds the existing length: it
	/// copies the old items and leaves the new slots as null (PadWithNull), default(T) such as 0
	/// (value types), new T() (reference types) or "" (strings). e.g. 3 items padded to length 5
	/// give two new trailing slots. When length is not larger, the very same array object is
	/// returned, never a shorter copy. DeleteArray calls Dispose on each non-null element.
	/// </summary>
	public static string ArrayHelperClassText
	{
		get
		{
			return "// ----------------------------------------------------------------------------------------\r" +
				"// Copyright © " + CopyrightInfo.CopyrightYearRange(AppCore._currentProductEnum) + " Contoso Tools Ltd.\r" +
				"// This class can be used by anyone provided that the copyright notice remains intact.\r" +
				"//\r" +
				"// This class provides the ability to initialize and delete array elements.\r" +
				"// ----------------------------------------------------------------------------------------\r" +
				"internal static class " + ArrayHelperClassName + "\r" +
				"{\r" +
				"\tpublic static T[] " + InitializeWithDefaultInstancesMethodName + "<T>(int length) where T : class, new()\r" +
				"\t{\r" +
				"\t\tT[] array = new T[length];\r" +
				"\t\tfor (int i = 0; i < length; i++)\r" +
				"\t\t{\r" +
				"\t\t\tarray[i] = new T();\r" +
				"\t\t}\r" +
				"\t\treturn array;\r" +
				"\t}\r" +
				"\r" +
				"\tpublic static string[] " + InitializeStringArrayWithDefaultInstancesMethodName + "(int length)\r" +
				"\t{\r" +
				"\t\tstring[] array = new string[length];\r" +
				"\t\tfor (int i = 0; i < length; i++)\r" +
				"\t\t{\r" +
				"\t\t\tarray[i] = \"\";\r" +
				"\t\t}\r" +
				"\t\treturn array;\r" +
				"\t}\r" +
				"\r" +
				"\tpublic static T[] " + PadWithNullMethodName + "<T>(int length, T[] existingItems) where T : class\r" +
				"\t{\r" +
				"\t\tif (length > existingItems.Length)\r" +
				"\t\t{\r" +
				"\t\t\tT[] array = new T[length];\r" +
				"\r" +
				"\t\t\tfor (int i = 0; i < existingItems.Length; i++)\r" +
				"\t\t\t{\r" +
				"\t\t\t\tarray[i] = existingItems[i];\r" +
				"\t\t\t}\r" +
				"\r" +
				"\t\t\treturn array;\r" +
				"\t\t}\r" +
				"\t\telse\r" +
				"\t\t\treturn existingItems;\r" +
				"\t}\r" +
				"\r" +
				"\tpublic static T[] " + PadValueTypeArrayWithDefaultInstancesMethodName + "<T>(int length, T[] existingItems) where T : struct\r" +
				"\t{\r" +
				"\t\tif (length > existingItems.Length)\r" +
				"\t\t{\r" +
				"\t\t\tT[] array = new T[length];\r" +
				"\r" +
				"\t\t\tfor (int i = 0; i < existingItems.Length; i++)\r" +
				"\t\t\t{\r" +
				"\t\t\t\tarray[i] = existingItems[i];\r" +
				"\t\t\t}\r" +
				"\r" +
				"\t\t\treturn array;\r" +
				"\t\t}\r" +
				"\t\telse\r" +
				"\t\t\treturn existingItems;\r" +
				"\t}\r" +
				"\r" +
				"\tpublic static T[] " + PadReferenceTypeArrayWithDefaultInstancesMethodName + "<T>(int length, T[] existingItems) where T : class, new()\r" +
				"\t{\r" +
				"\t\tif (length > existingItems.Length)\r" +
				"\t\t{\r" +
				"\t\t\tT[] array = new T[length];\r" +
				"\r" +
				"\t\t\tfor (int i = 0; i < existingItems.Length; i++)\r" +
				"\t\t\t{\r" +
				"\t\t\t\tarray[i] = existingItems[i];\r" +
				"\t\t\t}\r" +
				"\r" +
				"\t\t\tfor (int i = existingItems.Length; i < length; i++)\r" +
				"\t\t\t{\r" +
				"\t\t\t\tarray[i] = new T();\r" +
				"\t\t\t}\r" +
				"\r" +
				"\t\t\treturn array;\r" +
				"\t\t}\r" +
				"\t\telse\r" +
				"\t\t\treturn existingItems;\r" +
				"\t}\r" +
				"\r" +
				"\tpublic static string[] " + PadStringArrayWithDefaultInstancesMethodName + "(int length, string[] existingItems)\r" +
				"\t{\r" +
				"\t\tif (length > existingItems.Length)\r" +
				"\t\t{\r" +
				"\t\t\tstring[] array = new string[length];\r" +
				"\r" +
				"\t\t\tfor (int i = 0; i < existingItems.Length; i++)\r" +
				"\t\t\t{\r" +
				"\t\t\t\tarray[i] = existingItems[i];\r" +
				"\t\t\t}\r" +
				"\r" +
				"\t\t\tfor (int i = existingItems.Length; i < length; i++)\r" +
				"\t\t\t{\r" +
				"\t\t\t\tarray[i] = \"\";\r" +
				"\t\t\t}\r" +
				"\r" +
				"\t\t\treturn array;\r" +
				"\t\t}\r" +
				"\t\telse\r" +
				"\t\t\treturn existingItems;\r" +
				"\t}\r" +
				"\r" +
				"\tpublic static void " + DeleteArrayMethodName + "<T>(T[] array) where T: System.IDisposable\r" +
				"\t{\r" +
				"\t\tforeach (T element in array)\r" +
				"\t\t{\r" +
				"\t\t\tif (element != null)\r" +
				"\t\t\t\telement.Dispose();\r" +
				"\t\t}\r" +
				"\t}\r" +
				"}";
		}
	}

	public static string StringFunctionsClassName
	{
		get
		{
			return "StringFunctions";
		}
	}

	/// <summary>
	/// Emitted source for C string-function equivalents. ChangeCharacter joins the text before
	/// charIndex, the new character and the text after it; e.g. ("hello", 1, 'a') gives "h" + "a" +
	/// "llo" = "hallo". IsXDigit accepts whatever char.IsDigit accepts, plus the letters a–f in
	/// either case. StrChr, StrRChr and StrStr return the suffix starting at the first or last
	/// match, or null when there is none; e.g. StrChr("a.b.c", '.') is ".b.c" and StrRChr gives
	/// ".c".
	/// </summary>
	public static string StringFunctionsClassText
	{
		get
		{
			return "// ----------------------------------------------------------------------------------------\r" +
				"// Copyright © " + CopyrightInfo.CopyrightYearRange(AppCore._currentProductEnum) + " Contoso Tools Ltd.\r" +
				"// This class can be used by anyone provided that the copyright notice remains intact.\r" +
				"//\r" +
				"// This class provides the ability to replicate various classic C string functions\r" +
				"// which don't have exact equivalents in the .NET Framework.\r" +
				"// ----------------------------------------------------------------------------------------\r" +
				"internal static class " + StringFunctionsClassName + "\r" +
				"{\r" +
				"\t// ------------------------------------------------------------------------------------\r" +
				"\t// This method allows replacing a single character in a string, to help convert\r" +
				"\t// C++ code where a single character in a character array is replaced.\r" +
				"\t// ------------------------------------------------------------------------------------\r" +
				"\tpublic static string ChangeCharacter(string sourceString, int charIndex, char newChar)\r" +
				"\t{\r" +
				"\t\treturn (charIndex > 0 ? sourceString.Substring(0, charIndex) : \"\")\r" +
				"\t\t\t+ newChar.ToString() + (charIndex < sourceString.Length - 1 ? sourceString.Substring(charIndex + 1) : \"\");\r" +
				"\t}\r" +
				"\r" +
				"\t// ------------------------------------------------------------------------------------\r" +
				"\t// This method replicates the classic C string function 'isxdigit' (and 'iswxdigit').\r" +
				"\t// ------------------------------------------------------------------------------------\r" +
				"\tpublic static bool IsXDigit(char character)\r" +
				"\t{\r" +
				"\t\tif (char.IsDigit(character))\r" +
				"\t\t\treturn true;\r" +
				"\t\telse if (\"ABCDEFabcdef\".IndexOf(character) > -1)\r" +
				"\t\t\treturn true;\r" +
				"\t\telse\r" +
				"\t\t\treturn false;\r" +
				"\t}\r" +
				"\r" +
				"\t// ------------------------------------------------------------------------------------\r" +
				"\t// This method replicates the classic C string function 'strchr' (and 'wcschr').\r" +
				"\t// ------------------------------------------------------------------------------------\r" +
				"\tpublic static string StrChr(string stringToSearch, char charToFind)\r" +
				"\t{\r" +
				"\t\tint index = stringToSearch.IndexOf(charToFind);\r" +
				"\t\tif (index > -1)\r" +
				"\t\t\treturn stringToSearch.Substring(index);\r" +
				"\t\telse\r" +
				"\t\t\treturn null;\r" +
				"\t}\r" +
				"\r" +
				"\t// ------------------------------------------------------------------------------------\r" +
				"\t// This method replicates the classic C string function 'strrchr' (and 'wcsrchr').\r" +
				"\t// ------------------------------------------------------------------------------------\r" +
				"\tpublic static string StrRChr(string stringToSearch, char charToFind)\r" +
				"\t{\r" +
				"\t\tint index = stringToSearch.LastIndexOf(charToFind);\r" +
				"\t\tif (index > -1)\r" +
				"\t\t\treturn stringToSearch.Substring(index);\r" +
				"\t\telse\r" +
				"\t\t\treturn null;\r" +
				"\t}\r" +
				"\r" +
				"\t// ------------------------------------------------------------------------------------\r" +
				"\t// This method replicates the classic C string function 'strstr' (and 'wcsstr').\r" +
				"\t// ------------------------------------------------------------------------------------\r" +
				"\tpublic static string StrStr(string stringToSearch, string stringToFind)\r" +
				"\t{\r" +
				"\t\tint index = stringToSearch.IndexOf(stringToFind);\r" +
				"\t\tif (index > -1)\r" +
				"\t\t\treturn stringToSearch.Substring(index);\r" +
				"\t\telse\r" +
				"\t\t\treturn null;\r" +
				"\t}\r" +
				"\r" +
				"\t// ------------------------------------------------------------------------------------\r" +
				"\t// This method replicates the classic C string function 'strtok' (and 'wcstok').\r" +
				"\t// Note that the .NET string 'Split' method cannot be used to replicate 'strtok' since\r" +
				"\t// it doesn't allow changing the delimiters between each token retrieval.\r" +
				"\t// ------------------------------------------------------------------------------------\r" +
				"\tprivate static string activeString;\r" +
				"\tprivate static int activePosition;\r" +
				"\tpublic static string StrTok(string stringToTokenize, string delimiters)\r" +
				"\t{\r" +
				"\t\tif (stringToTokenize != null)\r" +
				"\t\t{\r" +
				"\t\t\tactiveString = stringToTokenize;\r" +
				"\t\t\tactivePosition = -1;\r" +
				"\t\t}\r" +
				"\r" +
				"\t\t// the stringToTokenize was never set:\r" +
				"\t\tif (activeString == null)\r" +
				"\t\t\treturn null;\r" +
				"\r" +
				"\t\t// all tokens have already been extracted:\r" +
				"\t\tif (activePosition == activeString.Length)\r" +
				"\t\t\treturn null;\r" +
				"\r" +
				"\t\t// bypass delimiters:\r" +
				"\t\tactivePosition++;\r" +
				"\t\twhile (activePosition < activeString.Length && delimiters.IndexOf(activeString[activePosition]) > -1)\r" +
				"\t\t{\r" +
				"\t\t\tactivePosition++;\r" +
				"\t\t}\r" +
				"\r" +
				"\t\t// only delimiters were left, so return null:\r" +
				"\t\tif (activePosition == activeString.Length)\r" +
				"\t\t\treturn null;\r" +
				"\r" +
				"\t\t// get starting position of string to return:\r" +
				"\t\tint startingPosition = activePosition;\r" +
				"\r" +
				"\t\t// read until next delimiter:\r" +
				"\t\tdo\r" +
				"\t\t{\r" +
				"\t\t\tactivePosition++;\r" +
				"\t\t} while (activePosition < activeString.Length && delimiters.IndexOf(activeString[activePosition]) == -1);\r" +
				"\r" +
				"\t\treturn activeString.Substring(startingPosition, activePosition - startingPosition);\r" +
				"\t}\r" +
				"}";
		}
	}

	/// <summary>
	/// Also used in the declaration of the generated class and in its output file name.
	/// </summary>
	public static string ConsoleInputClassName
	{
		get
		{
			return "ConsoleInput";
		}
	}

	/// <summary>
	/// Emitted source for console input that reads one character at a time with Console.Read.
	/// ReadToWhiteSpace skips, or keeps when asked, the leading white space, then collects
	/// characters up to the next white space; that final white-space character is consumed and
	/// discarded. The static goodLastRead field keeps the result of the last ReadToWhiteSpace for
	/// LastReadWasGood.
	/// </summary>
	public static string ConsoleInputClassText
	{
		get
		{
			return "// ----------------------------------------------------------------------------------------\r" +
				"// Copyright © " + CopyrightInfo.CopyrightYearRange(AppCore._currentProductEnum) + " Contoso Tools Ltd.\r" +
				"// This class can be used by anyone provided that the copyright notice remains intact.\r" +
				"//\r" +
				"// This class provides the ability to convert basic C++ 'cin' and C 'scanf' behavior.\r" +
				"// ----------------------------------------------------------------------------------------\r" +
				"internal static class " + ConsoleInputClassName + "\r" +
				"{\r" +
				"\tprivate static bool goodLastRead = false;\r" +
				"\r" +
				"\tpublic static bool LastReadWasGood\r" +
				"\t{\r" +
				"\t\tget\r" +
				"\t\t{\r" +
				"\t\t\treturn goodLastRead;\r" +
				"\t\t}\r" +
				"\t}\r" +
				"\r" +
				"\tpublic static string ReadToWhiteSpace(bool skipLeadingWhiteSpace)\r" +
				"\t{\r" +
				"\t\tstring input = \"\";\r" +
				"\r" +
				"\t\tchar nextChar;\r" +
				"\t\twhile (char.IsWhiteSpace(nextChar = (char)System.Console.Read()))\r" +
				"\t\t{\r" +
				"\t\t\t// accumulate leading white space if skipLeadingWhiteSpace is false:\r" +
				"\t\t\tif (!skipLeadingWhiteSpace)\r" +
				"\t\t\t\tinput += nextChar;\r" +
				"\t\t}\r" +
				"\t\t// the first non white space character:\r" +
				"\t\tinput += nextChar;\r" +
				"\r" +
				"\t\t// accumulate characters until white space is reached:\r" +
				"\t\twhile (!char.IsWhiteSpace(nextChar = (char)System.Console.Read()))\r" +
				"\t\t{\r" +
				"\t\t\tinput += nextChar;\r" +
				"\t\t}\r" +
				"\r" +
				"\t\tgoodLastRead = input.Length > 0;\r" +
				"\t\treturn input;\r" +
				"\t}\r" +
				"\r" +
				"\tpublic static string ScanfRead(string unwantedSequence = null, int maxFieldLength = -1)\r" +
				"\t{\r" +
				"\t\tstring input = \"\";\r" +
				"\r" +
				"\t\tchar nextChar;\r" +
				"\t\tif (unwantedSequence != null)\r" +
				"\t\t{\r" +
				"\t\t\tnextChar = '\\0';\r" +
				"\t\t\tfor (int charIndex = 0; charIndex < unwantedSequence.Length; charIndex++)\r" +
				"\t\t\t{\r" +
				"\t\t\t\tif (char.IsWhiteSpace(unwantedSequence[charIndex]))\r" +
				"\t\t\t\t{\r" +
				"\t\t\t\t\t// ignore all subsequent white space:\r" +
				"\t\t\t\t\twhile (char.IsWhiteSpace(nextChar = (char)System.Console.Read()))\r" +
				"\t\t\t\t\t{\r" +
				"\t\t\t\t\t}\r" +
				"\t\t\t\t}\r" +
				"\t\t\t\telse\r" +
				"\t\t\t\t{\r" +
				"\t\t\t\t\t// ensure each character matches the expected character in the sequence:\r" +
				"\t\t\t\t\tnextChar = (char)System.Console.Read();\r" +
				"\t\t\t\t\tif (nextChar != unwantedSequence[charIndex])\r" +
				"\t\t\t\t\t\treturn null;\r" +
				"\t\t\t\t}\r" +
				"\t\t\t}\r" +
				"\r" +
				"\t\t\tinput = nextChar.ToString();\r" +
				"\t\t\tif (maxFieldLength == 1)\r" +
				"\t\t\t\treturn input;\r" +
				"\t\t}\r" +
				"\r" +
				"\t\twhile (!char.IsWhiteSpace(nextChar = (char)System.Console.Read()))\r" +
				"\t\t{\r" +
				"\t\t\tinput += nextChar;\r" +
				"\t\t\tif (maxFieldLength == input.Length)\r" +
				"\t\t\t\treturn input;\r" +
				"\t\t}\r" +
				"\r" +
				"\t\treturn input;\r" +
				"\t}\r" +
				"}";
		}
	}

	public static string RandomNumberClassName
	{
		get
		{
			return "RandomNumbers";
		}
	}

	/// <summary>
	/// Emitted source that wraps one static System.Random. Each NextNumber overload creates it
	/// through the parameterless Seed on first use if nothing has seeded it yet. Seed(int) replaces
	/// it with a generator that repeats the same sequence for the same seed. NextNumber(ceiling)
	/// uses Random.Next(ceiling), whose upper bound is exclusive, so a ceiling of 10 gives values
	/// from 0 to 9.
	/// </summary>
	public static string RandomNumberClassText
	{
		get
		{
			return "// ----------------------------------------------------------------------------------------\r" +
				"// Copyright © " + CopyrightInfo.CopyrightYearRange(AppCore._currentProductEnum) + " Contoso Tools Ltd.\r" +
				"// This class can be used by anyone provided that the copyright notice remains intact.\r" +
				"//\r" +
				"// This class provides the ability to replicate the behavior of the C/C++ functions for \r" +
				"// generating random numbers, using the .NET Framework System.Random class.\r" +
				"// 'rand' converts to the parameterless overload of NextNumber\r" +
				"// 'random' converts to the single-parameter overload of NextNumber\r" +
				"// 'randomize' converts to the parameterless overload of Seed\r" +
				"// 'srand' converts to the single-parameter overload of Seed\r" +
				"// ----------------------------------------------------------------------------------------\r" +
				"internal static class " + RandomNumberClassName + "\r" +
				"{\r" +
				"\tprivate static System.Random r;\r" +
				"\r" +
				"\tpublic static int NextNumber()\r" +
				"\t{\r" +
				"\t\tif (r == null)\r" +
				"\t\t\tSeed();\r" +
				"\r" +
				"\t\treturn r.Next();\r" +
				"\t}\r" +
				"\r" +
				"\tpublic static int NextNumber(int ceiling)\r" +
				"\t{\r" +
				"\t\tif (r == null)\r" +
				"\t\t\tSeed();\r" +
				"\r" +
				"\t\treturn r.Next(ceiling);\r" +
				"\t}\r" +
				"\r" +
				"\tpublic static void Seed()\r" +
				"\t{\r" +
				"\t\tr = new System.Random();\r" +
				"\t}\r" +
				"\r" +
				"\tpublic static void Seed(int seed)\r" +
				"\t{\r" +
				"\t\tr = new System.Random(seed);\r" +
				"\t}\r" +
				"}";
		}
	}
}
