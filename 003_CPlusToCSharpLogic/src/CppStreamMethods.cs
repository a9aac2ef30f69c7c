using System.Collections.Generic;
using System.Text;

/// <summary>
/// Remembers which input stream flags a converted file uses, and writes what the converted code
/// must do for each of them where the flag was set.
/// </summary>
internal static class CppStreamMethods
{
	private static readonly List<ConvertMethod> pendingMethods = new();
	private static readonly HashSet<ConvertMethod> writtenMethods = new();

	/// <summary>
	/// Remembers that flag m was set on cin; each flag is written once per conversion.
	/// </summary>
	public static void addMethod(ConvertMethod m)
	{
		if (!writtenMethods.Contains(m) && !pendingMethods.Contains(m))
			pendingMethods.Add(m);
	}

	/// <summary>
	/// Appends, as comment lines, how to read values under each flag remembered since the last
	/// call, since ConsoleInput returns the text of each token unchanged.
	/// </summary>
	public static void writeMethods(StringBuilder buffer)
	{
		foreach (ConvertMethod m in pendingMethods)
		{
			buffer.Append((buffer.Length > 0 ? "\r\n" : "") + "//" + Description(m));
			writtenMethods.Add(m);
		}
		pendingMethods.Clear();
	}

	/// <summary>
	/// Forgets the flags of the previous conversion.
	/// </summary>
	public static void clear()
	{
		pendingMethods.Clear();
		writtenMethods.Clear();
	}

	private static string Description(ConvertMethod m)
	{
		switch (m)
		{
			case ConvertMethod.CinBoolAlpha:
				return "TODO: 'boolalpha' is set on cin: bool values are read as \"true\"/\"false\"; convert them with bool.Parse(...)";
			case ConvertMethod.CinNoBoolAlpha:
				return "TODO: 'noboolalpha' is set on cin: bool values are read as 0/1; convert them with (int.Parse(...) != 0)";
			case ConvertMethod.CinHex:
				return "TODO: 'hex' is set on cin: integers are read in base 16; convert them with System.Convert.ToInt32(..., 16)";
			default:
				return "TODO: 'oct' is set on cin: integers are read in base 8; convert them with System.Convert.ToInt32(..., 8)";
		}
	}
}
