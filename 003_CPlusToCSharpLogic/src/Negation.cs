/// <summary>
/// Fixes the negation around a rewritten emptiness test.
/// </summary>
internal static class Negation
{
	/// <summary>
	/// After ".empty()" became ".Count == 0" (".Length == 0" on a string or array) on the
	/// variable at [start, end), a "!" before the variable would negate only the variable
	/// ("!v.Count == 0"). It is removed and the test becomes "v.Count != 0"; start and end move
	/// left by the removed length.
	/// </summary>
	public static void AdjustEmptyCheck(ref string line, ref int start, ref int end)
	{
		int bang = start - 1;
		while (bang >= 0 && line[bang] == ' ')
			bang--;
		// "!=" or a "!" that belongs to a longer expression (such as "!(") is left alone.
		if (bang < 0 || line[bang] != '!')
			return;
		const string emptyTest = "== 0";
		int testIndex = line.IndexOf(emptyTest, end, System.StringComparison.Ordinal);
		if (testIndex < 0)
			return;
		line = line.Remove(testIndex, emptyTest.Length).Insert(testIndex, "!= 0");
		int removed = start - bang;
		line = line.Remove(bang, removed);
		start -= removed;
		end -= removed;
	}
}
