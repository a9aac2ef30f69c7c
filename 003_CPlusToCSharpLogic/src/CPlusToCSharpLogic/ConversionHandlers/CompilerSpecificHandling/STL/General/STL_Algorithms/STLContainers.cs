namespace CPlusToCSharpLogic.ConversionHandlers.CompilerSpecificHandling.STL.General.STL_Algorithms;

/// <summary>
/// What the STL algorithm handlers know about a variable of a standard container or iterator type.
/// </summary>
internal static class STLContainers
{
	/// <summary>
	/// A variable found in the current scopes, with the facts of its declared type.
	/// </summary>
	internal sealed class Item
	{
		public string Name { get; }

		public TypeStates States { get; }

		public Item(string name, string declaredType)
		{
			Name = name;
			States = new TypeStates(declaredType);
		}
	}

	/// <summary>
	/// The declared type split for the iterator rewrites: "std::map&lt;int, string&gt;::iterator" gives
	/// TypeName "std::map::iterator", NestingClause "&lt;int, string&gt;" and IsStdIterator true.
	/// </summary>
	internal sealed class TypeStates
	{
		private static readonly string[] IteratorNames = { "iterator", "const_iterator", "reverse_iterator", "const_reverse_iterator", "Enumerator" };

		/// <summary>
		/// The type without its template argument list; may end in ".Enumerator" once converted.
		/// </summary>
		public string TypeName { get; }

		/// <summary>
		/// The first template argument list with its angle brackets, or "".
		/// </summary>
		public string NestingClause { get; }

		/// <summary>
		/// True for an iterator of a standard container (or its C# enumerator).
		/// </summary>
		public bool IsStdIterator { get; }

		public TypeStates(string declaredType)
		{
			string type = (declaredType ?? "").Trim();
			string clause = "";
			int angle = type.IndexOf('<');
			if (angle > 0)
			{
				int close = Brackets.FindClosingAngle(type, angle);
				if (close > angle)
				{
					clause = type.Substring(angle, close - angle + 1);
					type = (type.Substring(0, angle) + type.Substring(close + 1)).Trim();
				}
			}
			TypeName = type;
			NestingClause = clause;
			string last = Identifiers.UnqualifiedName(type);
			IsStdIterator = IteratorNames.Contains(last) && (type.StartsWith("std::", StringComparison.Ordinal) || type.StartsWith("System.", StringComparison.Ordinal) || type.EndsWith(".Enumerator", StringComparison.Ordinal) || clause.Length > 0);
		}
	}
}
