namespace CSharpLogic
{
	/// <summary>
	/// Converts the member or element access that follows a renamed variable.
	/// </summary>
	internal static class MemberAccessConverter
	{
		/// <summary>
		/// When the variable at [location, beyondEnd) of code is followed by an indexer or member
		/// access, the access is rewritten for the variable's converted type (container indexers
		/// and their element types). True when code changed, which ends the processing of this use.
		/// </summary>
		public static bool TryConvert(CPlusToCSharpLogic.MemberTypeObject replacement, ref string code, string originalName, int location, int beyondEnd)
		{
			if (replacement == null || location < 0 || beyondEnd > code.Length || location >= beyondEnd)
				return false;
			int next = SourceScan.SkipSpaces(code, beyondEnd);
			bool hasAccess = next < code.Length && (code[next] == '[' || code[next] == '.' || (code[next] == '-' && next + 1 < code.Length && code[next + 1] == '>'));
			if (!hasAccess)
				return false;
			string before = code;
			int start = location;
			int end = beyondEnd;
			CPlusToCSharpLogic.MemberTypeObject.ConvertAccess(replacement, ref code, ref start, ref end, false, false);
			return code != before;
		}
	}
}
