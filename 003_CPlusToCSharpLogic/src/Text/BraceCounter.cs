/// <summary>
/// Tracks the brace depth over a run of lines. Braces in literals and comments are not counted.
/// Scopes let a nested construct count from 0 and give the outer depth back when it ends.
/// </summary>
internal class BraceCounter
{
	private readonly Stack<int> _outerDepths = new Stack<int>();

	/// <summary>
	/// The depth after the last line or brace processed.
	/// </summary>
	public int Depth { get; private set; }

	public BraceCounter()
	{
	}

	/// <summary>
	/// Counts the braces of line. Returns true when the line had one; blockClosed is true when the
	/// line had one and the depth is back at 0 (or below) afterwards.
	/// </summary>
	public bool Process(string line, out bool blockClosed)
	{
		blockClosed = false;
		if (string.IsNullOrEmpty(line))
		{
			return false;
		}
		bool[] mask = LineText.NonCodeMask(line, true);
		bool hadBrace = false;
		for (int i = 0; i < line.Length; i++)
		{
			if (mask[i])
			{
				continue;
			}
			if (line[i] == '{')
			{
				Depth++;
				hadBrace = true;
			}
			else if (line[i] == '}')
			{
				Depth--;
				hadBrace = true;
			}
		}
		blockClosed = hadBrace && Depth <= 0;
		return hadBrace;
	}

	public void Open()
	{
		Depth++;
	}

	public void Close()
	{
		Depth--;
	}

	/// <summary>
	/// Saves the current depth and counts from 0 for a nested construct.
	/// </summary>
	public void BeginScope()
	{
		_outerDepths.Push(Depth);
		Depth = 0;
	}

	/// <summary>
	/// Gives back the depth saved by the matching BeginScope; nothing happens when none is open.
	/// </summary>
	public void EndScope()
	{
		if (_outerDepths.Count > 0)
		{
			Depth = _outerDepths.Pop();
		}
	}
}
