/// <summary>
/// Tracks the brace depth over a run of lines. Braces in literals and comments are not counted.
/// Scopes let a nested construct count from 0 and give the outer depth back when it ends.
/// </summary>
internal class BraceCounter
{
	private readonly Stack<int> _outerDepths = new Stack<int>();

	// the number of braces open now
	private int _count;

	/// <summary>
	/// After Open, Close and the scope calls: the number of braces open. After Process: the nesting
	/// level of the line's last brace, so the outermost pair reads 1 both on its '{' line and on its
	/// '}' line (without a brace on the line, the number open).
	/// </summary>
	public int Depth { get; private set; }

	public BraceCounter()
	{
	}

	/// <summary>
	/// Counts the braces of line. Returns true when the line had one; blockClosed is true when the
	/// line had one and no brace is open afterwards.
	/// </summary>
	public bool Process(string line, out bool blockClosed)
	{
		blockClosed = false;
		if (string.IsNullOrEmpty(line))
		{
			Depth = _count;
			return false;
		}
		bool[] mask = LineText.NonCodeMask(line, true);
		bool hadBrace = false;
		int lastBraceLevel = _count;
		for (int i = 0; i < line.Length; i++)
		{
			if (mask[i])
			{
				continue;
			}
			if (line[i] == '{')
			{
				_count++;
				lastBraceLevel = _count;
				hadBrace = true;
			}
			else if (line[i] == '}')
			{
				lastBraceLevel = _count;
				_count--;
				hadBrace = true;
			}
		}
		Depth = hadBrace ? lastBraceLevel : _count;
		blockClosed = hadBrace && _count <= 0;
		return hadBrace;
	}

	public void Open()
	{
		_count++;
		Depth = _count;
	}

	public void Close()
	{
		_count--;
		Depth = _count;
	}

	/// <summary>
	/// Saves the current depth and counts from 0 for a nested construct.
	/// </summary>
	public void BeginScope()
	{
		_outerDepths.Push(_count);
		_count = 0;
		Depth = 0;
	}

	/// <summary>
	/// Gives back the depth saved by the matching BeginScope; nothing happens when none is open.
	/// </summary>
	public void EndScope()
	{
		if (_outerDepths.Count > 0)
		{
			_count = _outerDepths.Pop();
			Depth = _count;
		}
	}
}
