using System.Collections.Generic;

/// <summary>
/// Tracks the include guards the first pass found (#ifndef NAME / #define NAME ... #endif, or
/// "#pragma once"), so the main pass can drop those lines: a C# file has no use for them, and a
/// C# #define may not follow code. The main pass hands every statement line to IsIncludeGuardLine, in order,
/// so the tracker can follow the #if nesting and recognise the #endif that closes a guard.
/// </summary>
public sealed class MixedRealResults
{
	private readonly HashSet<string> guardNames = new HashSet<string>();

	// One entry per open #if: true when that #if opened an include guard.
	private readonly Stack<bool> openConditionals = new Stack<bool>();

	// The guard whose #ifndef was just seen, waiting for its #define line.
	private string pendingGuardDefine = "";

	public MixedRealResults()
	{
	}

	/// <summary>
	/// Records the macro name of an include guard found by the first pass.
	/// </summary>
	internal void AddIncludeGuard(string guardName)
	{
		if (guardName.Length > 0)
			guardNames.Add(guardName);
	}

	internal bool HasIncludeGuards => guardNames.Count > 0;

	internal bool IsIncludeGuard(string name) => guardNames.Contains(name);

	/// <summary>
	/// Returns true when the line is one the first pass recorded (an include-guard directive or
	/// "#pragma once"); keepLine is then false and the caller drops the line. Every other
	/// directive only updates the #if nesting, and the result is false.
	/// </summary>
	public bool IsIncludeGuardLine(ref string line, List<string> directiveLines, bool inConditional, out bool keepLine)
	{
		keepLine = true;

		string trimmed = line.Trim();
		if (trimmed.Length == 0 || trimmed[0] != '#')
			return false;

		string directive = NormalizeDirective(trimmed);

		if (directive == "#pragma once")
		{
			keepLine = false;
			return true;
		}

		if (directive.StartsWith("#if"))
		{
			string guard = GuardNameOf(directive);
			bool isGuard = guard.Length > 0 && guardNames.Contains(guard);
			openConditionals.Push(isGuard);
			if (isGuard)
			{
				pendingGuardDefine = guard;
				keepLine = false;
				return true;
			}
			pendingGuardDefine = "";
			return false;
		}

		if (directive.StartsWith("#define "))
		{
			string name = directive.Substring("#define ".Length).Trim();
			if (inConditional && pendingGuardDefine.Length > 0 && name == pendingGuardDefine)
			{
				pendingGuardDefine = "";
				keepLine = false;
				return true;
			}
			pendingGuardDefine = "";
			return false;
		}

		pendingGuardDefine = "";

		if (directive.StartsWith("#endif"))
		{
			// A stray #endif with no open #if is left to the converter.
			if (openConditionals.Count > 0 && openConditionals.Pop())
			{
				keepLine = false;
				return true;
			}
		}

		return false;
	}

	/// <summary>
	/// "# if  !defined ( X )" becomes "#if !defined(X)": one space after the keyword, none inside.
	/// </summary>
	internal static string NormalizeDirective(string trimmed)
	{
		int index = 1;
		while (index < trimmed.Length && char.IsWhiteSpace(trimmed[index]))
			index++;
		string rest = trimmed.Substring(index);
		int keywordEnd = 0;
		while (keywordEnd < rest.Length && char.IsLetter(rest[keywordEnd]))
			keywordEnd++;
		string keyword = rest.Substring(0, keywordEnd);
		string argument = rest.Substring(keywordEnd).Trim();
		int comment = argument.IndexOf("//");
		if (comment > -1)
			argument = argument.Substring(0, comment).TrimEnd();
		argument = argument.Replace("( ", "(").Replace(" )", ")").Replace("defined (", "defined(").Replace("! ", "!");
		return argument.Length > 0 ? "#" + keyword + " " + argument : "#" + keyword;
	}

	/// <summary>
	/// The guarded name of "#ifndef X", "#if !defined(X)", "#if !defined X" or "#if !X"; "" for any
	/// other #if.
	/// </summary>
	internal static string GuardNameOf(string directive)
	{
		if (directive.StartsWith("#ifndef "))
			return directive.Substring("#ifndef ".Length).Trim();

		if (directive.StartsWith("#if !"))
		{
			// "#if !defined(X)", "#if !defined X", or "#if !X" once an earlier step has turned
			// "#ifndef X" into the C# form.
			string name = directive.Substring("#if !".Length).Trim();
			if (MultiLineStatementLogic.StartsWithWord(name, "defined"))
				name = name.Substring("defined".Length).Trim();
			if (name.StartsWith("(") && name.EndsWith(")"))
				name = name.Substring(1, name.Length - 2).Trim();
			foreach (char c in name)
				if (!(char.IsLetterOrDigit(c) || c == '_'))
					return "";
			return name;
		}

		return "";
	}
}
