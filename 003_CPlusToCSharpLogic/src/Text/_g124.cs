/// <summary>
/// The brace counter under the name the line converter uses; _g128 is Process.
/// </summary>
internal sealed class _g124 : BraceCounter
{
	public bool _g128(string line, out bool blockClosed)
	{
		return Process(line, out blockClosed);
	}
}
