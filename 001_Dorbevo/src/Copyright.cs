/// <summary>
/// Marks code as either original code or converted code.
/// </summary>
enum Copyright
{
	OriginalCode,
	ConvertedCode
}
