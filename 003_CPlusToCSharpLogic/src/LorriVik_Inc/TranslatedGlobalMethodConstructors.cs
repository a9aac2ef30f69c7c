using System.Collections.Generic;

namespace LorriVik_Inc
{
	/// <summary>
	/// The classes whose converting constructors have already been emitted as global methods, so
	/// calls need no explicit construction.
	/// </summary>
	internal static class TranslatedGlobalMethodConstructors
	{
		private static readonly HashSet<string> ClassNames = new();

		public static void Add(string className) => ClassNames.Add(className);

		public static bool Contains(string className) => ClassNames.Contains(className);

		public static void Clear() => ClassNames.Clear();
	}
}
