/// <summary>
/// The copyright line of the helper classes the converter adds to its output.
/// </summary>
internal static class CopyrightInfo
{
	/// <summary>
	/// The years of the copyright, "first year - current year", for example "2008 - 2026". The first
	/// year is the year the product's helper classes first appeared.
	/// </summary>
	public static string CopyrightYearRange(ConverterProduct product)
	{
		int firstYear = product switch
		{
			ConverterProduct.InstantCSharp or ConverterProduct.InstantVB => 2004,
			ConverterProduct.JavaToCSharpConverter or ConverterProduct.CSharpToJavaConverter => 2006,
			ConverterProduct.CPlusToCSharpConverter or ConverterProduct.CPlusToJavaConverter => 2008,
			ConverterProduct.JavaToCPlusConverter or ConverterProduct.CSharpToCPlusConverter => 2011,
			_ => 2019
		};
		int currentYear = DateTime.Now.Year;
		if (currentYear <= firstYear)
			return firstYear.ToString();
		return firstYear + " - " + currentYear;
	}
}
