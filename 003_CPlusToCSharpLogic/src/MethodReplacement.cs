using System.Collections.Generic;

/// <summary>
/// Replaces C++ library calls and member uses by their .NET counterparts. Every method returns
/// true only when it changed the line. A position argument is the index just after a variable
/// name, where its "." or "->" starts.
/// </summary>
internal static class MethodReplacement
{
	/// <summary>
	/// Rewrites every whole-word call "functionName(" that has exactly argumentCount top-level
	/// arguments into "replacement(", keeping the arguments.
	/// </summary>
	public static bool ReplaceFunction(ref string line, string functionName, string replacement, int argumentCount)
	{
		bool replaced = false;
		int index = FindCall(line, functionName, 0, out int openParen);
		while (index > -1)
		{
			int closeParen = SourceScan.FindClosing(line, openParen);
			if (closeParen < 0)
				break;
			if (ArgumentCount(line, openParen, closeParen) == argumentCount)
			{
				line = line.Remove(index, openParen - index).Insert(index, replacement);
				replaced = true;
				index = FindCall(line, functionName, index + replacement.Length, out openParen);
			}
			else
				index = FindCall(line, functionName, closeParen, out openParen);
		}
		return replaced;
	}

	/// <summary>
	/// When the member access at position is ".member" (member may carry its "()"), it becomes
	/// ".replacement". "->" is turned into "." as well.
	/// </summary>
	public static bool ReplaceMember(ref string line, int position, string member, string replacement)
	{
		if (!MemberAt(line, position, member, out int memberStart))
			return false;
		line = line.Remove(position, memberStart + member.Length - position).Insert(position, "." + replacement);
		return true;
	}

	/// <summary>
	/// When the member access at position is a call ".member(" with exactly argumentCount
	/// arguments, the member name becomes replacement.
	/// </summary>
	public static bool ReplaceMemberCall(ref string line, int position, string member, string replacement, int argumentCount)
	{
		if (!MemberAt(line, position, member, out int memberStart))
			return false;
		int openParen = SourceScan.SkipSpaces(line, memberStart + member.Length);
		if (openParen >= line.Length || line[openParen] != '(')
			return false;
		int closeParen = SourceScan.FindClosing(line, openParen);
		if (closeParen < 0 || ArgumentCount(line, openParen, closeParen) != argumentCount)
			return false;
		line = line.Remove(position, openParen - position).Insert(position, "." + replacement);
		return true;
	}

	/// <summary>
	/// "strlen(s)" becomes "s.Length". An argument that is not evidently of argType is first
	/// passed through converter; a compound argument is parenthesised.
	/// </summary>
	public static void ReplaceFunctionWithArgumentProperty(ref string line, string functionName, string property, PrimitiveType argType, string converter)
	{
		ReplaceFunctionWithArgumentMember(ref line, functionName, property, argType, converter);
	}

	/// <summary>
	/// "strlwr(s)" becomes "s.ToLower()", with the argument handled as for
	/// ReplaceFunctionWithArgumentProperty.
	/// </summary>
	public static void ReplaceFunctionWithArgumentMethod(ref string line, string functionName, string method, PrimitiveType argType, string converter)
	{
		ReplaceFunctionWithArgumentMember(ref line, functionName, method + "()", argType, converter);
	}

	/// <summary>
	/// Every call "functionName()" without arguments becomes the property text.
	/// </summary>
	public static bool ReplaceFunctionWithProperty(ref string line, string functionName, string property)
	{
		bool replaced = false;
		int index = FindCall(line, functionName, 0, out int openParen);
		while (index > -1)
		{
			int closeParen = SourceScan.FindClosing(line, openParen);
			if (closeParen < 0)
				break;
			if (line.Substring(openParen + 1, closeParen - openParen - 1).Trim().Length == 0)
			{
				line = line.Remove(index, closeParen + 1 - index).Insert(index, property);
				replaced = true;
				index = FindCall(line, functionName, index + property.Length, out openParen);
			}
			else
				index = FindCall(line, functionName, closeParen, out openParen);
		}
		return replaced;
	}

	/// <summary>
	/// "v.at(i)" (variableName at start) becomes "v[i]".
	/// </summary>
	public static bool ReplaceAtMethodWithIndexer(ref string line, string variableName, int start, string method)
	{
		int position = start + variableName.Length;
		if (start < 0 || position > line.Length || string.CompareOrdinal(line, start, variableName, 0, variableName.Length) != 0)
			return false;
		if (!MemberAt(line, position, method, out int memberStart))
			return false;
		int openParen = SourceScan.SkipSpaces(line, memberStart + method.Length);
		if (openParen >= line.Length || line[openParen] != '(')
			return false;
		int closeParen = SourceScan.FindClosing(line, openParen);
		if (closeParen < 0 || ArgumentCount(line, openParen, closeParen) != 1)
			return false;
		string index = line.Substring(openParen + 1, closeParen - openParen - 1).Trim();
		line = line.Remove(position, closeParen + 1 - position).Insert(position, "[" + index + "]");
		return true;
	}

	/// <summary>
	/// "m.insert_or_assign(k, v)" becomes "m[k] = v".
	/// </summary>
	public static bool ReplaceMethodWithIndexerAssignment(ref string line, string variableName, string method)
	{
		if (!FindMemberCall(line, variableName, method, out int position, out int openParen, out int closeParen))
			return false;
		List<string> arguments = SourceScan.SplitTopLevel(line.Substring(openParen + 1, closeParen - openParen - 1), ',', true);
		if (arguments.Count != 2)
			return false;
		line = line.Remove(position, closeParen + 1 - position).Insert(position, "[" + arguments[0].Trim() + "] = " + arguments[1].Trim());
		return true;
	}

	/// <summary>
	/// "v.reserve(n)" becomes "v.Capacity = n".
	/// </summary>
	public static bool ReplaceMethodWithPropertyAssignment(ref string line, string variableName, string method, string property)
	{
		if (!FindMemberCall(line, variableName, method, out int position, out int openParen, out int closeParen))
			return false;
		List<string> arguments = SourceScan.SplitTopLevel(line.Substring(openParen + 1, closeParen - openParen - 1), ',', true);
		if (arguments.Count != 1)
			return false;
		line = line.Remove(position, closeParen + 1 - position).Insert(position, "." + property + " = " + arguments[0].Trim());
		return true;
	}

	private static void ReplaceFunctionWithArgumentMember(ref string line, string functionName, string member, PrimitiveType argType, string converter)
	{
		int index = FindCall(line, functionName, 0, out int openParen);
		while (index > -1)
		{
			int closeParen = SourceScan.FindClosing(line, openParen);
			if (closeParen < 0)
				return;
			string argument = line.Substring(openParen + 1, closeParen - openParen - 1).Trim();
			if (ArgumentCount(line, openParen, closeParen) != 1)
			{
				index = FindCall(line, functionName, closeParen, out openParen);
				continue;
			}
			string target;
			if (!IsOfType(argument, argType))
				target = converter + "(" + argument + ")";
			else if (IsSimpleOperand(argument))
				target = argument;
			else
				target = "(" + argument + ")";
			string replacement = target + "." + member;
			line = line.Remove(index, closeParen + 1 - index).Insert(index, replacement);
			index = FindCall(line, functionName, index + replacement.Length, out openParen);
		}
	}

	/// <summary>
	/// False only when the argument is evidently of another type: a literal of another kind.
	/// </summary>
	private static bool IsOfType(string argument, PrimitiveType argType)
	{
		if (argument.Length == 0)
			return true;
		bool isStringLiteral = argument[0] == '"' || argument.StartsWith("L\"") || argument.StartsWith("u8\"");
		bool isCharLiteral = argument[0] == '\'';
		bool isNumber = char.IsDigit(argument[0]);
		if (argType == PrimitiveType.String)
			return !isCharLiteral && !isNumber;
		if (argType == PrimitiveType.Char)
			return !isStringLiteral && !isNumber;
		return !isStringLiteral && !isCharLiteral;
	}

	/// <summary>
	/// A name, member access, indexer, call or literal that needs no parentheses before ".".
	/// </summary>
	private static bool IsSimpleOperand(string argument)
	{
		if (argument.Length > 0 && (argument[0] == '"' || argument[0] == '\''))
			return SourceScan.SkipLiteral(argument, 0) == argument.Length;
		int i = 0;
		while (i < argument.Length)
		{
			char c = argument[i];
			if (c == '(' || c == '[')
			{
				int close = SourceScan.FindClosing(argument, i);
				if (close < 0)
					return false;
				i = close + 1;
			}
			else if (SourceScan.IsIdentifierChar(c) || c == '.' || c == ':')
				i++;
			else if (c == '-' && i + 1 < argument.Length && argument[i + 1] == '>')
				i += 2;
			else
				return false;
		}
		return true;
	}

	/// <summary>
	/// Index of a whole-word "functionName" at or after start that is followed by '(' and not
	/// preceded by a member access or a further "::" qualifier; -1 when none.
	/// </summary>
	private static int FindCall(string line, string functionName, int start, out int openParen)
	{
		openParen = -1;
		int index = SourceScan.IndexOfWord(line, functionName, start);
		while (index > -1)
		{
			int before = index - 1;
			while (before >= 0 && line[before] == ' ')
				before--;
			bool isMemberOrQualified = before >= 0 && (line[before] == '.' || (line[before] == '>' && before > 0 && line[before - 1] == '-') || (line[before] == ':' && before > 0 && line[before - 1] == ':'));
			int paren = SourceScan.SkipSpaces(line, index + functionName.Length);
			if (!isMemberOrQualified && paren < line.Length && line[paren] == '(')
			{
				openParen = paren;
				return index;
			}
			index = SourceScan.IndexOfWord(line, functionName, index + functionName.Length);
		}
		return -1;
	}

	/// <summary>
	/// True when ".member" or "->member" starts at position (spaces allowed around the access
	/// operator); memberStart is then the index of member.
	/// </summary>
	private static bool MemberAt(string line, int position, string member, out int memberStart)
	{
		memberStart = -1;
		if (position < 0 || position >= line.Length)
			return false;
		int i = SourceScan.SkipSpaces(line, position);
		if (i < line.Length && line[i] == '.')
			i++;
		else if (i + 1 < line.Length && line[i] == '-' && line[i + 1] == '>')
			i += 2;
		else
			return false;
		i = SourceScan.SkipSpaces(line, i);
		if (string.CompareOrdinal(line, i, member, 0, member.Length) != 0 || !SourceScan.IsWordAt(line, i, member.Length))
			return false;
		memberStart = i;
		return true;
	}

	/// <summary>
	/// Finds "variableName.method(" anywhere in the line; position is the index just after the
	/// variable name.
	/// </summary>
	private static bool FindMemberCall(string line, string variableName, string method, out int position, out int openParen, out int closeParen)
	{
		openParen = -1;
		closeParen = -1;
		int index = SourceScan.IndexOfWord(line, variableName, 0);
		while (index > -1)
		{
			position = index + variableName.Length;
			if (MemberAt(line, position, method, out int memberStart))
			{
				openParen = SourceScan.SkipSpaces(line, memberStart + method.Length);
				if (openParen < line.Length && line[openParen] == '(')
				{
					closeParen = SourceScan.FindClosing(line, openParen);
					if (closeParen > -1)
						return true;
				}
			}
			index = SourceScan.IndexOfWord(line, variableName, position);
		}
		position = -1;
		return false;
	}

	private static int ArgumentCount(string line, int openParen, int closeParen)
	{
		return SourceScan.SplitTopLevel(line.Substring(openParen + 1, closeParen - openParen - 1), ',', true).Count;
	}
}
