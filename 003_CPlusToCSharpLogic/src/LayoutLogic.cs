using System.Collections.Generic;
using System.Runtime.CompilerServices;

/// <summary>
/// Keeps the main pass's converter state consistent across preprocessor conditionals: every
/// branch of an #if starts from the state the converter had at the #if, and after the #endif
/// the state of the branch that the known symbols select goes on (or of the last branch, when
/// the condition cannot be decided).
/// </summary>
internal static class LayoutLogic
{
	/// <summary>
	/// One indentation level of the generated code.
	/// </summary>
	internal static string IndentUnit => Layout.OutputLayout.Indent;

	// For each open #if: whether an earlier branch was already taken, and the state at the end of
	// the taken branch.
	private sealed class Conditional
	{
		public bool? CurrentBranchActive;
		public bool BranchTaken;
		public Clarification? TakenState;
		public bool AnyUndecided;
	}

	// Kept per block stack, so nested main passes do not share it.
	private static readonly ConditionalWeakTable<Stack<PreprocessorBlock>, Stack<Conditional>> conditionals = new ConditionalWeakTable<Stack<PreprocessorBlock>, Stack<Conditional>>();

	/// <summary>
	/// Handles one directive line (trimmed) before the converter sees it: #if/#ifdef/#ifndef push
	/// a snapshot of cla and a block, #elif/#else restart from that snapshot, #endif pops both;
	/// #define and #undef update PreprocessorBlock.Defines. A stray #endif is ignored.
	/// </summary>
	internal static void HandleDirective(string trimmedLine, List<string> lines, int index, Stack<Clarification> saved, ref Clarification cla, Stack<PreprocessorBlock> blocks)
	{
		string directive = MixedRealResults.NormalizeDirective(trimmedLine);
		Stack<Conditional> open = conditionals.GetOrCreateValue(blocks);

		if (directive.StartsWith("#if"))
		{
			string condition = ConditionOf(directive);
			saved.Push(cla.Clone);
			blocks.Push(new PreprocessorBlock(PreprocessorBlockType.IfBlock, condition));
			bool? active = PreprocessorBlock.Defines.Evaluate(condition);
			open.Push(new Conditional { CurrentBranchActive = active, BranchTaken = false });
		}
		else if (directive.StartsWith("#elif") || directive.StartsWith("#else"))
		{
			if (saved.Count == 0 || blocks.Count == 0 || open.Count == 0)
				return;
			Conditional conditional = open.Peek();
			EndBranch(conditional, cla);
			cla = saved.Peek().Clone;
			string condition = directive.StartsWith("#elif") ? ConditionOf(directive) : "";
			blocks.Pop();
			blocks.Push(new PreprocessorBlock(directive.StartsWith("#elif") ? PreprocessorBlockType.ElseIfBlock : PreprocessorBlockType.ElseBlock, condition));
			if (conditional.BranchTaken)
				conditional.CurrentBranchActive = false;
			else if (directive.StartsWith("#elif"))
				conditional.CurrentBranchActive = conditional.CurrentBranchActive == null ? null : PreprocessorBlock.Defines.Evaluate(condition);
			else
				conditional.CurrentBranchActive = conditional.CurrentBranchActive == null ? null : true;
		}
		else if (directive.StartsWith("#endif"))
		{
			if (saved.Count == 0 || blocks.Count == 0 || open.Count == 0)
				return;
			Conditional conditional = open.Pop();
			EndBranch(conditional, cla);
			Clarification atIf = saved.Pop();
			blocks.Pop();
			if (conditional.TakenState != null)
				cla = conditional.TakenState;
			else if (!conditional.AnyUndecided)
				cla = atIf; // every branch is known to be inactive

		}
		else if (directive.StartsWith("#define "))
		{
			string name = CodeScanner.ReadIdentifier(directive, "#define ".Length);
			if (name.Length > 0 && ActiveHere(open))
			{
				int valueStart = directive.IndexOf(name, "#define ".Length, System.StringComparison.Ordinal) + name.Length;
				PreprocessorBlock.Defines.Define(name, directive.Substring(valueStart).Trim());
			}
		}
		else if (directive.StartsWith("#undef "))
		{
			string name = CodeScanner.ReadIdentifier(directive, "#undef ".Length);
			if (name.Length > 0 && ActiveHere(open))
				PreprocessorBlock.Defines.Undefine(name);
		}
	}

	private static void EndBranch(Conditional conditional, Clarification cla)
	{
		if (conditional.CurrentBranchActive == null)
			conditional.AnyUndecided = true;
		if (conditional.CurrentBranchActive == true && !conditional.BranchTaken)
		{
			conditional.BranchTaken = true;
			conditional.TakenState = cla.Clone;
		}
	}

	/// <summary>
	/// A #define counts unless an enclosing branch is known to be inactive.
	/// </summary>
	private static bool ActiveHere(Stack<Conditional> open)
	{
		foreach (Conditional conditional in open)
		{
			if (conditional.CurrentBranchActive == false)
				return false;
		}
		return true;
	}

	/// <summary>
	/// The condition of an #if line in #if form: "#ifdef X" gives "defined(X)", "#ifndef X" gives
	/// "!defined(X)".
	/// </summary>
	private static string ConditionOf(string directive)
	{
		if (directive.StartsWith("#ifdef "))
			return "defined(" + directive.Substring("#ifdef ".Length).Trim() + ")";
		if (directive.StartsWith("#ifndef "))
			return "!defined(" + directive.Substring("#ifndef ".Length).Trim() + ")";
		int space = directive.IndexOf(' ');
		return space == -1 ? "" : directive.Substring(space + 1).Trim();
	}
}
