/*
 * Holds the type, state and optional condition of one preprocessor block, with a table of the
 * file's symbols shared through the static Defines property. A new block starts in the header
 * state unless a state is given. Its state can only change to waiting for a closing brace, and an
 * else-if block can become an else block.
 */
using System.Text;

internal sealed class PreprocessorBlock
{
	/// <summary>
	/// The preprocessor symbols of the file the main pass is reading.
	/// </summary>
	public static DefineTable Defines { get; } = new DefineTable();

	public PreprocessorBlockType BlockType {get; private set;}

	public PreprocessorBlockState BlockState {get; private set;}

	public string Condition { get; } = "";

	public PreprocessorBlock(PreprocessorBlockType blockType)
	{
		BlockType = blockType;
		BlockState = PreprocessorBlockState.HeaderState;
	}
	public PreprocessorBlock(PreprocessorBlockType blockType, string condition)
	{
		BlockType = blockType;
		BlockState = PreprocessorBlockState.HeaderState;
		Condition = condition;
	}
	public PreprocessorBlock(PreprocessorBlockType blockType, PreprocessorBlockState blockState)
	{
		BlockType = blockType;
		BlockState = blockState;
	}
	public void WaitForClosingBrace()
	{
		BlockState = PreprocessorBlockState.WaitingForClosingBrace;
	}
	public void ChangeElseIfToElse()
	{
		if (BlockType == PreprocessorBlockType.ElseIfBlock)
			BlockType = PreprocessorBlockType.ElseBlock;
	}
	/// <summary>
	/// A shallow copy, so later changes to the original's type or state do not affect it.
	/// </summary>
	public PreprocessorBlock Copy
	{
		get
		{
			return (PreprocessorBlock)this.MemberwiseClone();
		}
	}
	/// <summary>
	/// Strips every trailing semicolon unless keepSemicolon is set, and clears trailingComment once
	/// it is written so it cannot be appended twice.
	/// </summary>
	public void AppendStatement(string statement, StringBuilder output, ref string trailingComment, bool keepSemicolon)
	{
		if (keepSemicolon)
			output.Append("\r\n" + statement);
		else
			output.Append("\r\n" + statement.TrimEnd(';'));
		if (trailingComment.Length > 0)
		{
			output.Append(" " + CommentHelper.LineCommentPrefix + trailingComment);
			trailingComment = "";
		}
	}
}
