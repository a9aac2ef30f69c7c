namespace LorriVik_Inc
{
	/// <summary>
	/// The converting constructors of the converted project: a constructor with a single
	/// parameter lets C++ pass a value of the parameter's type where the class is expected, which
	/// C# needs written as an explicit construction.
	/// </summary>
	internal static class ConstructorConverter
	{
		public static ConvertingConstructorTable GlobalConstructorsToConvert { get; } = new ConvertingConstructorTable();
	}
}
