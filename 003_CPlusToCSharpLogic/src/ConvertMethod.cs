/// <summary>
/// The C++ input stream flags whose effect the converted reads do not reproduce by themselves.
/// </summary>
internal enum ConvertMethod
{
	CinBoolAlpha,
	CinNoBoolAlpha,
	CinHex,
	CinOct
}
